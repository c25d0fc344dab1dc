using System.IO;
using System.Linq;
using G1FwUpdate;
using Xunit;

namespace G1ServicePack.Tests
{
    public class MotChecksumTests
    {
        [Fact]
        public void EmbeddedMotChecksumsAreRead()
        {
            UpdateProgramKernel kernel = new UpdateProgramKernel();
            // 1 means all stored checksums matched the data.
            Assert.Equal(1, kernel.CalculateMotChecksum(Data.Mot));
            // the values stored in the file at 0xEFFF8, 0xEFFFC and 0xFB000
            Assert.Equal("428F6F00", kernel.GetMainProgramChecksumStep16());
            Assert.Equal("5FF1F806", kernel.GetMainProgramChecksumStep1());
            Assert.Equal("04FCFE00", kernel.GetBootloaderChecksumStep1());
        }

        [Fact]
        public void ChangedMotGivesTheChecksumThatNoLongerMatches()
        {
            // stored step16 sum wrong -> 31
            Assert.Equal(31, ChecksumOfCopy("S2140EFFF0FFFFFFFFFFFFFFFF428F6F00", "S298B8C2F7FE1A892BF41233558C4DA7ED"));
            // main data byte 0x080001 (not on a 16-byte step): only the step1 sum sees it -> 32
            Assert.Equal(32, ChecksumOfCopy("S21408000041565630", "S21408000041575630"));
            // bootloader data byte 0x0FB004 -> 33
            Assert.Equal(33, ChecksumOfCopy("S2140FB00004FCFE00FF", "S2C31F882DF55BAA9418"));
            // a line that lost its S -> 34
            Assert.Equal(34, ChecksumOfCopy("S21408000041565630", "21408000041565630"));
            // an end record with an entry address: the file is read to its end -> 1
            Assert.Equal(1, ChecksumOfCopy("S804000000FB", "S804080000F3"));
            // a charger's .mot (0x008000): the G1 checksum range is not in it -> 30
            string[] charger = { File.ReadLines(Data.Mot).First(), "S2140080000102030405060708090A0B0C0D0E0F10E3", "S804000000FB" };
            // The .mot's first line is kept so only the address range differs from a G1 file.
            Assert.Equal(30, ChecksumOf(string.Join("\n", charger) + "\n"));
        }

        static int ChecksumOfCopy(string from, string to)
        {
            string text = File.ReadAllText(Data.Mot);
            // Without this check, a text missing the string would be passed unchanged and give 1,
            // hiding the case.
            Assert.Contains(from, text);
            return ChecksumOf(text.Replace(from, to));
        }

        static int ChecksumOf(string text)
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, text);
                int result = new UpdateProgramKernel().CalculateMotChecksum(path);
                // the file is free again, to be mended and saved
                File.WriteAllText(path, text);
                return result;
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
