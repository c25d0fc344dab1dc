using System.IO;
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
            Assert.Equal(31, ChecksumOfCopy("S2140EFFF0FFFFFFFFFFFFFFFF428F6F00", "S2140EFFF0FFFFFFFFFFFFFFFF428F6F01"));
            // main data byte 0x080001 (not on a 16-byte step): only the step1 sum sees it -> 32
            Assert.Equal(32, ChecksumOfCopy("S21408000041565630", "S21408000041575630"));
            // bootloader data byte 0x0FB004 -> 33
            Assert.Equal(33, ChecksumOfCopy("S2140FB00004FCFE00FF", "S2140FB00004FCFE00FE"));
        }

        static int ChecksumOfCopy(string from, string to)
        {
            string text = File.ReadAllText(Data.Mot);
            Assert.Contains(from, text);
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, text.Replace(from, to));
                return new UpdateProgramKernel().CalculateMotChecksum(path);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
