/*
 * Checks the main window's start-up state, its port menu and the legal-version list, calling the
 * form's private event handlers through reflection because the form is never shown. Loaded, which
 * ProgrammingTests also uses, builds the form and runs its Load handler so the configuration is
 * read. Controls are looked up by name with a recursive Controls.Find.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FW_Update_ServicePack;
using Xunit;

namespace G1ServicePack.Tests
{
    public class WindowStartTests
    {
        [Fact]
        public void WindowStartShowsVersionsAndAsksForPort()
        {
            using (Form_Main form = Loaded())
            {
                // These texts come from the configuration the Load handler read.
                Assert.Equal("AVV0347EN", form.Controls.Find("textBox_NewVersion", true)[0].Text);
                Assert.Equal("AVV0346EN => G1_Firmware_AVV0347EN.mot", form.Controls.Find("textBox_VersionList", true)[0].Text);
                Assert.StartsWith("RVV0104EN~RVV0113EN", form.Controls.Find("textBox_OldVersion", true)[0].Text);
                StatusStrip status = (StatusStrip)form.Controls.Find("statusStrip_Main", true)[0];
                Assert.Equal("Please Select Port", status.Items[0].Text);
            }
        }

        [Fact]
        public void SettingListsThePortsAndTheChosenOneEnablesProgram()
        {
            using (Pager pager = new Pager("--none"))
            using (Form_Main form = Loaded())
            {
                // a system port name for the stand-in, as stubs/pager.sh gives it
                string port = "/dev/ttyUSB" + Enumerable.Range(0, 99).First(n => !File.Exists("/dev/ttyUSB" + n));
                Process.Start("ln", "-s " + pager.Port + " " + port).WaitForExit();
                try
                {
                    // The MouseDown handler rebuilds the Setting menu's list of ports; the event
                    // args are passed as null.
                    typeof(Form_Main).GetMethod("settingToolStripMenuItem_MouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(form, new object[] { form, null });
                    ToolStripMenuItem setting = (ToolStripMenuItem)((MenuStrip)form.Controls.Find("menuStrip_MainWindow", true)[0]).Items[0];
                    // The menu must hold exactly the system's port names, in the same order.
                    Assert.Equal(SerialPort.GetPortNames(), setting.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));

                    Button program = (Button)form.Controls.Find("button_UpdateStart", true)[0];
                    Assert.False(program.Enabled);
                    // the menu was scanned twice (Load, MouseDown): one click still runs the handler once
                    ToolStripItem status = ((StatusStrip)form.Controls.Find("statusStrip_Main", true)[0]).Items[0];
                    List<string> shown = new List<string>();
                    // Each non-empty text is recorded and then cleared, so a second, identical
                    // message would fire TextChanged again and show up as a duplicate in shown.
                    status.TextChanged += (s, e) => { if (status.Text != "") { shown.Add(status.Text); status.Text = ""; } };
                    setting.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == port).PerformClick();
                    Assert.Equal(port, form.COMPort);
                    // Exactly one message may appear, however many times the menu was built.
                    Assert.Equal(new[] { "Now is " + port }, shown);
                    Assert.True(program.Enabled);
                }
                finally
                {
                    File.Delete(port);
                }
            }
        }

        /// <summary>The window after its Load: the configuration is read as the program reads it.</summary>
        public static Form_Main Loaded()
        {
            Form_Main form = new Form_Main();
            // Constructing a Form does not raise Load, so the handler is called directly with the
            // form as sender.
            typeof(Form_Main).GetMethod("Form_Main_Load", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { form, EventArgs.Empty });
            return form;
        }

        [Fact]
        public void VersionListExpandsRangesAndKeepsTheUpdatedChecksum()
        {
            VersionControl vc = new VersionControl();
            // ReadLegalVersion fills LegalVersion, result and LastVersionChecksum, and sets
            // Config._oldVersion.
            vc.ReadLegalVersion();
            string[] legal = vc.LegalVersion.Cast<string>().ToArray();

            Assert.Equal("", vc.result);
            // B/E ranges expand to every version between them
            Assert.Equal(Enumerable.Range(104, 10).Select(i => "RVV0" + i + "EN"), legal.Take(10));
            Assert.Contains("AVV0340EN", legal);
            Assert.DoesNotContain("AVV0333EN", legal);
            // S lines, the V line (the old version) and the L line
            Assert.Contains("AVV0323EN", legal);
            Assert.Equal("AVV0346EN", Config._oldVersion);
            // Exactly one checksum must be kept.
            Assert.Equal(new object[] { "06F8F15F" }, vc.LastVersionChecksum.ToArray());
        }
    }
}
