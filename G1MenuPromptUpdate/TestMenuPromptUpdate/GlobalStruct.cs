/*
 * Turns a raw codeplug byte dump into the shared _Codeplug in GlobalValue.Cpp, then derives from
 * it the lookup arrays the rest of the program reads through GlobalValue: frequency settings, PLL
 * tuning tables, channel aliases, scan lists, signaling tables, GSM contacts and texts, and
 * prompts. InitialCodeplugData decodes first and then runs each Set step in turn, because every
 * step reads GlobalValue.Cpp. Most steps fill fresh local arrays and store them only after their
 * loops finish. A step that throws therefore returns false and leaves the earlier values in
 * GlobalValue. GetTempCodeplugData decodes into GlobalValue.TmpCpp and derives nothing.
 */
using TestMenuPromptUpdate;
using System;

namespace TestMenuPromptUpdate
{
    public class GlobalStruct
    {
        /// <summary>
        /// Returns true only when decoding and every Set step succeed, and returns false if
        /// decoding throws. A failing step does not stop the later ones, because result &amp;=
        /// Step() always calls Step() whatever result already holds.
        /// </summary>
        public bool InitialCodeplugData(byte[] cpData)
        {
            try
            {
                // c is printed after each step and then reset with the next step's name before
                // that step runs.
                StepTimer c = new StepTimer("SetFreq");
                byte[] cpNoBlock = new byte[1000];
                // The dump is joined with 1000 zero bytes before decoding. BytesToStruct returns
                // null for input shorter than the structure, so the padding lets a dump somewhat
                // shorter than the _Codeplug layout still decode.
                cpData = Global.AppendByteArrays(cpData, cpNoBlock);
                // The target type comes from the current value of Cpp. Cpp is replaced only when
                // both decoding and the cast succeed.
                GlobalValue.Cpp = (_Codeplug)HelpStruct.BytesToStruct(cpData, GlobalValue.Cpp.GetType());

                // All steps must run after Cpp is assigned. None of them reads another step's
                // output, so their order among themselves does not change the results.
                bool result = SetFreq();
                c.print();
                c.Reset("SetPLLFreq");

                result &= SetPLLFreq();
                c.print();
                c.Reset("SetChanelAlias");

                result &= SetChanelAlias();
                c.print();
                c.Reset("SetMenuScanChanel");

                result &= SetMenuScanChanel();
                c.print();
                c.Reset("SetScanList");

                result &= SetScanList();
                c.print();
                c.Reset("SetSignalingSetting");

                result &= SetSignalingSetting();
                c.print();
                c.Reset("SetGSMACK");

                result &= SetGSMACK();
                c.print();
                c.Reset("SetGSMContactBook");

                result &= SetGSMContactBook();
                c.print();
                c.Reset("SetMDCCanStatus");

                result &= SetMDCCanStatus();
                c.print();
                c.Reset("SetGSMCanStatus");


                result &= SetGSMCanStatus();
                c.print();
                c.Reset("SetGSMCanMsg");


                result &= SetGSMCanMsg();
                c.print();
                c.Reset("SetSourcePrompt");

                result &= SetSourcePrompt();
                c.print();
                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Decodes the same way as InitialCodeplugData but into TmpCpp, so Cpp and every derived
        /// array stay untouched.
        /// </summary>
        public bool GetTempCodeplugData(byte[] cpData)
        {
            try
            {
                byte[] cpNoBlock = new byte[1000];
                cpData = Global.AppendByteArrays(cpData, cpNoBlock);
                GlobalValue.TmpCpp = (_Codeplug)HelpStruct.BytesToStruct(cpData, GlobalValue.TmpCpp.GetType());
                return true;
            }
            catch
            {
                return false;
            }
        }

        public byte[] GetCodeplugData()
        {
            return null;
        }

        /// <summary>
        /// Copies the first frequency range entry and the IF/VCO reference value into
        /// Global.math_NRFrequency, and the first profile status byte into EnableProfile. These
        /// assignments are not staged, so a throw partway leaves the earlier ones in place.
        /// </summary>
        public bool SetFreq()
        {
            try
            {
                Global.math_NRFrequency.Freq_Range = GlobalValue.Cpp.cP_PagerInformation.cP_Freq_Range[0];
                Global.math_NRFrequency.IF_VCO_Reg_Ferq = GlobalValue.Cpp.cP_PagerInformation.cP_IF_VCO_Ref_Freq;
                GlobalValue.EnableProfile = GlobalValue.Cpp.cP_Genral.bProfileStatus[0];
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds five parallel 20-entry tables from the production parameters: a PLL value plus
        /// BPF, antenna, narrow squelch and wide squelch values, each copied by the same index.
        /// </summary>
        public bool SetPLLFreq()
        {
            long[] pllFreq = new long[20];
            int[] bpf = new int[20];
            int[] ant = new int[20];
            int[] sqnarrow = new int[20];
            int[] sqwide = new int[20];

            try
            {
                for (int i = 0; i < 20; i++)
                {
                    // The four index bytes are joined little-endian with byte 0 lowest. For
                    // example, bytes {0x40, 0x42, 0x0F, 0x00} give 0x40 + 0x42*0x100 +
                    // 0x0F*0x10000 = 0x0F4240 = 1000000.
                    pllFreq[i] = GlobalValue.Cpp.cP_ProductiveParameter.CP_PLL_NR[i].CP_PLL_NR_Index[3] * 0x1000000
                               + GlobalValue.Cpp.cP_ProductiveParameter.CP_PLL_NR[i].CP_PLL_NR_Index[2] * 0x10000
                               + GlobalValue.Cpp.cP_ProductiveParameter.CP_PLL_NR[i].CP_PLL_NR_Index[1] * 0x100
                               + GlobalValue.Cpp.cP_ProductiveParameter.CP_PLL_NR[i].CP_PLL_NR_Index[0];
                    bpf[i] = GlobalValue.Cpp.cP_ProductiveParameter.CP_BPF_Tracking_Voltage[i];
                    ant[i] = GlobalValue.Cpp.cP_ProductiveParameter.CP_Ant_Tracking_Voltage[i];
                    sqnarrow[i] = GlobalValue.Cpp.cP_ProductiveParameter.CP_SQ_Tuning_Narrow[i];
                    sqwide[i] = GlobalValue.Cpp.cP_ProductiveParameter.CP_SQ_Tuning_Wide[i];
                }

                GlobalValue.PLLFreq = pllFreq;
                GlobalValue.BPF = bpf;
                GlobalValue.ANT = ant;
                GlobalValue.SQNarrow = sqnarrow;
                GlobalValue.SQWide = sqwide;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Flattens 8 groups of 8 channels into 64 slots at g * 8 + c, so group 2 channel 5 lands
        /// in slot 21. ChanelCheck holds bit 0 of each channel's option as 0 or 1. ChanelAlias
        /// holds the name only where that bit is set and an empty string elsewhere.
        /// </summary>
        public bool SetChanelAlias()
        {
            string[] chAlias = new string[64];
            int[] chCheck = new int[64];

            try
            {
                for (int g = 0; g < 8; g++)
                {
                    for (int c = 0; c < 8; c++)
                    {
                        if ((GlobalValue.Cpp.cP_ChannelInfo.group[g].channel[c].option & 0x1) != 0)
                        {
                            // Only the first 20 name bytes are read, and Trim strips whitespace at
                            // both ends of that text.
                            chAlias[g * 8 + c] = Global.ByteToString(GlobalValue.Cpp.cP_ChannelInfo.group[g].channel[c].name, 0, 20).Trim();
                        }
                        else
                        {
                            chAlias[g * 8 + c] = "";
                        }
                        chCheck[g * 8 + c] = GlobalValue.Cpp.cP_ChannelInfo.group[g].channel[c].option & 0x1;
                    }
                }

                GlobalValue.ChanelAlias = chAlias;
                GlobalValue.ChanelCheck = chCheck;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// For each of the 8 menu scan slots, bit 0x40 of iManualScanChannelEnable marks the slot
        /// in use. Bit 0x20 of iScanMode then decides whether the label goes into MenuScanBand or
        /// MenuScanChanel, and the other array gets a single space. Labels count from 1, so slot 0
        /// reads "Menu Scan Channel 1". Unused slots hold " " in all three arrays.
        /// </summary>
        public bool SetMenuScanChanel()
        {
            string[] scAlias = new string[8];
            string[] scChanel = new string[8];
            string[] scBand = new string[8];

            try
            {
                for (int m = 0; m < 8; m++)
                {
                    if ((GlobalValue.Cpp.cP_MenuScanChannelInfo.MenuScanChannelInfoIndex[m].iManualScanChannelEnable & 0x40) != 0)
                    {
                        scAlias[m] = "Menu Scan Channel " + (m + 1).ToString();
                        if ((GlobalValue.Cpp.cP_MenuScanChannelInfo.MenuScanChannelInfoIndex[m].iScanMode & 0x20) != 0)
                        {
                            scBand[m] = "Menu Scan Channel " + (m + 1).ToString();
                            scChanel[m] = " ";
                        }
                        else
                        {
                            scChanel[m] = "Menu Scan Channel " + (m + 1).ToString();
                            scBand[m] = " ";
                        }
                    }
                    else
                    {
                        scAlias[m] = " ";
                        scChanel[m] = " ";
                        scBand[m] = " ";
                    }
                }

                GlobalValue.MenuScanChanelInfo = scAlias;
                GlobalValue.MenuScanChanel = scChanel;
                GlobalValue.MenuScanBand = scBand;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A list is in use when bit 7 of its first channel index is set. The low 7 bits of its
        /// second index then choose the column: above 63 fills ScanListMenu, 63 or less fills
        /// ScanListChanel, and ScanListIndex gets the label either way. For example, 0x80 then 0xC5
        /// gives 0xC5 &amp; 0x7F = 69, which is a menu list. Labels count from 0 ("ScanList 0") and
        /// unused entries hold " ".
        /// </summary>
        public bool SetScanList()
        {
            string[] slChanel = new string[16];
            string[] slMenu = new string[16];
            string[] slIndex = new string[16];

            try
            {
                for (int sl = 0; sl < 16; sl++)
                {
                    slIndex[sl] = " ";
                    slMenu[sl] = " ";
                    slChanel[sl] = " ";

                    if (((GlobalValue.Cpp.cP_ScanList.CP_Channel_Scan_List[sl].cp_ChannelIndex[0].cp_Channel_Index >> 7) & 0x1) != 0
                        && ((GlobalValue.Cpp.cP_ScanList.CP_Channel_Scan_List[sl].cp_ChannelIndex[1].cp_Channel_Index & 0x7F) > 63))
                    {
                        slMenu[sl] = "ScanList " + sl;
                        slIndex[sl] = "ScanList " + sl;
                    }

                    if (((GlobalValue.Cpp.cP_ScanList.CP_Channel_Scan_List[sl].cp_ChannelIndex[0].cp_Channel_Index >> 7) & 0x1) != 0
                        && (((GlobalValue.Cpp.cP_ScanList.CP_Channel_Scan_List[sl].cp_ChannelIndex[1].cp_Channel_Index & 0x7F) <= 63)))
                    {
                        slChanel[sl] = "ScanList " + sl;
                        slIndex[sl] = "ScanList " + sl;
                    }
                }

                GlobalValue.ScanListIndex = slIndex;
                GlobalValue.ScanListChanel = slChanel;
                GlobalValue.ScanListMenu = slMenu;

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool SetSignalingSetting()
        {
            string[] twoToneItem = new string[8];
            string[] fiveToneItem = new string[8];
            string[] mskToneItem = new string[4];

            // st starts from a decode of 2560 zero bytes, which gives it its nested buffer arrays
            // before any of them is indexed.
            _buffStruct st = new _buffStruct();

            try
            {
                st = (_buffStruct)HelpStruct.BytesToStruct(new byte[2560], st.GetType());

                // One 16-entry row of 0/1 flags per table: 8 two-tone, 8 five-tone and 4 MSK. Rows
                // of tables of another kind stay all zeros.
                int[][] idTwoTone = new int[8][] { new int[16], new int[16], new int[16], new int[16], new int[16], new int[16], new int[16], new int[16] };
                int[][] idFiveTone = new int[8][] { new int[16], new int[16], new int[16], new int[16], new int[16], new int[16], new int[16], new int[16] };
                int[][] idMskTone = new int[4][] { new int[16], new int[16], new int[16], new int[16] };

                for (int m = 0; m < 8; m++)
                {
                    // Bits 4-5 of cp_Tone_Type choose the table kind, 1 for two-tone and 2 for
                    // five-tone. So 0x10 gives two-tone, 0x20 gives five-tone, and 0x30 or 0x00
                    // gives neither, which leaves both labels empty.
                    if (((GlobalValue.Cpp.cP_Signaling.cp_Signaling_Type1[m].cp_Tone_Type >> 4) & 3) == 1)
                    {
                        twoToneItem[m] = "2 Tone Table " + (m + 1);

                        // The table's raw ID bytes are read as two-tone entries. An entry counts
                        // as set when neither byte1 nor byte2 has all six of its low bits set
                        // (value 63).
                        st.buff2tone[m] = (_buff2Tone)HelpStruct.BytesToStruct(GlobalValue.Cpp.cP_Signaling.cp_Signaling_Type1[m].cp_Tone_ID_Table, st.buff2tone[m].GetType());

                        for (int s = 0; s < st.buff2tone[m].cp_buff_2Tone.Length; s++)
                        {
                            if ((st.buff2tone[m].cp_buff_2Tone[s].byte2 & 63) != 63)
                            {
                                if (m < 12)
                                {
                                    if ((st.buff2tone[m].cp_buff_2Tone[s].byte1 & 63) != 63) { idTwoTone[m][s] = 1; } else { idTwoTone[m][s] = 0; }
                                }
                                else
                                { idTwoTone[m][s] = 1; }
                            }
                            else { idTwoTone[m][s] = 0; }
                        }
                    }
                    else { twoToneItem[m] = ""; }

                    if (((GlobalValue.Cpp.cP_Signaling.cp_Signaling_Type1[m].cp_Tone_Type >> 4) & 3) == 2)
                    {
                        fiveToneItem[m] = "5 Tone Table " + (m + 1);
                        // A five-tone entry counts as set when its byte-swapped byte4, written as
                        // hex and parsed back, is greater than zero.
                        st.buff5tone[m] = (_buff5Tone)HelpStruct.BytesToStruct(GlobalValue.Cpp.cP_Signaling.cp_Signaling_Type1[m].cp_Tone_ID_Table, st.buff5tone[m].GetType());
                        for (int s = 0; s < st.buff5tone[m].cp_buff_5Tone.Length; s++)
                        {
                            if (Int32.Parse(Global.SwapByte(st.buff5tone[m].cp_buff_5Tone[s].byte4).ToString("X2"), System.Globalization.NumberStyles.HexNumber) > 0)
                            {
                                idFiveTone[m][s] = 1;
                            }
                            else { idFiveTone[m][s] = 0; }
                            
                        }
                    }
                    else { fiveToneItem[m] = ""; }
                }

                for (int m = 0; m < 4; m++)
                {
                    // MSK tables are enabled when the low 2 bits of cp_MSK_Type equal 1. An entry
                    // counts as set unless its byte2 prints in hex as "FF".
                    if ((GlobalValue.Cpp.cP_Signaling.cp_Signaling_Type2[m].cp_MSK_Type & 3) == 1)
                    {
                        mskToneItem[m] = "MSK Tone Table " + (m + 1);
                        st.buffMSK[m] = (_buffMSK)HelpStruct.BytesToStruct(GlobalValue.Cpp.cP_Signaling.cp_Signaling_Type2[m].cp_MSK_ID_Setting, st.buffMSK[m].GetType());
                        for (int s = 0; s < st.buffMSK[m].cp_buff_MSK.Length; s++)
                        {
                            if (st.buffMSK[m].cp_buff_MSK[s].byte2.ToString("X2") != "FF")
                            {
                                idMskTone[m][s] = 1;
                            }
                            else { idMskTone[m][s] = 0; }
                        }
                    }
                    else { mskToneItem[m] = ""; }
                }

                if (twoToneItem.Length > 0)
                {
                    GlobalValue.TwoToneItem = twoToneItem;
                }

                if (fiveToneItem.Length > 0)
                {
                    GlobalValue.FiveToneItem = fiveToneItem;
                }

                if (mskToneItem.Length > 0)
                {
                    GlobalValue.MSKItem = mskToneItem;
                }

                GlobalValue.TwoToneID = idTwoTone;
                GlobalValue.FiveToneID = idFiveTone;
                GlobalValue.MSKToneID = idMskTone;


                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Shifts each of the 7 reply phone-number fields right by 4, keeping only the upper bits,
        /// so 0x35 is stored as 3.
        /// </summary>
        public bool SetGSMACK()
        {
            int[] gsmAck = new int[7];

            try
            {
                for (int ga = 0; ga < gsmAck.Length; ga++)
                {
                    gsmAck[ga] = GlobalValue.Cpp.cP_GSMACKSetting.cp_GSM_Reply[ga].cp_Phone_Number >> 4;
                }

                GlobalValue.GSMACK = gsmAck;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Entry gc is shown only when bit gc of cp_GSM_GPRS_TYPE[0] is clear, so a value of 0x05
        /// leaves entries 0 and 2 empty. A shown entry uses its alias if that isn't blank, else its
        /// phone number, else an empty string. The chosen text is stored untrimmed; trimming is
        /// used only for the blank test.
        /// </summary>
        public bool SetGSMContactBook()
        {
            string[] gsmContact = new string[8];
            try
            {
                for (int gc = 0; gc < gsmContact.Length; gc++)
                {
                    if (((GlobalValue.Cpp.cP_GSMContactBook.cp_GSM_GPRS_TYPE[0] >> gc) & 0x1) == 0)
                    {
                        if (Global.ByteToString(GlobalValue.Cpp.cP_GSMContactBook.cp_GSMContactBookIndex[gc].cp_GSM_Alias, 0, 16).Trim() != "")
                        {
                            gsmContact[gc] = Global.ByteToString(GlobalValue.Cpp.cP_GSMContactBook.cp_GSMContactBookIndex[gc].cp_GSM_Alias, 0, 16);
                        }
                        else
                        {
                            if (Global.ByteToString(GlobalValue.Cpp.cP_GSMContactBook.cp_GSMContactBookIndex[gc].cp_GSM_Phone, 0, 16).Trim() != "")
                            {
                                gsmContact[gc] = Global.ByteToString(GlobalValue.Cpp.cP_GSMContactBook.cp_GSMContactBookIndex[gc].cp_GSM_Phone, 0, 16);
                            }
                            else
                            {
                                gsmContact[gc] = "";
                            }
                        }
                    }
                    else
                    {
                        gsmContact[gc] = "";
                    }
                }
                GlobalValue.ContactBook = gsmContact;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads 24 status texts and 24 message texts, 20 bytes each, untrimmed and in index order.
        /// </summary>
        public bool SetMDCCanStatus()
        {
            string[]        mdcCanStatus = new string[24];
            string[]        mdcCanMsg = new string[24];

            try
            {
                for (int mc = 0; mc < mdcCanStatus.Length; mc++)
                {
                    mdcCanStatus[mc] = Global.ByteToString(GlobalValue.Cpp.cP_MDCCanStatus.cp_MDCCanStatusIndex[mc].cp_MDC_Can_Status, 0, 20);
                }

                for (int mc = 0; mc < mdcCanMsg.Length; mc++)
                {
                    mdcCanMsg[mc] = Global.ByteToString(GlobalValue.Cpp.cP_MDCCanStatus.cp_MDCCanMessageIndex[mc].cp_MDC_Can_Message, 0, 20);
                }

                GlobalValue.MDCCanStatus = mdcCanStatus;
                GlobalValue.MDCCanMsg = mdcCanMsg;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads 24 GSM status texts, 20 bytes each, untrimmed.
        /// </summary>
        public bool SetGSMCanStatus()
        {
            string[]        gsmCanStatus = new string[24];

            try
            {
                for (int gc = 0; gc < gsmCanStatus.Length; gc++)
                {
                    gsmCanStatus[gc] = Global.ByteToString(GlobalValue.Cpp.cP_GSMCanStatus.cp_GSMCanStatusIndex[gc].cp_GSM_Can_Status, 0, 20);
                }
                GlobalValue.GSMCanStatus = gsmCanStatus;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads 40 message texts from the same cP_GSMCanStatus block, 20 bytes each.
        /// </summary>
        public bool SetGSMCanMsg()
        {
            string[]        gsmCanMsg = new string[40];

            try
            {
                for (int gc = 0; gc < gsmCanMsg.Length; gc++)
                {
                    gsmCanMsg[gc] = Global.ByteToString(GlobalValue.Cpp.cP_GSMCanStatus.cp_GSMCanMessageIndex[gc].cp_GSM_Can_Message, 0, 20);
                }
                GlobalValue.GSMCanMsg = gsmCanMsg;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The first 8 prompt entries become Profile and the next 97 become SourcePrompt, so
        /// SourcePrompt[0] is entry 8 and SourcePrompt[96] is entry 104. The table needs at least
        /// 105 entries; otherwise the read throws and the method returns false.
        /// </summary>
        public bool SetSourcePrompt()
        {
            string[] sourcePrompt = new string[97];
            string[] profile = new string[8];

            try
            {
                for (int pf = 0; pf < 8; pf++)
                {
                    profile[pf] = Global.ByteToString(GlobalValue.Cpp.cP_SourcePrompt.cp_SourcePromptIndex[pf].cp_Source_Prompt, 0, 20);
                }

                for (int sp = 0; sp < 97; sp++)
                {
                    sourcePrompt[sp] = Global.ByteToString(GlobalValue.Cpp.cP_SourcePrompt.cp_SourcePromptIndex[sp + 8].cp_Source_Prompt, 0, 20);
                }
                GlobalValue.Profile = profile;
                GlobalValue.SourcePrompt = sourcePrompt;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the 8 stored patterns into AlertPattem rows 4 to 11, leaving rows 0-3 and row 12
        /// as they were.
        /// </summary>
        public bool SetAlertPattem()
        {
            try
            {
                for (int ap = 0; ap < 8; ap++)
                {
                    GlobalValue.AlertPattem[ap + 4] = GlobalValue.Cpp.cP_Genral.bzArrayPettem[ap].bzAlertPattem;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
