/*
 * Converts between radio frequencies and the packed register bytes that encode them, for both
 * channel frequencies and signalling tones, and reads help text from an XML file. A single shared
 * _math_NRFrequency instance carries the register state. Callers set IF_VCO_Reg_Ferq, Channel_Freq
 * and Freq_Range; _getFrequency then decodes Channel_Freq, _getNR encodes a frequency into a new
 * six-byte value under the same IF_VCO settings, and _checkFreq tests a frequency against the band
 * named by Freq_Range while storing its limits in GlobalValue. Tone codes pair ToneFreq with
 * ToneFreqNR by index, with a formula as fallback. The _PPSusermanual instance must be given a
 * file name before it is read.
 */
#region Using Directives
using System;
using System.Xml;

#endregion

namespace TestMenuPromptUpdate
{
    #region 獲得NR的值及把frequency轉為NR
    public partial class Global
    {
        /// <summary>
        /// Holds mutable state. Because it is shared through math_NRFrequency, settings left by one
        /// caller are seen by the next.
        /// </summary>
        public class _math_NRFrequency
        {
            /// <summary>
            /// Band code that selects the limits in _checkFreq and the text in _getRange.
            /// </summary>
            public byte Freq_Range = 0;
            /// <summary>
            /// Byte 0 holds the step size in bits 5-7, the bandwidth in bits 3-4, doubling in bit
            /// 2, the IF sign in bit 1 and the encoding in bit 0. In byte 1, the low two bits
            /// choose the IF offset.
            /// </summary>
            public byte[] IF_VCO_Reg_Ferq = new byte[2];
            /// <summary>
            /// Bytes 3-5 hold the 24-bit value decoded by _getFrequency. _getNR returns the same
            /// six-byte layout, with its bandwidth field in bytes 0-2.
            /// </summary>
            public byte[] Channel_Freq = new byte[6];
            /// <summary>
            /// get tone NR by frequency
            /// </summary>
            /// <param name="frequency"></param>
            /// <returns></returns>
            public byte[] _getToneNR(float frequency)
            {
                byte[] buf = new byte[2];
                // SN is 118920·f/3579545 truncated, and RN is a 7-bit remainder term. For 1000 Hz,
                // SN = 33 and RN = (0.0083055 − 33/4000)·119318.17 ≈ 6.6, truncated to 6.
                int SN = (int)(0x1D088 * frequency / 3579545.0);
                int RN = (int)((0.008305524864193633 - (SN / (4.0 * frequency))) * 119318.1667);


                // Bit 7 of buf[0] holds SN's low bit, bits 0-6 hold RN, and buf[1] holds SN bits
                // 1-6. For 1000 Hz this gives {0x86, 0x10}; the top two bits of buf[1] stay zero.
                buf[0] = (byte)(((SN & 0x01) << 7) | (RN & 0x7F));
                buf[1] = (byte)((SN >> 1) & 0x3F);

                return buf;
            }
            /// <summary>
            /// get tone frequency (hz) from NR
            /// </summary>
            /// <param name="NR"></param>
            /// <returns></returns>
            public float _getToneFrequency(byte[] NR)
            {
                // Reverses the packing of _getToneNR: {0x86, 0x10} gives SN 33 and RN 6.
                int SN = ((NR[1] & 0x3F) << 1) | ((NR[0] >> 7) & 0x01);
                int RN = (NR[0] & 0x7F);
                // The table lookup compares all 16 bits, including the top two bits of NR[1] that
                // the SN field ignores. Every ToneFreqNR value is at least 0xC000, so it matches
                // only when both of those bits are set.
                int NR16 = ((NR[1] << 8) + NR[0]);
                int cnt = 0;
                // The first matching index wins, so a code listed twice resolves to its earlier
                // entry; cnt-1 is that index in ToneFreq.
                foreach (long val in Global.ToneFreqNR)
                {
                    cnt++;
                    if (NR16 == val)
                    {
                        return Global.ToneFreq[cnt-1];
                    }
                }
                // Fallback formula: 0.05 is added, then the result is rounded to 0.1 Hz. For SN 33
                // and RN 6 it gives 118124985 / 118200 ≈ 999.37, then 999.42, rounded to 999.4. A
                // round trip from 1000 Hz therefore does not return exactly 1000.
                return (float)Math.Round(1.0 * SN * 3579545 / (240 * (495.5 - RN / 2.0)) + 0.05, 1);
            }
            /// <summary>
            /// NR to Frequency
            /// </summary>
            /// <returns></returns>
            public float _getFrequency()
            {
                float frequency = 0;
                // Bytes 3-5 form the 24-bit band value, high byte first.
                UInt32 tempBand = (UInt32)(Channel_Freq[3] * 65536 + Channel_Freq[4] * 256 + Channel_Freq[5]);
                UInt32 tempChannel = (UInt32)(Channel_Freq[0] * 65536 + Channel_Freq[1] * 256 + Channel_Freq[2]);

                float desVal;
                // Bits 5-7 of byte 0 pick the step size. Codes 5-7 give 0, which leaves the result
                // depending on the IF offset alone.
                switch (IF_VCO_Reg_Ferq[0] >> 5)
                {
                    case 0x00:
                        desVal = 2.5f;
                        break;
                    case 0x01:
                        desVal = 3.125f;
                        break;
                    case 0x02:
                        desVal = 5f;
                        break;
                    case 0x03:
                        desVal = 6.25f;
                        break;
                    case 0x04:
                        desVal = 12.5f;
                        break;
                    default:
                        desVal = 0f;
                        break;
                }

                float if_vcoVal;
                // The low two bits of byte 1 pick the IF offset; code 3 gives 0.
                switch (IF_VCO_Reg_Ferq[1] & 0x03)
                {
                    case 0x00:
                        if_vcoVal = 21400;
                        break;
                    case 0x01:
                        if_vcoVal = 19050f;
                        break;
                    case 0x02:
                        if_vcoVal = 45000;
                        break;
                    default:
                        if_vcoVal = 0f;
                        break;
                }

                // Bit 2 doubles the step. When bit 1 is clear the offset is negated, so the
                // subtraction below adds the IF back.
                int multiVal = ((IF_VCO_Reg_Ferq[0] & 0x04) == 0) ? 1 : 2;
                if_vcoVal = ((IF_VCO_Reg_Ferq[0] & 0x02) == 0) ? -if_vcoVal : if_vcoVal;

                // Bit 0 clear means the band value counts 1/128 steps. Example with IF_VCO {0x00,
                // 0x03} (step 2.5, no offset, factor 1): band 7680000 / 128 = 60000, × 2.5 =
                // 150000, / 1000 = 150.
                if ((IF_VCO_Reg_Ferq[0] & 0x01) == 0)//6.5khz
                {
                    frequency = (float)((((tempBand) / 128f) * desVal * multiVal - if_vcoVal) * 1f / 1000);
                }
                else
                {
                    // Bit 0 set means the band is packed as band/64 above the low byte and
                    // (band%64)·2 in the low byte, the layout _getNR writes. Band 1000 is stored
                    // as 3920, and 3920/256·64 + 80/2 gives 1000 back.
                    int bandBS = (int)(tempBand / 256) * 64;
                    int bandA0 = (int)(tempBand % 256) / 2;

                    frequency = (float)(((bandBS + bandA0) * desVal * multiVal - if_vcoVal) * 1f / 1000);
                }
                return frequency;
            }

            /// <summary>
            /// get fre NR by frequency
            /// </summary>
            /// <param name="frequency"></param>
            /// <returns></returns>
            public byte[] _getNR(float frequency)
            {
                byte[] NR = new byte[6];

                // Scaled by 1000 to match the ×1000 applied to the step and bandwidth below; the
                // /1000 in _getFrequency undoes it.
                frequency = frequency * 1000f;

                float desVal;
                switch (IF_VCO_Reg_Ferq[0] >> 5)
                {
                    case 0x00:
                        desVal = 2.5f;
                        break;
                    case 0x01:
                        desVal = 3.125f;
                        break;
                    case 0x02:
                        desVal = 5f;
                        break;
                    case 0x03:
                        desVal = 6.25f;
                        break;
                    case 0x04:
                        desVal = 12.5f;
                        break;
                    default:
                        desVal = 0f;
                        break;
                }

                desVal = desVal * 1000f;

                float bwVal;
                // Bits 3-4 of byte 0 pick the bandwidth, which only feeds the upper packed field.
                switch ((IF_VCO_Reg_Ferq[0] & 0x18) >> 3)
                {
                    case 0x00:
                        bwVal = 18600f;
                        break;
                    case 0x01:
                        bwVal = 20950f;
                        break;
                    case 0x02:
                        bwVal = 14850f;
                        break;
                    default:
                        bwVal = 0f;
                        break;
                }

                bwVal = bwVal * 1000f;

                float if_vcoVal;
                switch (IF_VCO_Reg_Ferq[1] & 0x03)
                {
                    case 0x00:
                        if_vcoVal = 21400;
                        break;
                    case 0x01:
                        if_vcoVal = 19050;
                        break;
                    case 0x02:
                        if_vcoVal = 45000;
                        break;
                    default:
                        if_vcoVal = 0f;
                        break;
                }

                int multiVal = ((IF_VCO_Reg_Ferq[0] & 0x04) == 0) ? 1 : 2;
                if_vcoVal = ((IF_VCO_Reg_Ferq[0] & 0x02) == 0) ? -if_vcoVal : if_vcoVal;

                long NR_Val;
                // For the low 24 bits this is the inverse of _getFrequency's bit-0-clear branch.
                // The float value is truncated, so a frequency that is not a whole step rounds
                // down.
                if ((IF_VCO_Reg_Ferq[0] & 0x01) == 0)//6.5khz
                {
                    float totalVal = ((frequency + if_vcoVal) / multiVal / desVal * 1000 * 128);
                    NR_Val = (long)(totalVal);

                    // Adds round(bw / (4·step))·256 + 0x11 above bit 24. Example: 150 with IF_VCO
                    // {0x00, 0x03} gives a low value of 60·1000·128 = 7680000 (0x753000) and an
                    // upper field of 1860·256 + 0x11 = 0x74411. NR is then {0x07, 0x44, 0x11,
                    // 0x75, 0x30, 0x00}.
                    NR_Val += (((long)Math.Round((bwVal / (desVal * 4f)), 0) * 256 + 0x11) * 0x1000000);
                }
                else
                {
                    float totalVal = ((frequency + if_vcoVal) / multiVal / desVal * 1000);

                    long band = (long)totalVal;

                    // Packs the band the way _getFrequency's bit-0-set branch unpacks it: 1000 →
                    // 15·256 + 40·2 = 3920.
                    NR_Val = (band / 64 * 256) + (band % 64 * 2);
                    // The upper field here is round(bw/step)·2 + 0x018001, shifted up by 24 bits
                    // so that it lands in NR[0..2].
                    NR_Val += (((long)Math.Round((bwVal / desVal), 0) * 2 + 0x018001) * 0x1000000);

                }
                // Writes the 48-bit value high byte first. NR[5] is the least significant byte,
                // and NR[3..5] line up with the Channel_Freq bytes that _getFrequency reads.
                for (int indx = 0; indx < 6; indx++)
                {
                    NR[5 - indx] = ((byte)((NR_Val >> (indx * 8))));
                }
                return NR;
            }

            /// <summary>
            /// check freq in a range from NR
            /// </summary>
            /// <param name="frequency"></param>
            /// <returns></returns>
            public bool _checkFreq(float frequency)
            {
                bool result = true;

                int low, high;
                // Inclusive limits per band code. Code 0x14 accepts any frequency without touching
                // the stored limits, and unknown codes reject everything. Example: code 0x22 with
                // 150 gives 148..164, so the result is true.
                switch (Freq_Range)
                {
                    case 0x11://17
                        low = 33;
                        high = 39;
                        break;
                    case 0x12://18
                        low = 38;
                        high = 44;
                        break;
                    case 0x13://19
                        low = 43;
                        high = 49;
                        break;
                    case 0x14://20
                        return true;
                    case 0x15://21
                        low = 66;
                        high = 74;
                        break;
                    case 0x17://23
                        low = 74;
                        high = 81;
                        break;
                    case 0x18://24
                        low = 81;
                        high = 88;
                        break;
                    //low VHF band
                    case 33://0x21
                        low = 137;
                        high = 153;
                        break;
                    case 34://0x22
                        low = 148;
                        high = 164;
                        break;
                    case 35://0x23
                        low = 158;
                        high = 174;
                        break;
                    ////UHF band
                    case 49://0x31
                        low = 406;
                        high = 426;
                        break;
                    case 50://0x32
                        low = 421;
                        high = 441;
                        break;
                    case 51://0x33
                        low = 436;
                        high = 456;
                        break;
                    case 52://0x34
                        low = 450;
                        high = 470;
                        break;
                    case 53://0x35
                        low = 465;
                        high = 485;
                        break;
                    case 54://0x36
                        low = 480;
                        high = 500;
                        break;
                    case 55://0x37
                        low = 495;
                        high = 512;
                        break;
                    default:
                        return false;
                }

                // For every listed code except 0x14, the limits are copied into
                // GlobalValue.intMinFreq and intMaxFreq before the comparison, whether or not the
                // frequency passes.
                if ((result) && (Freq_Range != 0x14))
                {
                    GlobalValue.intMinFreq = low;
                    GlobalValue.intMaxFreq = high;
                }

                result = (frequency <= high && frequency >= low);

                return result;
            }
            /// <summary>
            /// 从NR值获取频率范围
            /// </summary>
            /// <returns></returns>
            public string _getRange()
            {
                // Must mirror the limits in _checkFreq; code 0x14 and unknown codes give a single
                // space.
                switch (Freq_Range)
                {
                    case 0x11://17
                        return "33 ~ 39";
                    case 0x12://18
                        return "38 ~ 44";
                    case 0x13://19
                        return "43 ~ 49";
                    case 0x14://20
                        return " ";
                    case 0x15://21
                        return "66 ~ 74";
                    case 0x17://23
                        return "74 ~ 81";
                    case 0x18://24
                        return "81 ~ 88";
                    //low VHF band
                    case 33://0x21
                        return "137 ~ 153";
                    case 34://0x22
                        return "148 ~ 164";
                    case 35://0x23
                        return "158 ~ 174";
                    //UHF band
                    case 49://0x31
                        return "406 ~ 426";
                    case 50://0x32
                        return "421 ~ 441";
                    case 51://0x33
                        return "436 ~ 456";
                    case 52://0x34
                        return "450 ~ 470";
                    case 53://0x35
                        return "465 ~ 485";
                    case 54://0x36
                        return "480 ~ 500";
                    case 55://0x37
                        return "495 ~ 512";
                    default:
                        return " ";
                }

            }
        };
        //NR相应表
        public static float[] ToneFreq = { 330.5f, 349f, 368.5f, 389f, 410.8f, 433.7f, 457.9f, 483.5f, 510.5f, 539f, 569.1f, 600.9f, 634.5f, 669.9f, 707.3f, 746.8f, 788.5f, 832.5f, 879f, 928.1f,
                                         288.5f, 296.5f, 304.7f, 313f, 953.7f, 979.9f, 1006.9f, 1034.7f, 1063.2f, 1092.4f,
                                         321.7f, 339.6f, 358.6f, 378.6f, 399.8f, 422.1f, 445.7f, 470.5f, 496.8f, 524.6f, 553.9f, 584.8f, 617.4f, 651.9f, 688.3f, 726.8f, 767.4f, 810.2f, 855.5f, 903.2f,
                                         1122.5f, 1153.4f, 1185.2f, 1217.8f, 1251.4f, 1285.8f, 1321.2f, 1357.6f, 1395f, 1433.4f, 1472.9f, 1513.5f, 1555.2f, 1598f, 1642f, 1687.2f, 1733.7f, 1781.5f, 1830.5f, 1881f,
                                         1930.2f, 1989f, 2043.8f, 2094.5f, 2155.6f, 2212.2f, 2271.7f, 2334.6f, 2401f, 2468.2f,
                                         682.5f, 592.5f, 757.5f, 802.5f, 847.5f, 892.5f, 937.5f, 547.5f, 727.5f, 637.5f, 652.5f, 607.5f, 787.5f, 832.5f, 877.5f, 922.5f, 967.5f, 517.5f, 562.5f, 697.5f, 667.5f, 712.5f, 772.5f, 817.5f, 862.5f, 907.5f, 952.5f, 532.5f, 577.5f, 622.5f, 742.5f,
                                         282.2f, 294.7f, 307.8f, 321.4f, 335.6f, 350.5f, 366f, 382.3f, 399.2f, 416.9f, 435.3f, 454.6f, 474.8f, 495.8f, 517.8f, 540.7f, 564.7f, 589.7f, 615.8f, 643f, 672f, 701f, 732f, 765f, 799f, 834f, 871f, 910f, 950f, 992f, 1036f, 1082f, 1130f, 1180f, 1232f, 1287f, 1344f, 1403f, 1465f, 1530f, 1598f, 1669f, 1743f, 1820f, 1901f, 1985f, 2073f, 2164f, 2260f, 2361f, 2465f, 2575f, 2688f, 2807f, 2932f, 3062f, 3197f, 3339f, 3487f,
                                         1957f };
        /// <summary>
        /// Paired with ToneFreq by index: _getToneFrequency returns ToneFreq[i] for the first i
        /// whose value equals the 16-bit tone code. Both arrays must keep the same order and
        /// length.
        /// </summary>
        public static long[] ToneFreqNR = { 50520, 50611, 50708, 50759, 50863, 50972, 51086, 51204, 51256, 51378, 51504, 51632, 51844, 51979, 52117, 52256, 52487, 52632, 52871, 53019,
                                        50364, 50390, 50444, 50470, 53141, 53265, 53389, 53515, 53641, 53768,
                                        50496, 50585, 50636, 50734, 50837, 50946, 50998, 51112, 51230, 51352, 51478, 51606, 51737, 51870, 52006, 52230, 52371, 52514, 52751, 52992,
                                        53896, 54024, 54153, 54283, 54414, 54545, 54676, 54914, 55047, 55181, 55315, 55558, 55693, 55938, 56074, 56321, 56458, 56707, 56845, 57096,
                                        57346, 57601, 57741, 57992, 58248, 58503, 58758, 59015, 59274, 59532,
                                        51997, 51618, 52359, 52505, 52741, 52886, 53125, 51466, 52231, 51848, 51871, 51721, 52486, 52632, 52869, 53013, 53252, 51339, 51492, 52103, 51976, 52124, 52378, 52614, 52759, 52997, 53140, 51367, 51594, 51745, 52251,
                                        50344, 50384, 50454, 50495, 50573, 50615, 50701, 50743, 50836, 50877, 50976, 51079, 51121, 51228, 51340, 51381, 51496, 51614, 51734, 51857, 51982, 52108, 52237, 52368, 52500, 52633, 52768, 53000, 53138, 53277, 53516, 53658, 53902, 54149, 54295, 54546, 54798, 55053, 55310, 55568, 55938, 56200, 56464, 56840, 57218, 57486, 57869, 58252, 58753, 59142, 59531, 60038, 60547, 61059, 61572, 62087, 62722, 63240, 63879,
                                        57472 };

        /// <summary>
        /// A single instance shared by all callers, so its fields act as global settings.
        /// </summary>
        public static Global._math_NRFrequency math_NRFrequency = new Global._math_NRFrequency();

        public static Global._PPSusermanual PPSusermanual = new Global._PPSusermanual();

        public class _PPSusermanual
        {
            /// <summary>
            /// Set only by Ini_PPSusermanual; until then reads return "".
            /// </summary>
            private bool loadfileOK;

            private String LoadFilename;

            public void Ini_PPSusermanual(String loadfilename)
            {
                // Existence is checked only here. A file created later is not seen until this is
                // called again, and a file removed later makes XmlReader.Create throw in
                // Read_PPSusermanual.
                LoadFilename = loadfilename;

                loadfileOK = System.IO.File.Exists(LoadFilename);
            }

            /// <summary>
            /// Scans the whole document and returns the text attribute of the last element whose
            /// local name equals the argument. If that element lacks the attribute the result is
            /// null, and if no element matches it is "".
            /// </summary>
            public String Read_PPSusermanual(String ppsusermanual)
            {
                String readtext = "";

                XmlReaderSettings xmlreadersetting = new XmlReaderSettings();
                xmlreadersetting.IgnoreComments = true;
                xmlreadersetting.IgnoreWhitespace = true;
                xmlreadersetting.ValidationType = ValidationType.None;

                if (loadfileOK)
                {
                    // Create runs outside the try, so its exceptions reach the caller.
                    XmlReader reader = XmlReader.Create(LoadFilename, xmlreadersetting);

                    try
                    {
                        while (reader.Read())
                        {
                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element: // The node is an element.
                                    if (reader.LocalName.Equals(ppsusermanual))
                                    {
                                        readtext = reader["text"];
                                    }
                                    break;
                            }
                        }
                    }
                    catch
                    {
                        // Any parse error discards a value already found and returns "".
                        readtext = "";
                    }

                    reader.Close();
                }

                return readtext;
            }
        };
    } 
    #endregion
}
