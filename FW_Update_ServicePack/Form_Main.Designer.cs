namespace FW_Update_ServicePack
{
    partial class Form_Main
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Main));
            this.statusStrip_Main = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel_Message = new System.Windows.Forms.ToolStripStatusLabel();
            this.textBox_OldVersion = new System.Windows.Forms.TextBox();
            this.textBox_NewVersion = new System.Windows.Forms.TextBox();
            this.radioButton_G1MainProgram = new System.Windows.Forms.RadioButton();
            this.radioButton_G1ALL = new System.Windows.Forms.RadioButton();
            this.button_UpdateStart = new System.Windows.Forms.Button();
            this.timer_Update = new System.Windows.Forms.Timer(this.components);
            this.textBox_times = new System.Windows.Forms.TextBox();
            this.checkBox_Continue = new System.Windows.Forms.CheckBox();
            this.menuStrip_MainWindow = new System.Windows.Forms.MenuStrip();
            this.settingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.label_To_448K = new System.Windows.Forms.Label();
            this.label_Raldafen = new System.Windows.Forms.Label();
            this.button_OpenMot = new System.Windows.Forms.Button();
            this.textBox_MotPath = new System.Windows.Forms.TextBox();
            this.textBox_OverBLD = new System.Windows.Forms.TextBox();
            this.textBox_VersionList = new System.Windows.Forms.TextBox();
            this.label_To_512K = new System.Windows.Forms.Label();
            this.label_OldFW = new System.Windows.Forms.Label();
            this.label_NewFW = new System.Windows.Forms.Label();
            this.tableLayoutPanel_MainForm = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel_1_Divide2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel_1_2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel_1_2_2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel_3 = new System.Windows.Forms.TableLayoutPanel();
            this.progressBar_UpdatePercent = new System.Windows.Forms.ProgressBar();
            this.statusStrip_Main.SuspendLayout();
            this.menuStrip_MainWindow.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tableLayoutPanel_MainForm.SuspendLayout();
            this.tableLayoutPanel_1_Divide2.SuspendLayout();
            this.tableLayoutPanel_1_2.SuspendLayout();
            this.tableLayoutPanel_1_2_2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel_3.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip_Main
            // 
            this.statusStrip_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel_Message});
            this.statusStrip_Main.Location = new System.Drawing.Point(0, 407);
            this.statusStrip_Main.Name = "statusStrip_Main";
            this.statusStrip_Main.Size = new System.Drawing.Size(412, 22);
            this.statusStrip_Main.TabIndex = 1;
            this.statusStrip_Main.Text = "statusStrip1";
            // 
            // toolStripStatusLabel_Message
            // 
            this.toolStripStatusLabel_Message.ForeColor = System.Drawing.Color.Red;
            this.toolStripStatusLabel_Message.Name = "toolStripStatusLabel_Message";
            this.toolStripStatusLabel_Message.Size = new System.Drawing.Size(397, 17);
            this.toolStripStatusLabel_Message.Spring = true;
            this.toolStripStatusLabel_Message.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBox_OldVersion
            // 
            this.textBox_OldVersion.Location = new System.Drawing.Point(3, 27);
            this.textBox_OldVersion.Multiline = true;
            this.textBox_OldVersion.Name = "textBox_OldVersion";
            this.textBox_OldVersion.ReadOnly = true;
            this.textBox_OldVersion.Size = new System.Drawing.Size(182, 43);
            this.textBox_OldVersion.TabIndex = 4;
            // 
            // textBox_NewVersion
            // 
            this.textBox_NewVersion.Location = new System.Drawing.Point(229, 27);
            this.textBox_NewVersion.Name = "textBox_NewVersion";
            this.textBox_NewVersion.ReadOnly = true;
            this.textBox_NewVersion.Size = new System.Drawing.Size(91, 22);
            this.textBox_NewVersion.TabIndex = 5;
            // 
            // radioButton_G1MainProgram
            // 
            this.radioButton_G1MainProgram.AutoSize = true;
            this.radioButton_G1MainProgram.Checked = true;
            this.radioButton_G1MainProgram.Location = new System.Drawing.Point(3, 3);
            this.radioButton_G1MainProgram.Name = "radioButton_G1MainProgram";
            this.radioButton_G1MainProgram.Size = new System.Drawing.Size(28, 16);
            this.radioButton_G1MainProgram.TabIndex = 9;
            this.radioButton_G1MainProgram.TabStop = true;
            this.radioButton_G1MainProgram.Text = "448K";
            this.radioButton_G1MainProgram.UseVisualStyleBackColor = true;
            this.radioButton_G1MainProgram.CheckedChanged += new System.EventHandler(this.radioButton_G1MainProgram_CheckedChanged);
            // 
            // radioButton_G1ALL
            // 
            this.radioButton_G1ALL.AutoSize = true;
            this.radioButton_G1ALL.Location = new System.Drawing.Point(37, 3);
            this.radioButton_G1ALL.Name = "radioButton_G1ALL";
            this.radioButton_G1ALL.Size = new System.Drawing.Size(28, 16);
            this.radioButton_G1ALL.TabIndex = 10;
            this.radioButton_G1ALL.Text = "512K";
            this.radioButton_G1ALL.UseVisualStyleBackColor = true;
            this.radioButton_G1ALL.CheckedChanged += new System.EventHandler(this.radioButton_G1ALL_CheckedChanged);
            // 
            // button_UpdateStart
            // 
            this.button_UpdateStart.Enabled = false;
            this.button_UpdateStart.Font = new System.Drawing.Font("新細明體", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.button_UpdateStart.Location = new System.Drawing.Point(328, 27);
            this.button_UpdateStart.Name = "button_UpdateStart";
            this.button_UpdateStart.Size = new System.Drawing.Size(73, 38);
            this.button_UpdateStart.TabIndex = 11;
            this.button_UpdateStart.Text = "Program";
            this.button_UpdateStart.UseVisualStyleBackColor = true;
            this.button_UpdateStart.Click += new System.EventHandler(this.button_UpdateStart_Click);
            // 
            // timer_Update
            // 
            this.timer_Update.Interval = 1000;
            this.timer_Update.Tick += new System.EventHandler(this.timer_Update_Tick);
            // 
            // textBox_times
            // 
            this.textBox_times.Location = new System.Drawing.Point(71, 3);
            this.textBox_times.Name = "textBox_times";
            this.textBox_times.Size = new System.Drawing.Size(37, 22);
            this.textBox_times.TabIndex = 12;
            this.textBox_times.Text = "1";
            // 
            // checkBox_Continue
            // 
            this.checkBox_Continue.AutoSize = true;
            this.checkBox_Continue.Location = new System.Drawing.Point(115, 3);
            this.checkBox_Continue.Name = "checkBox_Continue";
            this.checkBox_Continue.Size = new System.Drawing.Size(60, 16);
            this.checkBox_Continue.TabIndex = 13;
            this.checkBox_Continue.Text = "重複燒";
            this.checkBox_Continue.UseVisualStyleBackColor = true;
            this.checkBox_Continue.CheckedChanged += new System.EventHandler(this.checkBox_Continue_CheckedChanged);
            // 
            // menuStrip_MainWindow
            // 
            this.menuStrip_MainWindow.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.menuStrip_MainWindow.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.settingToolStripMenuItem});
            this.menuStrip_MainWindow.Location = new System.Drawing.Point(0, 0);
            this.menuStrip_MainWindow.Name = "menuStrip_MainWindow";
            this.menuStrip_MainWindow.Size = new System.Drawing.Size(412, 24);
            this.menuStrip_MainWindow.TabIndex = 14;
            this.menuStrip_MainWindow.Text = "menuStrip1";
            // 
            // settingToolStripMenuItem
            // 
            this.settingToolStripMenuItem.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.settingToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.settingToolStripMenuItem.Name = "settingToolStripMenuItem";
            this.settingToolStripMenuItem.Size = new System.Drawing.Size(60, 20);
            this.settingToolStripMenuItem.Text = "Setting";
            this.settingToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.settingToolStripMenuItem_MouseDown);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::FW_Update_ServicePack.Properties.Resources.Pelbenor;
            this.pictureBox1.Location = new System.Drawing.Point(3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(115, 55);
            this.pictureBox1.TabIndex = 15;
            this.pictureBox1.TabStop = false;
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new System.Drawing.Point(3, 70);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(406, 150);
            this.richTextBox1.TabIndex = 16;
            this.richTextBox1.Text = resources.GetString("richTextBox1.Text");
            // 
            // label_To_448K
            // 
            this.label_To_448K.AutoSize = true;
            this.label_To_448K.Font = new System.Drawing.Font("Cambria", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_To_448K.Location = new System.Drawing.Point(191, 24);
            this.label_To_448K.Name = "label_To_448K";
            this.label_To_448K.Size = new System.Drawing.Size(30, 25);
            this.label_To_448K.TabIndex = 17;
            this.label_To_448K.Text = "→";
            this.label_To_448K.Visible = false;
            // 
            // label_Raldafen
            // 
            this.label_Raldafen.AutoSize = true;
            this.label_Raldafen.Font = new System.Drawing.Font("新細明體", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.label_Raldafen.Location = new System.Drawing.Point(3, 0);
            this.label_Raldafen.Name = "label_Raldafen";
            this.label_Raldafen.Size = new System.Drawing.Size(117, 13);
            this.label_Raldafen.TabIndex = 18;
            this.label_Raldafen.Text = "Raldafen Co., Ltd.";
            // 
            // button_OpenMot
            // 
            this.button_OpenMot.Location = new System.Drawing.Point(202, 3);
            this.button_OpenMot.Name = "button_OpenMot";
            this.button_OpenMot.Size = new System.Drawing.Size(57, 23);
            this.button_OpenMot.TabIndex = 20;
            this.button_OpenMot.Text = "OpenMot";
            this.button_OpenMot.UseVisualStyleBackColor = true;
            this.button_OpenMot.Click += new System.EventHandler(this.button_OpenMot_Click);
            // 
            // textBox_MotPath
            // 
            this.textBox_MotPath.Location = new System.Drawing.Point(3, 3);
            this.textBox_MotPath.Multiline = true;
            this.textBox_MotPath.Name = "textBox_MotPath";
            this.textBox_MotPath.ReadOnly = true;
            this.textBox_MotPath.Size = new System.Drawing.Size(217, 12);
            this.textBox_MotPath.TabIndex = 21;
            // 
            // textBox_OverBLD
            // 
            this.textBox_OverBLD.Location = new System.Drawing.Point(165, 3);
            this.textBox_OverBLD.Name = "textBox_OverBLD";
            this.textBox_OverBLD.Size = new System.Drawing.Size(31, 22);
            this.textBox_OverBLD.TabIndex = 22;
            // 
            // textBox_VersionList
            // 
            this.textBox_VersionList.Location = new System.Drawing.Point(185, 3);
            this.textBox_VersionList.Multiline = true;
            this.textBox_VersionList.Name = "textBox_VersionList";
            this.textBox_VersionList.ReadOnly = true;
            this.textBox_VersionList.Size = new System.Drawing.Size(126, 20);
            this.textBox_VersionList.TabIndex = 23;
            // 
            // label_To_512K
            // 
            this.label_To_512K.AutoSize = true;
            this.label_To_512K.Font = new System.Drawing.Font("Calibri", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_To_512K.Location = new System.Drawing.Point(191, 0);
            this.label_To_512K.Name = "label_To_512K";
            this.label_To_512K.Size = new System.Drawing.Size(31, 24);
            this.label_To_512K.TabIndex = 17;
            this.label_To_512K.Text = "→";
            this.label_To_512K.Visible = false;
            // 
            // label_OldFW
            // 
            this.label_OldFW.AutoSize = true;
            this.label_OldFW.Location = new System.Drawing.Point(3, 0);
            this.label_OldFW.Name = "label_OldFW";
            this.label_OldFW.Size = new System.Drawing.Size(87, 12);
            this.label_OldFW.TabIndex = 24;
            this.label_OldFW.Text = "Old Firmware no.";
            // 
            // label_NewFW
            // 
            this.label_NewFW.AutoSize = true;
            this.label_NewFW.Location = new System.Drawing.Point(229, 0);
            this.label_NewFW.Name = "label_NewFW";
            this.label_NewFW.Size = new System.Drawing.Size(91, 12);
            this.label_NewFW.TabIndex = 25;
            this.label_NewFW.Text = "New Firmware no.";
            // 
            // tableLayoutPanel_MainForm
            // 
            this.tableLayoutPanel_MainForm.ColumnCount = 1;
            this.tableLayoutPanel_MainForm.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 36.61972F));
            this.tableLayoutPanel_MainForm.Controls.Add(this.tableLayoutPanel_1_Divide2, 0, 0);
            this.tableLayoutPanel_MainForm.Controls.Add(this.richTextBox1, 0, 1);
            this.tableLayoutPanel_MainForm.Controls.Add(this.tableLayoutPanel1, 0, 3);
            this.tableLayoutPanel_MainForm.Controls.Add(this.tableLayoutPanel_3, 0, 2);
            this.tableLayoutPanel_MainForm.Controls.Add(this.progressBar_UpdatePercent, 0, 4);
            this.tableLayoutPanel_MainForm.Location = new System.Drawing.Point(0, 27);
            this.tableLayoutPanel_MainForm.Name = "tableLayoutPanel_MainForm";
            this.tableLayoutPanel_MainForm.RowCount = 5;
            this.tableLayoutPanel_MainForm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 29.43548F));
            this.tableLayoutPanel_MainForm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 70.56451F));
            this.tableLayoutPanel_MainForm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 79F));
            this.tableLayoutPanel_MainForm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel_MainForm.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel_MainForm.Size = new System.Drawing.Size(412, 377);
            this.tableLayoutPanel_MainForm.TabIndex = 26;
            // 
            // tableLayoutPanel_1_Divide2
            // 
            this.tableLayoutPanel_1_Divide2.ColumnCount = 2;
            this.tableLayoutPanel_1_Divide2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_1_Divide2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 279F));
            this.tableLayoutPanel_1_Divide2.Controls.Add(this.pictureBox1, 0, 0);
            this.tableLayoutPanel_1_Divide2.Controls.Add(this.tableLayoutPanel_1_2, 1, 0);
            this.tableLayoutPanel_1_Divide2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel_1_Divide2.Name = "tableLayoutPanel_1_Divide2";
            this.tableLayoutPanel_1_Divide2.RowCount = 1;
            this.tableLayoutPanel_1_Divide2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_1_Divide2.Size = new System.Drawing.Size(405, 61);
            this.tableLayoutPanel_1_Divide2.TabIndex = 0;
            // 
            // tableLayoutPanel_1_2
            // 
            this.tableLayoutPanel_1_2.ColumnCount = 1;
            this.tableLayoutPanel_1_2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_1_2.Controls.Add(this.textBox_MotPath, 0, 0);
            this.tableLayoutPanel_1_2.Controls.Add(this.tableLayoutPanel_1_2_2, 0, 1);
            this.tableLayoutPanel_1_2.Location = new System.Drawing.Point(129, 3);
            this.tableLayoutPanel_1_2.Name = "tableLayoutPanel_1_2";
            this.tableLayoutPanel_1_2.RowCount = 2;
            this.tableLayoutPanel_1_2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_1_2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 37F));
            this.tableLayoutPanel_1_2.Size = new System.Drawing.Size(268, 55);
            this.tableLayoutPanel_1_2.TabIndex = 16;
            // 
            // tableLayoutPanel_1_2_2
            // 
            this.tableLayoutPanel_1_2_2.ColumnCount = 3;
            this.tableLayoutPanel_1_2_2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_1_2_2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 37F));
            this.tableLayoutPanel_1_2_2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 63F));
            this.tableLayoutPanel_1_2_2.Controls.Add(this.textBox_OverBLD, 1, 0);
            this.tableLayoutPanel_1_2_2.Controls.Add(this.label_Raldafen, 0, 0);
            this.tableLayoutPanel_1_2_2.Controls.Add(this.button_OpenMot, 2, 0);
            this.tableLayoutPanel_1_2_2.Location = new System.Drawing.Point(3, 21);
            this.tableLayoutPanel_1_2_2.Name = "tableLayoutPanel_1_2_2";
            this.tableLayoutPanel_1_2_2.RowCount = 1;
            this.tableLayoutPanel_1_2_2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel_1_2_2.Size = new System.Drawing.Size(262, 31);
            this.tableLayoutPanel_1_2_2.TabIndex = 22;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.45872F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 49.54128F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 44F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 199F));
            this.tableLayoutPanel1.Controls.Add(this.radioButton_G1MainProgram, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBox_VersionList, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.radioButton_G1ALL, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.checkBox_Continue, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBox_times, 2, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 310);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(382, 26);
            this.tableLayoutPanel1.TabIndex = 18;
            // 
            // tableLayoutPanel_3
            // 
            this.tableLayoutPanel_3.ColumnCount = 4;
            this.tableLayoutPanel_3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 188F));
            this.tableLayoutPanel_3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.tableLayoutPanel_3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 99F));
            this.tableLayoutPanel_3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 81F));
            this.tableLayoutPanel_3.Controls.Add(this.button_UpdateStart, 3, 1);
            this.tableLayoutPanel_3.Controls.Add(this.label_NewFW, 2, 0);
            this.tableLayoutPanel_3.Controls.Add(this.textBox_NewVersion, 2, 1);
            this.tableLayoutPanel_3.Controls.Add(this.label_To_512K, 1, 0);
            this.tableLayoutPanel_3.Controls.Add(this.label_To_448K, 1, 1);
            this.tableLayoutPanel_3.Controls.Add(this.label_OldFW, 0, 0);
            this.tableLayoutPanel_3.Controls.Add(this.textBox_OldVersion, 0, 1);
            this.tableLayoutPanel_3.Location = new System.Drawing.Point(3, 231);
            this.tableLayoutPanel_3.Name = "tableLayoutPanel_3";
            this.tableLayoutPanel_3.RowCount = 2;
            this.tableLayoutPanel_3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 34.24657F));
            this.tableLayoutPanel_3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 65.75343F));
            this.tableLayoutPanel_3.Size = new System.Drawing.Size(406, 73);
            this.tableLayoutPanel_3.TabIndex = 17;
            // 
            // progressBar_UpdatePercent
            // 
            this.progressBar_UpdatePercent.Location = new System.Drawing.Point(3, 344);
            this.progressBar_UpdatePercent.Name = "progressBar_UpdatePercent";
            this.progressBar_UpdatePercent.Size = new System.Drawing.Size(406, 30);
            this.progressBar_UpdatePercent.Step = 5;
            this.progressBar_UpdatePercent.TabIndex = 19;
            this.progressBar_UpdatePercent.Visible = false;
            // 
            // Form_Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(412, 429);
            this.Controls.Add(this.tableLayoutPanel_MainForm);
            this.Controls.Add(this.statusStrip_Main);
            this.Controls.Add(this.menuStrip_MainWindow);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Raldafen Service Pack for G1 Firmware Update";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Main_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_Main_FormClosed);
            this.Load += new System.EventHandler(this.Form_Main_Load);
            this.Shown += new System.EventHandler(this.Form_Main_Shown);
            this.statusStrip_Main.ResumeLayout(false);
            this.statusStrip_Main.PerformLayout();
            this.menuStrip_MainWindow.ResumeLayout(false);
            this.menuStrip_MainWindow.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tableLayoutPanel_MainForm.ResumeLayout(false);
            this.tableLayoutPanel_1_Divide2.ResumeLayout(false);
            this.tableLayoutPanel_1_2.ResumeLayout(false);
            this.tableLayoutPanel_1_2.PerformLayout();
            this.tableLayoutPanel_1_2_2.ResumeLayout(false);
            this.tableLayoutPanel_1_2_2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel_3.ResumeLayout(false);
            this.tableLayoutPanel_3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.StatusStrip statusStrip_Main;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_Message;
        private System.Windows.Forms.TextBox textBox_OldVersion;
        private System.Windows.Forms.TextBox textBox_NewVersion;
        private System.Windows.Forms.RadioButton radioButton_G1MainProgram;
        private System.Windows.Forms.RadioButton radioButton_G1ALL;
        private System.Windows.Forms.Button button_UpdateStart;
        private System.Windows.Forms.Timer timer_Update;
        private System.Windows.Forms.TextBox textBox_times;
        private System.Windows.Forms.CheckBox checkBox_Continue;
        private System.Windows.Forms.MenuStrip menuStrip_MainWindow;
        private System.Windows.Forms.ToolStripMenuItem settingToolStripMenuItem;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Label label_To_448K;
        private System.Windows.Forms.Label label_Raldafen;
        private System.Windows.Forms.Button button_OpenMot;
        private System.Windows.Forms.TextBox textBox_MotPath;
        private System.Windows.Forms.TextBox textBox_OverBLD;
        private System.Windows.Forms.TextBox textBox_VersionList;
        private System.Windows.Forms.Label label_To_512K;
        private System.Windows.Forms.Label label_OldFW;
        private System.Windows.Forms.Label label_NewFW;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_MainForm;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_1_Divide2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_1_2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_1_2_2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ProgressBar progressBar_UpdatePercent;
    }
}
