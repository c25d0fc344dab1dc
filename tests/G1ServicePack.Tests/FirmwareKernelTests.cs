using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using G1FwUpdate;
using Xunit;

namespace G1ServicePack.Tests
{
    /// <summary>G1FwUpdate.UpdateProgramKernel's calls against the pager stand-in.</summary>
    public class FirmwareKernelTests
    {
        static readonly byte[] ChecksumRow = { 0x42, 0x8F, 0x6F, 0x00, 0x5F, 0xF1, 0xF8, 0x06 }; // the .mot at 0x0EFFF8
        static readonly byte[] BootloaderStart = { 0x04, 0xFC, 0xFE, 0x00 };                    // the .mot at 0x0FB000

        /// <summary>
        /// Copies length bytes from address and throws if they run past the end of memory.
        /// </summary>
        static byte[] Bytes(byte[] memory, int address, int length)
        {
            return new ArraySegment<byte>(memory, address, length).ToArray();
        }

        [Fact]
        public void UpdateFirmwareWritesTheMotIntoFlash()
        {
            UpdateProgramKernel kernel = new UpdateProgramKernel();
            using (Pager pager = new Pager())
            {
                // by port name and file: the main program only
                kernel.ResetUpdatePercent();
                // This call writes the main program only, so the bootloader start at 0x0FB000 must
                // still read as erased (0xFF).
                Assert.Equal(0, kernel.UpdateFirmware(pager.Port, Data.Mot));
                Assert.Equal(100, kernel.GetUpdatePercent());
                Assert.True(kernel.isUpdateOverBootloader());
                byte[] flash = pager.Memory("flash.bin");
                Assert.Equal("AVV0347EN", Encoding.ASCII.GetString(flash, 0x080000, 9));
                Assert.Equal(ChecksumRow, Bytes(flash, 0x0EFFF8, 8));
                Assert.Equal(0xFF, flash[0x0FB000]);

                // by SerialPort, type G1_All: the bootloader block too
                SerialPort sp = new SerialPort(pager.Port, 115200);
                // The percent is reset before each call, so the 100 below comes from that call
                // alone.
                kernel.ResetUpdatePercent();
                Assert.Equal(0, kernel.UpdateFirmware(ref sp, (int)UpdateProgramKernel.Type.G1_All, Data.Mot, "User Mode"));
                Assert.Equal(100, kernel.GetUpdatePercent());
                Assert.True(kernel.isUpdateOverBootloader());
                // The kernel closes the caller's port once it returns.
                Assert.False(sp.IsOpen);
                flash = pager.Memory("flash.bin");
                // Only the G1_All call writes the bootloader block, so these bytes now match the
                // .mot.
                Assert.Equal(BootloaderStart, Bytes(flash, 0x0FB000, 4));
                Assert.Equal(ChecksumRow, Bytes(flash, 0x0EFFF8, 8));

                // by port name and stream, a .mot whose end record gives an entry address
                using (Stream mot = new MemoryStream(Encoding.ASCII.GetBytes(File.ReadAllText(Data.Mot).Replace("S804000000FB", "S804080000F3"))))
                {
                    Assert.Equal(0, kernel.UpdateFirmware(pager.Port, mot, (int)UpdateProgramKernel.Type.G1_MainProgram));
                }
                // There are three update calls, so each of them resets to the application and
                // writes at 0x080000 once.
                pager.AssertLogged(3, "reset to application");
                pager.AssertLogged(3, "write flash 0x080000");
                // The bootloader block is written once, by the G1_All call only.
                pager.AssertLogged(1, "write flash 0x0FB000");
                // the kernel's switch: by the CPS bit after the call by port name and file (and the next one, which keeps it), by op code for the stream
                pager.AssertLogged(2, "CPS switch bit: switch to bootloader");
                // The match is by Contains, so the two CPS-bit lines count as well: 2 by the CPS
                // bit plus 1 by op code makes 3.
                pager.AssertLogged(3, "switch to bootloader");
            }
        }

        [Fact]
        public void MotWithoutBootloaderWritesTheMainProgramOnly()
        {
            // GetTempFileName creates the file, and the finally block deletes it whatever the
            // asserts do.
            string mainOnly = Path.GetTempFileName();
            try
            {
                // the embedded .mot less its bootloader lines (0x0FB000, 0x0FFFF0): the file ends at 0x0F0000
                File.WriteAllLines(mainOnly, File.ReadAllLines(Data.Mot).Where(l => !l.StartsWith("S2140F")));

                // the flash after the file is padded with FF: no block at or above the bootloader,
                // also when the same parser has read the whole .mot before
                MotParser parser = new MotParser();
                // The whole .mot is parsed first, so any block left over from that parse would
                // show up in the check below.
                Assert.Equal(1, parser.ParseMot(Data.Mot));
                Assert.Equal(1, parser.ParseMot(mainOnly));
                // Each row is taken as a 128-byte block from 0x080000, so every row must be below
                // (0x0F0000 - 0x080000) / 128 = 0xE00 = 3584.
                Assert.All(parser.FirstPackIndex.Cast<int>(), row => Assert.True(row * 128 + 0x080000 < 0x0F0000));

                using (Pager pager = new Pager())
                {
                    Assert.Equal(0, new UpdateProgramKernel().UpdateFirmware(pager.Port, mainOnly));
                    byte[] flash = pager.Memory("flash.bin");
                    Assert.Equal(ChecksumRow, Bytes(flash, 0x0EFFF8, 8));
                    Assert.Equal(0xFF, flash[0x0FB000]);
                }
            }
            finally
            {
                File.Delete(mainOnly);
            }
        }

        [Fact]
        public void EepromIsWrittenAndReadByAddress()
        {
            UpdateProgramKernel kernel = new UpdateProgramKernel();
            byte[] data = Enumerable.Range(0, 0x90).Select(i => (byte)i).ToArray(); // two packets
            // The ESN given here is read back at 0x3FD2, and its length of 0x0A = 10 matches the
            // ten characters of "G1KERNEL01".
            using (Pager pager = new Pager("--esn", "G1KERNEL01"))
            {
                // The write gives its length as six hex digits and the read below as two; both
                // mean 0x90 = 144 bytes.
                Assert.Equal(0, kernel.WriteEEPROM(pager.Port, data, "4100", "000090"));
                pager.AssertDumped("eeprom.bin", data, 0x4100);

                Assert.Equal(0, kernel.ReadEEPROM(pager.Port, "4100", "90"));
                Assert.Equal(data, kernel.GetEEPROMData());

                byte[] esn = kernel.ReadThenReturnEEPROM(pager.Port, "3FD2", "0A");
                Assert.Equal("G1KERNEL01", Encoding.ASCII.GetString(esn));
            }
        }

        [Fact]
        public void FlashSectorIsRead()
        {
            UpdateProgramKernel kernel = new UpdateProgramKernel();
            using (Pager pager = new Pager())
            {
                // The flash is written first, so the sector read back holds the .mot rather than
                // erased bytes.
                Assert.Equal(0, kernel.UpdateFirmware(pager.Port, Data.Mot));
                // sector 2 = 0x080000..0x0BFFFF (a whole sector: about 80 s on the pty)
                Assert.Equal(0, kernel.ReadFLASH(pager.Port, 2));
                byte[] sector = kernel.GetFLASHData();
                // 0x40000 = 262144 bytes, the whole sector from 0x080000 to 0x0BFFFF.
                Assert.Equal(Bytes(pager.Memory("flash.bin"), 0x080000, 0x40000), sector);
                Assert.Equal("AVV0347EN", Encoding.ASCII.GetString(sector, 0, 9));
            }
        }

        [Fact]
        public void VersionsAreRead()
        {
            UpdateProgramKernel kernel = new UpdateProgramKernel();
            using (Pager pager = new Pager("--g1-version", "AVV0346EN", "--bootloader-version", "BLV0102A00",
                "--g1-checksum", "11223344", "--bootloader-checksum", "55667788", "--bt-version", "BT09.08.07", "--gsm-version", "GSM_V9.9"))
            {
                SerialPort sp = new SerialPort(pager.Port, 115200);
                Assert.Equal("G1 Ver.: AVV0346EN BLD Ver.: BLV0102A00 G1 Checksum: 11223344 BLD Checksum: 55667788",
                    kernel.GetG1AndBootloader_VersionAndChecksum(ref sp));
                Assert.Equal("BT Ver.: BT09.08.07", kernel.GetG1BTVersion(ref sp));
                Assert.Equal("GSM Ver.: GSM_V9.9", kernel.GetG1GSM_Version(ref sp));
                // All three reads share one SerialPort, and the kernel leaves it closed.
                Assert.False(sp.IsOpen);
            }
        }

        [Fact]
        public void SwitchBootloaderByOpCodeAndByCpsBit()
        {
            UpdateProgramKernel kernel = new UpdateProgramKernel();
            // A new pager for each way, because the first switch leaves its pager in bootloader
            // mode.
            foreach (bool byOpCode in new[] { true, false })
            {
                using (Pager pager = new Pager("--bootloader-version", "BLV0200B00", "--bootloader-checksum", "CAFEF00D"))
                {
                    SerialPort sp = new SerialPort(pager.Port, 115200);
                    // SwitchBootloader gives 1 on success, where the update and EEPROM calls give
                    // 0.
                    Assert.Equal(1, kernel.SwitchBootloader(ref sp, byOpCode));
                    // The "\n" ties the match to the start of a line, so the CPS-bit line, which
                    // also holds "switch to bootloader", cannot pass the op-code case.
                    Assert.Contains(byOpCode ? "\nswitch to bootloader" : "CPS switch bit: switch to bootloader", pager.Log.ToString());
                    // only a pager in bootloader mode answers this
                    Assert.Equal(" Bootloader Version: BLV0200B00 Bootloader Checksum: CAFEF00D", kernel.GetBootloaderVersion(ref sp));
                }
            }
        }

        [Fact]
        public void ErrorsAreReported()
        {
            UpdateProgramKernel kernel = new UpdateProgramKernel();
            string noPort = Path.Combine(Path.GetTempPath(), "no-such-tty");
            string badMot = Path.GetTempFileName();
            try
            {
                // stored step16 checksum changed: the MotParser's code, before the pager is asked anything
                File.WriteAllText(badMot, File.ReadAllText(Data.Mot).Replace("428F6F00", "428F6F01"));
                using (Pager pager = new Pager("--none"))
                {
                    Assert.Equal(31, kernel.UpdateFirmware(pager.Port, badMot));
                }
                // The error code is kept after the call returns.
                Assert.Equal(31, kernel.GetErrorcode());
            }
            finally
            {
                File.Delete(badMot);
            }

            // a port that cannot be opened: the reason why
            Assert.Equal(28, kernel.UpdateFirmware(noPort, Data.Mot));
            // The message is the operating system's reason the open failed.
            Assert.Equal("No such file or directory", kernel.GetErrorMessage());

            using (Pager pager = new Pager())
            {
                // a start address that is not hex: nothing is read
                Assert.Equal(40, kernel.ReadEEPROM(pager.Port, "41O0", "90"));
                // a type that the kernel declares but does not write (5, Dev_Bootloader)
                Assert.Equal(26, kernel.UpdateFirmware(pager.Port, Data.Mot, (int)UpdateProgramKernel.Type.Dev_Bootloader));
            }

            // a pager unplugged while the bootloader version is read: the caller's port is closed all the same
            using (Pager pager = new Pager("--bootloader"))
            {
                SerialPort sp = new SerialPort(pager.Port, 115200);
                // The call runs on another thread so the test can unplug the pager while it waits
                // for the reply.
                Task<string> read = Task.Run(() => kernel.GetBootloaderVersion(ref sp));
                pager.AssertLogged(1, "version bootloader");
                pager.Unplug();
                // Result blocks until the call has given up; the failed read gives an empty
                // string.
                Assert.Equal("", read.Result);
                Assert.False(sp.IsOpen);
            }

            // a pager that answers the begin of a read and none of its packets: the time-out (22)
            using (Pager pager = new Pager("--fault", "silent-reads"))
            {
                Assert.Equal(22, kernel.ReadEEPROM(pager.Port, "4100", "90"));
            }

            // a pager whose reply to the begin of a read has a wrong CRC
            using (Pager pager = new Pager("--fault", "bad-read-crc"))
            {
                Assert.Null(kernel.ReadThenReturnEEPROM(pager.Port, "3FD2", "0A"));
            }

            // a pager that does not answer
            using (Pager pager = new Pager("--none"))
            {
                SerialPort sp = new SerialPort(pager.Port, 115200);
                // There is one "Error" for each of the two version and checksum reads.
                Assert.Equal("Error Error", kernel.GetG1AndBootloader_VersionAndChecksum(ref sp));
                Assert.Equal(22, kernel.WriteEEPROM(pager.Port, new byte[] { 1, 2, 3 }, "4100", "3"));
            }
        }
    }
}
