/*
 * Main window of a firmware-update tool for a serial-connected pager. On load it reads an embedded
 * key=value configuration resource in a fixed order, fills the version boxes and lists the
 * system's COM ports under the Setting menu. Picking a port enables the Program button, which
 * after confirmation starts a worker thread that runs UpgradeProcedure with the chosen port, range
 * and .mot source. A one-second timer then polls the update DLL through the shared ldfs instance
 * for a percentage, shows errors from ErrorProcessor and ends the run when the static finish flag
 * is set. isUpdating and _isWriteOverBootloader, updated by the tick handler, decide whether
 * closing the window is refused, deferred behind a wait dialog, or allowed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Resources;
using System.Threading;
using FW_Update_ServicePack.Properties;
using System.Globalization;


namespace FW_Update_ServicePack
{
    public partial class Form_Main : Form
    {
        #region var宣告 and private/public

      

        /// <summary>
        /// Kept as fields so that GetEachValueInConfig reads from the same reader ReadConfigure
        /// opened; the reader must be open before any GetEachValueInConfig call.
        /// </summary>
        private Assembly _assembly = null;
        private StreamReader _textStreamReader = null;
        /// <summary>
        /// Fixed text for the read-only old-version box; it does not come from the configuration.
        /// </summary>
        private string OldVersionInUI = "RVV0104EN~RVV0113EN、AVV0323EN、AVV0327EN、AVV0334EN~AVV0346EN";
        /// <summary>
        /// Empty until a port is picked from the Setting menu; the port scan compares against it to
        /// re-check the current port, and startUpdate passes it to UpgradeProcedure.
        /// </summary>
        public string COMPort = "";
        /// <summary>
        /// Set on load to the start-up folder plus the configured new version, and replaced by
        /// button_OpenMot_Click when a file is chosen.
        /// </summary>
        public string _motPath = "";
        private Thread _upgradeThread;
        private UpgradeProcedure upgradeProc;
        System.IO.Ports.SerialPort sp = new System.IO.Ports.SerialPort(); //用来管理COM的物件
        /// <summary>
        /// When true, UpgradeProcedure is told to use the built-in .mot resource rather than
        /// _motPath; only a confirmed file choice clears it.
        /// </summary>
        private bool _isMotUseResource = true;
        /// <summary>
        /// Last percentage read from the update DLL; reset to 0 at the start of every run.
        /// </summary>
        private int _updatePercent = 0;
        private bool _continueWrite = false;
        private bool isClickCloseWindow = false;
        /// <summary>
        /// Refreshed from the DLL on each tick once progress is above zero; while true,
        /// Form_Main_FormClosing lets the window close during an update instead of deferring it.
        /// </summary>
        private bool _isWriteOverBootloader = true;
        /// <summary>
        /// Holds an UpdateRange value as an int; loaded from the configuration and changed by the
        /// two radio buttons.
        /// </summary>
        public int _updateRange = 1;
        public  bool isTestVersion = false;
        private bool isUpdating = false; // while isUpdating, disable exit button.


        //EEPROM stuffs
        private bool isReadEEPROM = false;

        //引用DLL ldfs功能跟VersionControl功能
        VersionControl VerCtrl = new VersionControl();
        EEPROM_Managent EE_Managent = new EEPROM_Managent();
        /// <summary>
        /// Passed by ref to UpgradeProcedure and also used by the tick handler to call into the
        /// update DLL by file, namespace, class and method name; UnLoadDll is called when a run
        /// reaches 100% or fails.
        /// </summary>
        ldfs _ldfsInstance = new ldfs();
        //OpenFileDialog
        OpenFileDialog ofd = new OpenFileDialog();

        // skin engine
        public object supaObj = new object();

        public static string ExePath = Application.StartupPath;


        // 使用Enum型態 給UpgradeRange使用  改更新韌體範圍時
        public enum UpdateRange
        {
            /// <summary>
            /// Paired with the 512K radio button and the arrow label in the top row.
            /// </summary>
            All = 1,
            MainProgram = 2
        }
        #endregion

        public Form_Main()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Order matters: ReadConfigure must run before any Config field is used, because the test
        /// flag, range and version strings shown below all come from it.
        /// </summary>
        private void Form_Main_Load(object sender, EventArgs e)
        {
            // Just all to Read Configure
            VerCtrl.ReadLegalVersion();
            ReadConfigure();
            isTestVersion = Config.isTestVersion;
            TestComponentSetNonVisible();
            _updateRange = Config._updateRange;
            AccordingToUpdateRangeShowArrow();

            ErrorProcessor.SetErrorInformation(false, "0", "Initial");
            // 顯示版本 塞進輸入框
            textBox_OldVersion.Text = OldVersionInUI;
            // Takes characters 12 through 20 of the configured version, so that string must be at
            // least 21 characters long or Substring throws.
            textBox_NewVersion.Text = Config._newVersion.Substring(12, 9);
            textBox_VersionList.Text = Config._oldVersion + " => " + Config._newVersion;

            _motPath = Application.StartupPath + "\\" + Config._newVersion;
            // The port menu is filled before the status line asks the user to select a port.
            ScanPortAddToolStripMenuItem();

            toolStripStatusLabel_Message.Text = "Please Select Port";
        }

        /// <summary>
        /// Hides the test-only controls unless the configuration enables test mode; in test mode
        /// they stay as the designer set them.
        /// </summary>
        private void TestComponentSetNonVisible()
        {
            if(!isTestVersion)
            {
                radioButton_G1MainProgram.Visible = false;
                radioButton_G1ALL.Visible = false;
                textBox_times.Visible = false;
                checkBox_Continue.Visible = false;
                textBox_MotPath.Visible = false;
                button_OpenMot.Visible = false;
                textBox_OverBLD.Visible = false;
                textBox_VersionList.Visible = false;
            }
        }

        /// <summary>
        /// Only one arrow is made visible: range 1 (All) shows label_To_512K, and any other value,
        /// including 2, shows label_To_448K.
        /// </summary>
        private void AccordingToUpdateRangeShowArrow()
        {
            if ((int)UpdateRange.All == _updateRange)
            {
                label_To_512K.Visible = true;
            }
            else
            {
                label_To_448K.Visible = true;
            }
        }
        /// <summary>
        /// 掃描系統可用Port 加入到選單裡面
        /// </summary>
        private void ScanPortAddToolStripMenuItem()
        {
            // Rebuilds the list from scratch on each call, so ports that disappeared since the
            // last scan are dropped, and the current COMPort is checked again if it is still
            // present.
            try
            {
                //清空 下拉選單
                settingToolStripMenuItem.DropDownItems.Clear();

                string[] PortList = System.IO.Ports.SerialPort.GetPortNames();
                for (int i = 0; i < PortList.Length; i++)
                {
                    System.Windows.Forms.ToolStripMenuItem portItem = new System.Windows.Forms.ToolStripMenuItem(PortList[i]);
                    if (COMPort == PortList[i])
                    {  portItem.Checked = true; }

                    settingToolStripMenuItem.DropDownItems.Add(portItem);
                    // Removing before adding keeps exactly one subscription of the click handler
                    // however often the loop and rescans run; with no ports found, nothing is
                    // attached.
                    settingToolStripMenuItem.DropDownItemClicked -= new ToolStripItemClickedEventHandler(this.settingToolStripMenuItem_DropDownItemClicked);
                    settingToolStripMenuItem.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.settingToolStripMenuItem_DropDownItemClicked);
                }
            }
            catch (System.Exception)
            {
                // Any exception leaves the menu with whatever items were added before it.
                toolStripStatusLabel_Message.Text = "Scan Port Error";
            }
        }

        /// <summary>
        /// Each GetEachValueInConfig call consumes the next line, so the resource lines and these
        /// calls must stay in the same order; swapping two lines shifts every later value. For
        /// example, a non-numeric second line makes Convert.ToInt32 throw. Any exception (missing
        /// resource, too few lines, bad format) lands in the catch; Config fields assigned before
        /// it keep their new values and later ones keep their old values.
        /// </summary>
        private void ReadConfigure()
        {
            try
            {
                _assembly = Assembly.GetExecutingAssembly();
                _textStreamReader = new StreamReader(_assembly.GetManifestResourceStream("FW_Update_ServicePack.Configuration.txt"));

                    Config._newVersion = GetEachValueInConfig();
                    Config._updateRange = Convert.ToInt32(GetEachValueInConfig());
                    Config.isTestVersion = Convert.ToBoolean(GetEachValueInConfig());
                    Config.isUpdateMenuPrompt = Convert.ToBoolean(GetEachValueInConfig());
                    Config._menuPrompt = GetEachValueInConfig();
                    Config.isUpdatePrompt = Convert.ToBoolean(GetEachValueInConfig());
                    Config._PromptTable = GetEachValueInConfig();
                    Config._PromptData = GetEachValueInConfig();
                    Config.isReadEEProm = Convert.ToBoolean(GetEachValueInConfig());
                    Config.isWriteEEProm = Convert.ToBoolean(GetEachValueInConfig());
                    Config.isEnableBTModuleBit = Convert.ToBoolean(GetEachValueInConfig());


                _textStreamReader.Close();
            }
            catch
            {
                toolStripStatusLabel_Message.Text = "Error accessing VersionList!";
            }

        }
        /// <summary>
        /// Returns the text between the first and second '=', so "a=b=c" gives "b". A line without
        /// '=' throws IndexOutOfRangeException and the end of the resource gives a null line, both
        /// caught by ReadConfigure.
        /// </summary>
        private string GetEachValueInConfig()
        {
            string[] eachStr = _textStreamReader.ReadLine().Split('=');
            return eachStr[1];
        }
        /// <summary>
        ///  start updating
        /// </summary>
        private void button_UpdateStart_Click(object sender, EventArgs e)
        {
            // The bar is reset before the confirmation dialog, so it also shows zero if the user
            // cancels.
            progressBar_UpdatePercent.Value = 0;
            _updatePercent = 0;
            string text = "Are you ready to update firmware of the pager? Please ensure it is tight in the programming station and don't remove it while it is updated.";
            string caption = "Programming Progress";

            if (DialogResult.OK == promptDialog(text, caption))
            {
                isUpdating = true;
                // programing
                ErrorProcessor.SetErrorInformation(false, "0", "Initial");
                toolStripStatusLabel_Message.Text = "Initialization";

                // The worker thread starts before the timer is enabled; from then on the timer
                // polls progress once per second.
                ParameterizedThreadStart_StartUpgrade();
                toolStripStatusLabel_Message.Text = "Preparing or updating menu prompt.";

                progressBar_UpdatePercent.Visible = true;
                timer_Update.Enabled = true;

                // Stays disabled during the run; it is re-enabled on error, on finish, or when a
                // port is picked again.
                button_UpdateStart.Enabled = false;
            }
        }
        private void ParameterizedThreadStart_StartUpgrade()
        {
            ParameterizedThreadStart pts = new ParameterizedThreadStart(startUpdate);
            _upgradeThread = new Thread(pts);
            // The configured version name is the thread argument; startUpdate casts it back to a
            // string.
            _upgradeThread.Start(Config._newVersion); //將檔名傳遞給thread
        }
        private DialogResult promptDialog(string text,string caption)
        {
            return System.Windows.Forms.MessageBox.Show(text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        }
        /// <summary>
        /// Runs on the worker thread, so control access goes through Invoke onto the UI thread. A
        /// BeginUpgrade result of -1 shows the ErrorProcessor text and clears isUpdating; any other
        /// result keeps the timer enabled.
        /// </summary>
        private void startUpdate(object o)
        {
            string newVersion = o as string;
            upgradeProc = new UpgradeProcedure(newVersion, COMPort, _updateRange, ref _ldfsInstance, _isMotUseResource,_motPath);
            if (-1 == upgradeProc.BeginUpgrade())
            {
                this.Invoke((MethodInvoker)delegate
                {
                    toolStripStatusLabel_Message.Text = ErrorProcessor.GetErrorInformation();
                    isUpdating = false;
                });
            }
            else
            {
                this.Invoke((MethodInvoker)delegate { timer_Update.Enabled = true; });
            }

        }
        private void radioButton_G1ALL_CheckedChanged(object sender, EventArgs e)
        {
            // Selecting 512K sets the full range and clears the bootloader flag until the DLL
            // reports otherwise.
            _updateRange = (int)UpdateRange.All;
            _isWriteOverBootloader = false;
        }
        private void radioButton_G1MainProgram_CheckedChanged(object sender, EventArgs e)
        {
            _updateRange = (int)UpdateRange.MainProgram;
            _isWriteOverBootloader = true;
        }
        /// <summary>
        /// Polled by the tick handler, which resets it to false so that one signal ends one run.
        /// </summary>
        public static bool finish = false;
        /// <summary>
        /// Runs every 1000 ms on the UI thread: first the 100% path or the error and progress path,
        /// then, independently, the finish check.
        /// </summary>
        private void timer_Update_Tick(object sender, EventArgs e)
        {
            // At 100% the DLL is unloaded; with repeat enabled, the count in textBox_times is
            // increased (for example "3" becomes "4") and a new worker thread starts. int.Parse
            // throws on non-numeric text.
            if (100 == progressBar_UpdatePercent.Value)
            {
                toolStripStatusLabel_Message.Text = "Updating voice prompt, (phase 2/2).";
                _ldfsInstance.UnLoadDll();

                if (_continueWrite)
                {
                    int time = int.Parse(textBox_times.Text);
                    time++;
                    textBox_times.Text = time.ToString();

                    progressBar_UpdatePercent.Visible = true;
                    progressBar_UpdatePercent.Value = 0;
                    _updatePercent = 0;
                    timer_Update.Enabled = true;

                    toolStripStatusLabel_Message.Text = "Start";
                    //執行緒
                    NewParameterizedThreadStartUpdate();
                }
                else
                {
                    progressBar_UpdatePercent.Value = 0;
                    timer_Update.Enabled = true;
                }
            }
            else
            {
                // Errors stop polling, unload the DLL and restore the start button so a new run
                // can begin.
                if (ErrorProcessor.HasError)
                {
                    this.timer_Update.Enabled = false;
                    toolStripStatusLabel_Message.Text = ErrorProcessor.GetErrorInformation();
                    _ldfsInstance.UnLoadDll();

                    _updatePercent = 0;
                    isUpdating = false;
                    progressBar_UpdatePercent.Visible = false;
                    button_UpdateStart.Enabled = true;

                }
                else
                {
                   
                    // The DLL's return value goes through ToString and int.Parse, so a non-integer
                    // result throws.
                    _updatePercent = int.Parse(_ldfsInstance.Invoke("G1FwUpdate.dll", "G1FwUpdate", "UpdateProgramKernel", "GetUpdatePercent").ToString());
                   
                    // Until the DLL reports a positive percentage, the bar creeps up by one per
                    // tick.
                    if (0 < _updatePercent)
                    {
                        toolStripStatusLabel_Message.Text = "Firmware updating, (phase 1/2).";
                        progressBar_UpdatePercent.Value = _updatePercent;
                        string overBootloader = _ldfsInstance.Invoke("G1FwUpdate.dll", "G1FwUpdate", "UpdateProgramKernel", "isUpdateOverBootloader").ToString();
                        Console.WriteLine(overBootloader);
                        // Compares with the exact text "True", which is what bool.ToString()
                        // produces.
                        if ("True" == overBootloader)
                        {
                            textBox_OverBLD.Text = "Over";
                            _isWriteOverBootloader = true;
                            // If closing was confirmed earlier and deferred, the process exits as
                            // soon as the DLL reports this state.
                            if (isClickCloseWindow)
                            {
                                Environment.Exit(Environment.ExitCode);
                            }
                        }
                        else
                        {
                            textBox_OverBLD.Text = "InBLD";
                            _isWriteOverBootloader = false;
                        }
                    }
                    else
                    {
                        // Worked values: 40 becomes 41; 95 becomes 96, which is over 95, so the
                        // bar jumps to 99, and from 99 it stays at 99. This path never reaches
                        // 100; only the DLL's own percentage can.
                        int tempPercent = progressBar_UpdatePercent.Value + 1;
                        if (95 < tempPercent)
                        {
                            tempPercent = 99;
                        }
                        progressBar_UpdatePercent.Value = tempPercent;
                    }
                    
                }
            }
            // Checked after either branch, so a finish signal ends the run even on a tick that
            // also handled 100% or an error.
            if (finish)
            {
                finish = false;

                timer_Update.Enabled = false;
                
                progressBar_UpdatePercent.Visible = false;
                progressBar_UpdatePercent.Value = 0;

                toolStripStatusLabel_Message.Text = "Update finished.";
                MessageBox.Show("Update finished.", "Confirm window");
                
                button_UpdateStart.Enabled = true;
                isUpdating = false;
            }
        }

        /// <summary>
        /// Same as ParameterizedThreadStart_StartUpgrade, except the thread is not stored in
        /// _upgradeThread.
        /// </summary>
        private void NewParameterizedThreadStartUpdate()
        {
            ParameterizedThreadStart pts = new ParameterizedThreadStart(startUpdate);
            Thread _t = new Thread(pts);
            _t.Start(Config._newVersion);
        }

        private void checkBox_Continue_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox_Continue.Checked)
            {
                _continueWrite = true;
            }
            else
            {
                _continueWrite = false;
            }
        }
        /// <summary>
        /// button setting click
        /// </summary>
        private void settingToolStripMenuItem_DropDownItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            // The item text is the port name, because the menu items are created from
            // GetPortNames.
            COMPort = e.ClickedItem.Text;
            toolStripStatusLabel_Message.Text = "Now is " + COMPort;
            button_UpdateStart.Enabled = true;
        }
        /// <summary>
        /// Rescans on every mouse press, so the drop-down shows the ports present at that moment.
        /// </summary>
        private void settingToolStripMenuItem_MouseDown(object sender, MouseEventArgs e)
        {
            ScanPortAddToolStripMenuItem();
        }

        /// <summary>
        /// Cancelling switches back to the embedded .mot resource but leaves _motPath at the last
        /// chosen file; _isMotUseResource decides which source is used.
        /// </summary>
        private void button_OpenMot_Click(object sender, EventArgs e)
        {
            ofd.AddExtension = true;
            ofd.CheckFileExists = true;
            ofd.Filter = "Mot Files(*.mot)|*.mot";
            ofd.FilterIndex = 1;
            ofd.FileName = "G1_test.mot";
            ofd.InitialDirectory = @"C:\";
            ofd.Multiselect = false;
            ofd.RestoreDirectory = true;
            ofd.ShowReadOnly = true;
            ofd.Title = "請您選取Mot檔案";
            if (DialogResult.OK == ofd.ShowDialog())
            {
                _isMotUseResource = false;
                _motPath = ofd.FileName;
                textBox_MotPath.Text = _motPath;
            }
            else
            {
                _isMotUseResource = true;// use builded Resource mot
                textBox_MotPath.Text = "";
            }
        }

        /// <summary>
        /// Closing is never blocked outside an update. During an update, answering Cancel keeps the
        /// window open. With OK, the close goes ahead if the DLL reported the over-bootloader state
        /// or the timer is off; otherwise it is cancelled and a wait form is shown.
        /// </summary>
        private void Form_Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            Thread _closePromptThread;

            if (isUpdating)
            {
                if (DialogResult.OK == promptDialog("Are you sure to close the window? This will terminate the updating process and result in the failure of update.", "Warning"))
                {
                    //使強制關閉後將接續的等待視窗關閉
                    isClickCloseWindow = true;

                    if (_isWriteOverBootloader)
                    {
                    }
                    else
                    {
                        if (timer_Update.Enabled)
                        {
                            e.Cancel = true;
                            // The wait form runs its own modal loop on a separate thread, so the
                            // main form's timer keeps ticking until the tick handler exits the
                            // process.
                            _closePromptThread = new Thread(new ThreadStart(NewClosePromptForm));
                            _closePromptThread.Start();

                            toolStripStatusLabel_Message.Text = "G1 is Setting, please wait";
                        }
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }

        }
        private void NewClosePromptForm()
        {
            ClosePromptForm closePromptForm = new ClosePromptForm();
            closePromptForm.ShowDialog();
        }
        #region GenerateSkin
        /// <summary>
        /// Reads the whole stream from position 0 into a buffer sized from Length, then restores
        /// the caller's position, so the stream must support seeking.
        /// </summary>
        public static byte[] ToBytes(Stream stream)
        {
            long originalPosition = stream.Position;
            stream.Position = 0;

            byte[] readBuffer = new byte[stream.Length];
            stream.Read(readBuffer, 0, readBuffer.Length);

            stream.Position = originalPosition;
            return readBuffer;
        }

        public byte[] GetEmbededResource(string p_sResourceName)
        {
            // GetManifestResourceStream returns null for an unknown name, and ToBytes then throws.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(p_sResourceName);
            return ToBytes(stream);
        }

        /// <summary>
        /// Loads the skin-engine assembly from embedded bytes and creates its engine with this form
        /// as the constructor argument. Its SerialNumber, SkinFile and SkinStreamMain setters are
        /// then invoked by reflection, with GetSetMethod(true) allowing non-public setters, and the
        /// skin streams come from this form's resource file.
        /// </summary>
        public object GetDLLComponent()
        {
            BindingFlags bindingFlags = BindingFlags.DeclaredOnly |
             BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public |
             BindingFlags.NonPublic;
            CultureInfo cultureInfo = new CultureInfo(CultureInfo.CurrentCulture.Name);
            System.Reflection.Assembly myDll = AppDomain.CurrentDomain.Load(this.GetEmbededResource("FW_Update_ServicePack.IrisSkin2.dll"));

            supaObj = (myDll.CreateInstance("Sunisoft.IrisSkin.SkinEngine", false,
             bindingFlags, null, new object[] { this }, cultureInfo, new object[] { }));

            Type m_type = supaObj.GetType();
            ComponentResourceManager ResourceManager = new ComponentResourceManager(typeof(Form_Main));

            MethodInfo m = m_type.GetProperty("SerialNumber").GetSetMethod(true);
            m.Invoke(supaObj, new object[] { "YOUR_IRISSKIN_SERIAL_NUMBER" });

            MethodInfo disposeMethod = m_type.GetProperty("SkinFile").GetSetMethod(true);
            disposeMethod.Invoke(supaObj, new object[] { (System.IO.Stream)(ResourceManager.GetObject("DiamondBlue.ssk")) });

            MethodInfo m1 = m_type.GetProperty("SkinStreamMain").GetSetMethod(true);
            m1.Invoke(supaObj, new object[] { (System.IO.Stream)(ResourceManager.GetObject("skinEngine1.SkinStreamMain")) });

            return supaObj;
                        
        }
        #endregion

        private void Form_Main_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Ends the whole process, including any worker or wait-form threads still running.
            Environment.Exit(Environment.ExitCode);
        }
       
        private void button_MoreVersion_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Alternates the Setting menu colour five times at 0.5 s per colour, about 5 s in total;
        /// DoEvents repaints between the sleeps because they block the UI thread.
        /// </summary>
        private void Form_Main_Shown(object sender, EventArgs e)
        {
            for (int i = 0; i < 5; i++)
            {
                Thread.Sleep(500);
                settingToolStripMenuItem.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
                Application.DoEvents();
                Thread.Sleep(500);
                settingToolStripMenuItem.BackColor = System.Drawing.SystemColors.ActiveCaption;
                Application.DoEvents();
            }
        }
    }

    
}
