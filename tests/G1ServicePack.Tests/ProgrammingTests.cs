using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using FW_Update_ServicePack;
using Xunit;

namespace G1ServicePack.Tests
{
    /// <summary>Programming the pager as the window does: UpgradeProcedure with the real ldfs, against the stand-in.</summary>
    public class ProgrammingTests
    {
        /// <summary>Range and path as the window hands them on after OpenMot and the range buttons; by default, the configuration's range and the embedded .mot.</summary>
        static string Run(string port, int? range = null, string motPath = "")
        {
            // Only the Load handler's reading of the configuration into Config is needed here, so
            // the form is disposed at once.
            WindowStartTests.Loaded().Dispose();
            // finish is static: without this reset, a true value left by an earlier test would end
            // the wait below at once.
            Form_Main.finish = false;
            ldfs dll = new ldfs();
            // A null range falls back to Config._updateRange; an empty motPath turns the
            // embedded-file flag on, and any other path is handed on as the chosen file.
            UpgradeProcedure upgrade = new UpgradeProcedure(Config._newVersion, port, range ?? Config._updateRange, ref dll, motPath == "", motPath);
            // -1 means the upgrade failed before it started, so the error text is returned without
            // waiting.
            if (-1 == upgrade.BeginUpgrade())
            {
                return ErrorProcessor.GetErrorInformation();
            }
            Stopwatch sw = Stopwatch.StartNew();
            // The upgrade goes on by itself while this loop polls every 200 ms; after three
            // minutes without finish, whatever error text there is gets returned, so the caller's
            // assertion fails.
            while (!Form_Main.finish && !ErrorProcessor.HasError && sw.Elapsed.TotalMinutes < 3)
            {
                Thread.Sleep(200);
            }
            return Form_Main.finish ? "finished" : ErrorProcessor.GetErrorInformation();
        }

        static string Text(byte[] memory, int address, int length)
        {
            return Encoding.ASCII.GetString(memory, address, length);
        }

        [Fact]
        public void ProgramThePager()
        {
            using (Pager pager = new Pager("--esn", "G1E2E00001"))
            {
                string cp1 = Path.Combine(Form_Main.ExePath, "G1E2E00001_AVV0346EN_1.cp");
                string cp2 = Path.Combine(Form_Main.ExePath, "G1E2E00001_AVV0347EN_2.cp");
                try
                {
                    Assert.Equal("finished", Run(pager.Port));

                    // The first backup must be exactly 2048 lines, and the second must begin with
                    // an S1 record for address 0000.
                    Assert.Equal(2048, File.ReadAllLines(cp1).Length);
                    Assert.StartsWith("S1130000", File.ReadAllLines(cp2)[0]);
                    byte[] eeprom = pager.Memory("eeprom.bin");
                    Assert.Equal(0x03, eeprom[0x4020]);
                    Assert.Equal(new byte[] { 0x5A, 0x5A, 0x5A, 0x5A }, new ArraySegment<byte>(eeprom, 0x4100, 4));
                    Assert.Equal("AVV0347EN", Text(pager.Memory("flash.bin"), 0x080000, 9));
                    // Only the year is compared, so the check holds whatever minutes or hours pass
                    // during the run.
                    Assert.Contains(DateTime.Now.ToString("yyyy"), File.ReadAllText(Path.Combine(pager.Dir, "rtc.txt")));
                }
                finally
                {
                    // The backups are written into the program directory; they are deleted even
                    // when an assertion fails, so later runs start without them.
                    File.Delete(cp1);
                    File.Delete(cp2);
                }
            }
        }

        [Fact]
        public void PagerInBootloaderModeIsProgrammedWithoutBackup()
        {
            using (Pager pager = new Pager("--bootloader", "--esn", "G1E2E00002"))
            {
                Assert.Equal("finished", Run(pager.Port));

                // Unlike ProgramThePager, no backup file may appear, and the EEPROM byte at 0x4020
                // must be 0xFF rather than 0x03.
                Assert.False(File.Exists(Path.Combine(Form_Main.ExePath, "G1E2E00002_AVV0346EN_1.cp")));
                Assert.Equal(0xFF, pager.Memory("eeprom.bin")[0x4020]);
                Assert.Equal("AVV0347EN", Text(pager.Memory("flash.bin"), 0x080000, 9));
                Assert.Equal("application", File.ReadAllText(Path.Combine(pager.Dir, "mode.txt")).Trim());
            }
        }

        [Fact]
        public void ChosenMotFileIsWrittenWithTheBootloaderOnlyForRangeAll()
        {
            foreach (Form_Main.UpdateRange range in new[] { Form_Main.UpdateRange.MainProgram, Form_Main.UpdateRange.All })
            {
                using (Pager pager = new Pager("--esn", "G1E2E00003"))
                {
                    try
                    {
                        Assert.Equal("finished", Run(pager.Port, (int)range, Data.Mot));

                        byte[] flash = pager.Memory("flash.bin");
                        Assert.Equal("AVV0347EN", Text(flash, 0x080000, 9));
                        Assert.Equal(range == Form_Main.UpdateRange.All ? 0x04 : 0xFF, flash[0x0FB000]); // the .mot's bootloader block starts 04 FC FE 00
                    }
                    finally
                    {
                        // The wildcard removes every backup for this ESN, however many the run
                        // made.
                        Array.ForEach(Directory.GetFiles(Form_Main.ExePath, "G1E2E00003_*.cp"), File.Delete);
                    }
                }
            }
        }

        [Fact]
        public void UpdateStopsWhenTheBtBitCannotBeRead()
        {
            using (Pager pager = new Pager("--fault", "silent-bt-read", "--esn", "G1E2E00004"))
            {
                try
                {
                    Assert.StartsWith("Error 154", Run(pager.Port));
                    Thread.Sleep(3000);
                    Assert.DoesNotContain("menu prompt", pager.Log.ToString());
                }
                finally
                {
                    Array.ForEach(Directory.GetFiles(Form_Main.ExePath, "G1E2E00004_*.cp"), File.Delete);
                }
            }
        }

        [Fact]
        public void UpdateStopsBeforeWritingOnPortAndVersionErrors()
        {
            Assert.StartsWith("Error 53", Run(""));
            using (Pager pager = new Pager("--none"))
            {
                Assert.StartsWith("Error 52", Run(pager.Port));
            }
            using (Pager pager = new Pager("--g1-version", "AVV0300EN"))
            {
                Assert.StartsWith("Error 50", Run(pager.Port));
                Assert.DoesNotContain("write", pager.Log.ToString());
            }
        }
    }
}
