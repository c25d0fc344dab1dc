using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using G1DataBackup;
using G1FwUpdate;
using G1PagerRTCUpdate;
using Xunit;

namespace G1ServicePack.Tests
{
    public class RtcAndBackupTests
    {
        [Fact]
        public void PagerRtcIsSetToThePcTime()
        {
            using (Pager pager = new Pager())
            {
                DateTime before = DateTime.Now.AddSeconds(-1); // the RTC has whole seconds
                Assert.True(new UpdatePagerRTC().UpdatePagerRTCByStream(pager.Port));
                DateTime after = DateTime.Now;

                // rtc.txt: the 9 RTC bytes as "yyyy-MM-dd HH:mm:ss", once the stand-in has dumped them
                string rtc = Path.Combine(pager.Dir, "rtc.txt");
                DateTime set = DateTime.MinValue;
                // Polls for up to 5 s; set stays MinValue until the file exists and parses, so a
                // missing or half-written file is simply tried again.
                for (int i = 0; i < 50 && set == DateTime.MinValue; i++)
                {
                    Thread.Sleep(100);
                    if (File.Exists(rtc))
                    {
                        DateTime.TryParseExact(File.ReadAllText(rtc).Trim(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out set);
                    }
                }
                Assert.InRange(set, before, after);
                Assert.Equal(9, pager.Memory("area-010101.bin").Length);
            }
        }

        [Fact]
        public void FailingPagerIsReported()
        {
            using (Pager pager = new Pager("--fault", "refuse-writes"))
            {
                UpdatePagerRTC rtc = new UpdatePagerRTC();
                Assert.False(rtc.UpdatePagerRTCByStream(pager.Port));
                Assert.Equal(104, rtc.GetErrorcode());
            }
            // the read's packets not answered, or the begin's reply with a wrong CRC
            foreach (string fault in new[] { "silent-reads", "bad-read-crc" })
            {
                using (Pager pager = new Pager("--fault", fault))
                {
                    Assert.False(new VoiceMsg().ReadByStream(pager.Port));
                }
            }
        }

        [Fact]
        public void VoiceMsgReadsTheEepromBlock()
        {
            // The bytes 1 to 16, a pattern easy to find in the dump.
            byte[] mark = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            // VoiceMsg exposes none of what it reads: it keeps the block in a private field
            FieldInfo block = typeof(VoiceMsg).GetField("tmpdata", BindingFlags.NonPublic | BindingFlags.Instance);
            VoiceMsg voiceMsg = new VoiceMsg();
            using (Pager pager = new Pager())
            {
                // The strings are taken as hex: "0100" is address 0x100 and "10" is 16 bytes,
                // which is why the mark is looked for at read.Skip(0x100).Take(16); 0 means the
                // write succeeded.
                Assert.Equal(0, new UpdateProgramKernel().WriteEEPROM(pager.Port, mark, "0100", "10"));

                Assert.True(voiceMsg.OpenCpUpdateMenuPrompt(pager.Port));
                byte[] read = (byte[])block.GetValue(voiceMsg);
                // the block at 0x0000 of 0x0B00 bytes, as the stand-in has it
                Assert.Equal(pager.Memory("eeprom.bin").Take(0x0B00), read);
                Assert.Equal(mark, read.Skip(0x100).Take(16));

                // Clearing the field means the second read must fill it again, so an array left
                // over from the first read cannot pass the check.
                block.SetValue(voiceMsg, null);
                Assert.True(voiceMsg.ReadByStream(pager.Port));
                Assert.Equal(read, (byte[])block.GetValue(voiceMsg));
                // One log line per read: OpenCpUpdateMenuPrompt and ReadByStream each read the
                // full 0x0B00 (2816) byte block.
                pager.AssertLogged(2, "read EEPROM 0x0000 2816 bytes");
            }
        }
    }
}
