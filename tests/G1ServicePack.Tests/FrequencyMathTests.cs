using System;
using TestMenuPromptUpdate;
using Xunit;

namespace G1ServicePack.Tests
{
    public class FrequencyMathTests
    {
        [Theory]
        // IF_VCO byte 0: step (bits 7-5), bandwidth (bits 4-3), x2 (bit 2), IF above (bit 1), mode (bit 0); byte 1: IF (bits 1-0)
        // the last 3 NR bytes hold N = (f -/+ IF) / step: mode 0 as N * 128, mode 1 as N / 64 * 256 + N % 64 * 2
        [InlineData(0x80, 0x00, 450.0f, "01-74-11-42-F8-00")]  // 12.5 kHz, IF 21.4 MHz below, mode 0: N = 34288
        [InlineData(0x61, 0x02, 450.0f, "01-97-41-03-F4-40")]  // 6.25 kHz, IF 45 MHz below, mode 1: N = 64800
        [InlineData(0x87, 0x01, 155.0f, "01-8B-A1-00-6C-64")]  // 12.5 kHz x2, IF 19.05 MHz above, mode 1: N = 6962
        public void FrequencyToNrAndBack(byte vco0, byte vco1, float mhz, string nr)
        {
            // The same shared object serves every case, so each case sets all the inputs it relies
            // on.
            Global._math_NRFrequency math = Global.math_NRFrequency;
            math.IF_VCO_Reg_Ferq = new byte[] { vco0, vco1 };
            math.Channel_Freq = math._getNR(mhz);
            // Worked number for the first case: 34288 * 128 = 4388864 = 0x42F800, the last three
            // bytes.
            Assert.Equal(nr, BitConverter.ToString(math.Channel_Freq));
            // The reverse computation must agree to 3 decimal places of a MHz.
            Assert.Equal(mhz, math._getFrequency(), 3);
        }

        [Fact]
        public void ToneNrAndBack()
        {
            Global._math_NRFrequency math = Global.math_NRFrequency;
            // an NR from the table gives the table's frequency
            Assert.Equal(330.5f, math._getToneFrequency(new byte[] { 0x58, 0xC5 }));  // 50520 = 0xC558
            Assert.Equal(742.5f, math._getToneFrequency(new byte[] { 0x1B, 0xCC }));  // 52251 = 0xCC1B: SN 24, RN 27
            // otherwise it is computed from SN/RN: the round trip is within the NR resolution
            foreach (float hz in new[] { 67f, 330.5f, 1000f, 3000f })
            {
                // The bounds are asymmetric: the result may be up to 2 Hz below the asked tone but
                // only 0.1 Hz above it.
                Assert.InRange(math._getToneFrequency(math._getToneNR(hz)), hz - 2f, hz + 0.1f);
            }
        }

        [Fact]
        public void FrequencyRangeComesFromFreqRange()
        {
            Global._math_NRFrequency math = Global.math_NRFrequency;
            math.Freq_Range = 0x31;  // UHF
            Assert.Equal("406 ~ 426", math._getRange());
            Assert.True(math._checkFreq(406f));
            Assert.True(math._checkFreq(426f));
            Assert.False(math._checkFreq(426.5f));
            Assert.False(math._checkFreq(150f));
            // The limits also land in GlobalValue, where other code reads them.
            Assert.Equal(406, GlobalValue.intMinFreq);
            Assert.Equal(426, GlobalValue.intMaxFreq);

            // This range accepts any frequency and leaves the stored limits as they were.
            math.Freq_Range = 0x14;  // any frequency
            Assert.True(math._checkFreq(1f));
            Assert.Equal(" ", math._getRange());
            Assert.Equal(406, GlobalValue.intMinFreq);  // limits kept

            math.Freq_Range = 0x16;  // not a range
            Assert.False(math._checkFreq(70f));
            Assert.Equal(" ", math._getRange());
        }
    }
}
