/*
 * Drives UpdateMenuPrompt, UpdatePrompt, UpdateMusicAlert and UpdateVoicePrompt through their file
 * and stream entry points against a Pager. Each test compares the area file the pager dumps with
 * the data bytes of the .mp that was sent. Where one test writes twice to the same area, the dump
 * check sees only the latest file. ErrorsAreReported covers a port that cannot be opened (103), an
 * empty stream (102), and a pager that refuses writes or does not answer (104). It also checks
 * that a failed handshake leaves the static session counter as it was.
 */
using System;
using System.IO;
using System.Linq;
using G1MenuPromptUpdate;
using Xunit;

namespace G1ServicePack.Tests
{
    /// <summary>G1MenuPromptUpdate's writes of .mp files (S2 records of 16 bytes) against the pager stand-in.</summary>
    public class MenuPromptTests
    {
        static readonly string MenuPrompt = Path.Combine(Data.Resources, "G1_MenuPrompt.mp");
        static readonly string PromptTable = Path.Combine(Data.Resources, "G1_PromptTable.mp");
        static readonly string PromptData = Path.Combine(Data.Resources, "G1_PromptData.mp");

        /// <summary>The data bytes of an .mp file, from its lines.</summary>
        static byte[] Records(string path)
        {
            // Takes the 16 data bytes after the 10-character S2 header of each line and ignores
            // the checksum. A line shorter than 42 characters makes Substring throw.
            return File.ReadAllLines(path)
                .SelectMany(l => Enumerable.Range(0, 16).Select(i => Convert.ToByte(l.Substring(10 + i * 2, 2), 16)))
                .ToArray();
        }

        [Fact]
        public void MenuPromptIsWritten()
        {
            UpdateMenuPrompt update = new UpdateMenuPrompt();
            using (Pager pager = new Pager())
            {
                Assert.True(update.OpenCpUpdateMenuPrompt(pager.Port, MenuPrompt));
                pager.AssertDumped("area-010003.bin", Records(MenuPrompt));

                using (Stream stream = File.OpenRead(PromptTable))
                {
                    Assert.True(update.UpdateMenuPromptByStream(pager.Port, stream));
                }
                // The stream write lands in the same area as the file write, so this dump now
                // holds the prompt table in place of the menu prompt.
                pager.AssertDumped("area-010003.bin", Records(PromptTable));
            }

            // a pager that answers the entry handshake only at the third request
            using (Pager pager = new Pager("--fault", "late-handshakes"))
            {
                Assert.True(update.OpenCpUpdateMenuPrompt(pager.Port, MenuPrompt));
                pager.AssertDumped("area-010003.bin", Records(MenuPrompt));
            }
        }

        [Fact]
        public void PromptTableAndDataAreWritten()
        {
            UpdatePrompt update = new UpdatePrompt();
            using (Pager pager = new Pager())
            {
                // the file form writes it as a menu prompt (01 00 03)
                Assert.True(update.OpenCpUpdateMenuPrompt(pager.Port, PromptTable));
                pager.AssertDumped("area-010003.bin", Records(PromptTable));

                using (Stream stream = File.OpenRead(PromptTable))
                {
                    Assert.True(update.UpdatePromptTableByStream(pager.Port, stream));
                }
                // Unlike the file form above, the stream form writes to an area of its own.
                pager.AssertDumped("area-010019.bin", Records(PromptTable));

                using (Stream stream = File.OpenRead(PromptData))
                {
                    Assert.True(update.UpdatePromptDataByStream(pager.Port, stream));
                }
                pager.AssertDumped("area-01001A.bin", Records(PromptData));
            }
        }

        [Fact]
        public void MusicAlertIsWritten()
        {
            UpdateMusicAlert update = new UpdateMusicAlert();
            using (Pager pager = new Pager())
            {
                // The file form sends the prompt data and the stream form sends the prompt table,
                // both into area 010015. The second dump therefore shows that the first write was
                // overwritten.
                Assert.True(update.OpenCpUpdateMenuPrompt(pager.Port, PromptData));
                pager.AssertDumped("area-010015.bin", Records(PromptData));

                using (Stream stream = File.OpenRead(PromptTable))
                {
                    Assert.True(update.UpdateMusicAlertByStream(pager.Port, stream));
                }
                pager.AssertDumped("area-010015.bin", Records(PromptTable));
            }
        }

        [Fact]
        public void VoicePromptIsWritten()
        {
            UpdateVoicePrompt update = new UpdateVoicePrompt();
            using (Pager pager = new Pager())
            {
                using (Stream stream = File.OpenRead(PromptData))
                {
                    Assert.True(update.UpdateVoicePromptByStream(pager.Port, stream));
                }
                pager.AssertDumped("area-01000B.bin", Records(PromptData));
            }
        }

        [Fact]
        public void ErrorsAreReported()
        {
            // This is a path in the temp directory with nothing at it, so opening it as a port
            // fails.
            string noPort = Path.Combine(Path.GetTempPath(), "no-such-tty");

            // a port that cannot be opened
            UpdateMenuPrompt menu = new UpdateMenuPrompt();
            Assert.False(menu.OpenCpUpdateMenuPrompt(noPort, MenuPrompt));
            Assert.Equal(103, menu.GetErrorcode());
            Assert.Equal("Open COM failed", menu.GetErrorMessage());

            // an empty prompt file: refused before the port is opened
            UpdatePrompt prompt = new UpdatePrompt();
            Assert.False(prompt.UpdatePromptTableByStream(noPort, new MemoryStream()));
            Assert.Equal(102, prompt.GetErrorcode());

            // a pager that does not take the write
            using (Pager pager = new Pager("--fault", "refuse-writes"))
            {
                // Each updater class is tried against the refusing pager, and each reports 104
                // once a write of its own is refused.
                Assert.False(menu.OpenCpUpdateMenuPrompt(pager.Port, MenuPrompt));
                Assert.Equal(104, menu.GetErrorcode());
                Assert.False(menu.UpdateMenuPromptByStream(pager.Port, new MemoryStream(File.ReadAllBytes(MenuPrompt))));
                Assert.False(prompt.OpenCpUpdateMenuPrompt(pager.Port, PromptTable));
                Assert.False(prompt.UpdatePromptTableByStream(pager.Port, new MemoryStream(File.ReadAllBytes(PromptTable))));
                Assert.Equal(104, prompt.GetErrorcode());
                UpdateMusicAlert music = new UpdateMusicAlert();
                Assert.False(music.OpenCpUpdateMenuPrompt(pager.Port, PromptData));
                Assert.False(music.UpdateMusicAlertByStream(pager.Port, new MemoryStream(File.ReadAllBytes(PromptData))));
                Assert.Equal(104, music.GetErrorcode());
                UpdateVoicePrompt voice = new UpdateVoicePrompt();
                Assert.False(voice.UpdateVoicePromptByStream(pager.Port, new MemoryStream(File.ReadAllBytes(PromptData))));
                Assert.Equal(104, voice.GetErrorcode());
            }

            // no pager on the port: the entry handshake fails, and the session counter stays as it was
            ushort count = TestMenuPromptUpdate.PagerProgramming.communicationCount;
            using (Pager pager = new Pager("--none"))
            {
                Assert.False(menu.OpenCpUpdateMenuPrompt(pager.Port, MenuPrompt));
                Assert.Equal(104, menu.GetErrorcode());
            }
            Assert.Equal(count, TestMenuPromptUpdate.PagerProgramming.communicationCount);
        }
    }
}
