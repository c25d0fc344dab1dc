using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using TestMenuPromptUpdate;
using Xunit;

namespace G1ServicePack.Tests
{
    public class CodeplugDecodingTests
    {
        /// <summary>
        /// Offsets come from the marshalled layout of the structures, so the image below puts each
        /// value where the codeplug decoding should find it.
        /// </summary>
        static int Off(Type type, string field) { return (int)Marshal.OffsetOf(type, field); }

        static readonly int Info = Off(typeof(_Codeplug), "cP_PagerInformation");
        static readonly int Genral = Off(typeof(_Codeplug), "cP_Genral");
        static readonly int Pll = Off(typeof(_Codeplug), "cP_ProductiveParameter") + Off(typeof(_structProductiveParameter), "CP_PLL_NR");
        static readonly int Tone = Off(typeof(_Codeplug), "cP_Signaling");
        static readonly int Msk = Tone + Off(typeof(_Signaling), "cp_Signaling_Type2");

        static int Channel(int group, int channel)
        {
            // Channels run 8 to a group, so group 1 channel 2 is entry 10, at cP_ChannelInfo + 10
            // * the size of one _structchannel.
            return Off(typeof(_Codeplug), "cP_ChannelInfo") + (group * 8 + channel) * Marshal.SizeOf(typeof(_structchannel));
        }

        static void Put(byte[] image, int offset, params byte[] values) { Buffer.BlockCopy(values, 0, image, offset, values.Length); }

        /// <summary>A codeplug image as read from a pager, with a few known values.</summary>
        static byte[] Image()
        {
            byte[] image = new byte[0x8000];
            Put(image, Info + Off(typeof(_structPagerInformation), "cP_Freq_Range"), 0x31);
            Put(image, Info + Off(typeof(_structPagerInformation), "cP_IF_VCO_Ref_Freq"), 0x85, 0x01);
            Put(image, Genral + Off(typeof(_structGenral), "bProfileStatus"), 0x0F);
            // Entries are 4 bytes each, so entry 2 starts 8 bytes in; 78 56 34 12 read
            // little-endian gives the 0x12345678 asserted for PLLFreq[2].
            Put(image, Pll + 2 * 4, 0x78, 0x56, 0x34, 0x12);  // little-endian NR of entry 2
            // group 1 channel 2 in use with its name; group 1 channel 3 has a name but is not in use
            Put(image, Channel(1, 2) + Off(typeof(_structchannel), "name"), Encoding.ASCII.GetBytes("CH-A".PadRight(20)));
            Put(image, Channel(1, 2) + Off(typeof(_structchannel), "option"), 0x01);
            Put(image, Channel(1, 3) + Off(typeof(_structchannel), "name"), Encoding.ASCII.GetBytes("CH-B".PadRight(20)));
            for (int i = 0; i < 16; i++)
            {
                image[Genral + Off(typeof(_structGenral), "bzArrayPettem") + i] = (byte)(i + 1);  // alert pattern 0
            }
            // signaling table 1 is 5-tone, its ID 0 in use (A0, swapped "0A"), ID 1 not (7 bytes an ID)
            Put(image, Tone + Off(typeof(_struct_Signaling_Type1), "cp_Tone_Type"), 0x20);
            Put(image, Tone + Off(typeof(_struct_Signaling_Type1), "cp_Tone_ID_Table") + 3, 0xA0);
            // MSK table 1: ID 0 in use, ID 1 not (its 2nd byte FF; 5 bytes an ID)
            Put(image, Msk + Off(typeof(_struct_Signaling_Type2), "cp_MSK_Type"), 0x01);
            Put(image, Msk + Off(typeof(_struct_Signaling_Type2), "cp_MSK_ID_Setting"), 0x00, 0x12, 0, 0, 0, 0x00, 0xFF);
            return image;
        }

        [Fact]
        public void CodeplugImageFillsGlobalValue()
        {
            // Every offset used by Image() must land inside its 0x8000 bytes.
            Assert.True(Marshal.SizeOf(typeof(_Codeplug)) <= 0x8000);
            GlobalStruct gs = new GlobalStruct();
            Assert.True(gs.InitialCodeplugData(Image()));

            Assert.Equal(0x31, GlobalValue.Cpp.cP_PagerInformation.cP_Freq_Range[0]);
            Assert.Equal(0x31, Global.math_NRFrequency.Freq_Range);
            Assert.Equal(new byte[] { 0x85, 0x01 }, Global.math_NRFrequency.IF_VCO_Reg_Ferq);
            Assert.Equal(0x0F, GlobalValue.EnableProfile);
            Assert.Equal(0x12345678L, GlobalValue.PLLFreq[2]);
            Assert.Equal(0L, GlobalValue.PLLFreq[3]);

            // a channel's alias counts only when bit 0 of its option is set
            Assert.Equal("CH-A", GlobalValue.ChanelAlias[1 * 8 + 2]);
            Assert.Equal(1, GlobalValue.ChanelCheck[1 * 8 + 2]);
            Assert.Equal("", GlobalValue.ChanelAlias[1 * 8 + 3]);
            Assert.Equal(0, GlobalValue.ChanelCheck[1 * 8 + 3]);
            Assert.Equal(24, GlobalValue.MDCCanStatus.Length);
            Assert.Equal(97, GlobalValue.SourcePrompt.Length);
            Assert.Equal(new[] { 1, 0 }, GlobalValue.FiveToneID[0].Take(2));
            Assert.Equal(new[] { 1, 0 }, GlobalValue.MSKToneID[0].Take(2));

            // the codeplug's alert patterns follow the 4 standard ones
            Assert.True(gs.SetAlertPattem());
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }, GlobalValue.AlertPattem[4]);
            // Entry 0 still holds the first standard pattern, since the codeplug's pattern 0 went
            // to entry 4.
            Assert.Equal(GlobalValue.StandAlertPattem[0], GlobalValue.AlertPattem[0]);
        }

        [Fact]
        public void TempCodeplugGoesToTmpCppOnly()
        {
            GlobalStruct gs = new GlobalStruct();
            // Cpp is loaded from an all-zero image first, so a Freq_Range of 0 afterwards shows
            // that the temp load did not touch it.
            Assert.True(gs.InitialCodeplugData(new byte[0x8000]));
            Assert.True(gs.GetTempCodeplugData(Image()));
            Assert.Equal(0x31, GlobalValue.TmpCpp.cP_PagerInformation.cP_Freq_Range[0]);
            Assert.Equal(0, GlobalValue.Cpp.cP_PagerInformation.cP_Freq_Range[0]);

            // an image shorter than the structure (even with the 1000 bytes added) is refused
            int tooShort = Marshal.SizeOf(typeof(_Codeplug)) - 1000 - 1;
            Assert.False(gs.GetTempCodeplugData(new byte[tooShort]));
            Assert.False(gs.InitialCodeplugData(new byte[tooShort]));
        }
    }
}
