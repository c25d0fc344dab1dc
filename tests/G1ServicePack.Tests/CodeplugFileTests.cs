/*
 * Tests CodeplugManager's S-record reading and writing against the program's own .mp resources and
 * against temporary files. A read, by path or by stream, must return exactly the data bytes that
 * DataOf and Hex take from the file's lines. A write must produce S1 records whose length byte and
 * checksum hold. ErrorOf writes a one-line file, reads it through either overload and returns
 * ErrorCode.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using TestMenuPromptUpdate;
using Xunit;

namespace G1ServicePack.Tests
{
    public class CodeplugFileTests
    {
        static readonly string MenuPrompt = Path.Combine(Data.Resources, "G1_MenuPrompt.mp");

        /// <summary>The data bytes of an S2 file, taken straight from its lines.</summary>
        static byte[] DataOf(string[] lines)
        {
            // An S2 line has 10 characters before its data (type, length byte, 3-byte address) and
            // 2 after it (checksum), so a 44-character line gives 16 data bytes.
            return lines.SelectMany(l => Hex(l.Substring(10, l.Length - 12))).ToArray();
        }

        static byte[] Hex(string s)
        {
            // Reads two hex digits at a time. An odd last digit is dropped, and a pair that is not
            // hex makes Convert.ToByte throw.
            return Enumerable.Range(0, s.Length / 2).Select(i => Convert.ToByte(s.Substring(i * 2, 2), 16)).ToArray();
        }

        [Fact]
        public void ProgramFilesReadAsTheirDataBytes()
        {
            CodeplugManager cm = new CodeplugManager();
            byte[] menu = cm.ReadFromFile(MenuPrompt);
            Assert.Equal(0, cm.ErrorCode);
            Assert.Equal(DataOf(File.ReadAllLines(MenuPrompt)), menu);
            Assert.StartsWith("Menu\0", Encoding.ASCII.GetString(menu));

            foreach (string name in new[] { "G1_PromptTable.mp", "G1_PromptData.mp" })
            {
                string path = Path.Combine(Data.Resources, name);
                using (FileStream stream = File.OpenRead(path))
                {
                    Assert.Equal(DataOf(File.ReadAllLines(path)), cm.ReadFromFile(stream));
                }
                Assert.Equal(0, cm.ErrorCode);
            }
        }

        [Fact]
        public void WrittenS1RecordsReadBack()
        {
            // These are 20 bytes, 0xE0 to 0xF3, which fill one record of 16 bytes and one of 4.
            byte[] data = Enumerable.Range(0, 20).Select(i => (byte)(0xE0 + i)).ToArray();
            string path = Path.GetTempFileName();
            try
            {
                CodeplugManager cm = new CodeplugManager();
                Assert.True(cm.WriteToFile(path, data));
                string[] lines = File.ReadAllLines(path);

                Assert.Equal(2, lines.Length);
                Assert.StartsWith("S1130000", lines[0]);  // 16 data bytes + 3 (address, checksum) at 0x0000
                Assert.StartsWith("S1070010", lines[1]);  // the last 4 bytes at 0x0010
                foreach (string line in lines)
                {
                    // This is everything after the S1 tag: the length byte, 2 address bytes, the
                    // data and the checksum. The length counts every byte after itself.
                    byte[] record = Hex(line.Substring(2));
                    Assert.Equal(record.Length - 1, record[0]);                   // length byte
                    Assert.Equal(0xFF, record.Sum(b => b) & 0xFF);                 // one's-complement checksum
                }
                // An S1 line has 8 characters before its data and 2 after it, so this keeps only
                // the data and joins the records in order.
                Assert.Equal(data, lines.SelectMany(l => Hex(l.Substring(8, l.Length - 10))).ToArray());
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void BadFilesGiveNullAndTheirErrorCode()
        {
            string good = File.ReadAllLines(MenuPrompt)[0];  // S2140800004D656E75...4E
            string badSum = good.Substring(0, good.Length - 2) + "00";
            string notFromPager = "S2140900004D656E750000000000000000000000004D";  // same line at 0x090000, sum fixed

            // Keeps the S2 line's 16 data bytes and checksum under an S1 header whose length,
            // 0x13, still counts them. Both readers give 3 for it.
            Assert.Equal(3, ErrorOf("S1130000" + good.Substring(10), true));
            Assert.Equal(3, ErrorOf("S1130000" + good.Substring(10), false));
            Assert.Equal(4, ErrorOf(badSum, true));
            Assert.Equal(4, ErrorOf(badSum, false));
            Assert.Equal(6, ErrorOf(notFromPager, true));
            Assert.Equal(0, ErrorOf(notFromPager, false));  // the stream reader does not check the address
            Assert.Equal(5, ErrorOf(null, true));           // missing file
            Assert.Equal(5, ErrorOf("", true));             // an empty line
            // Characters 40 and 41 hold the last of the 16 data bytes, so the line keeps its shape
            // and only that byte is not hex.
            Assert.Equal(5, ErrorOf(good.Substring(0, 40) + "0G" + good.Substring(42), false));  // a data byte that is not hex
        }

        /// <summary>ErrorCode after reading a one-line file (by its path or as a stream); the data is null on error, and the file is let go.</summary>
        static int ErrorOf(string line, bool fromFile)
        {
            string path = Path.GetTempFileName();
            CodeplugManager cm = new CodeplugManager();
            byte[] data;
            try
            {
                // With the file deleted, the read meets a missing file. Only the path form is used
                // for this, since File.OpenRead would throw before any read.
                if (line == null)
                {
                    File.Delete(path);
                }
                else
                {
                    File.WriteAllText(path, line + "\r\n");
                }
                if (fromFile)
                {
                    data = cm.ReadFromFile(path);
                }
                else
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        data = cm.ReadFromFile(stream);
                    }
                }
                if (line != null)
                {
                    // Opening with FileShare.None throws if the manager still holds a handle on
                    // the file, so getting past this shows the read let the file go.
                    using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                    }
                }
            }
            finally
            {
                File.Delete(path);
            }
            Assert.Equal(cm.ErrorCode == 0, data != null);
            return cm.ErrorCode;
        }
    }
}
