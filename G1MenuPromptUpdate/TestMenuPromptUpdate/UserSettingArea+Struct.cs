/*
 * Declares fixed-size, byte-packed value types that mirror blocks of a binary settings image, so
 * that each one can be marshaled to or from raw bytes with no padding between fields. ByValArray
 * fields are stored inline with exactly SizeConst elements, and nested struct arrays repeat their
 * element layout back to back, so a container's size is its count times its element size. Field
 * order is byte order: moving, resizing or inserting a field shifts every later offset and breaks
 * any reader that expects the old positions.
 */
using System.Runtime.InteropServices;

namespace TestMenuPromptUpdate
{
    #region Pager
    /// <summary>
    /// Six bytes of function arrays come first, then the pattern array. After the Bluetooth array,
    /// the GSM field and the four GPRS fields add 10+16*4 = 74 bytes, and the trailing fields add
    /// 1+2+1+1+4+15 = 24 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _structGenral
    {
        /// <summary>
        /// A ByValArray field must hold an array of exactly SizeConst elements when the struct is
        /// marshaled to memory, and a shorter array makes marshaling fail. default(_structGenral)
        /// leaves every array field null, so each one must be allocated at its declared length
        /// first.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] bzFunctions_1 ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] bzFunctions_2  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] bzFunctions_3  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public _AlarmPattem[] bzArrayPettem ;
        /// <summary>
        /// A one-element array takes exactly one byte in the layout, just as a plain byte would.
        /// Code must read and write it through index [0].
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] bReminder_Alert_Interval ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] bReminder_Alert_TimeOut  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public _Bluetooth_Setting[] bzBluetooth_setting  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] bzGsmSetting;
        /// <summary>
        /// The four GPRS fields are fixed 16-byte slots. Text stored in them must fit in 16 bytes,
        /// and any bytes it does not fill keep whatever the array already holds.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] bzGprsISPName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] bzGprsAPN;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] bzGprsUserName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] bzGprsPassword;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] bMenuTimeOut  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] bzDefaultSetting  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] bOtherOption ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] bProfileStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] bzVersionControl ;
        /// <summary>
        /// Trailing reserved bytes. Growing or shrinking them changes the struct's total size and
        /// the offset of anything placed after it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public byte[] bzReserverArea ;
    }
    /// <summary>
    /// Summing the field sizes gives 256 bytes:
    /// 1+1+26+2+1+4+4+4+26+1+2+1+26+26+67+10+20+4+4+4+20+2. Changing any SizeConst changes that
    /// total and every offset after the changed field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _structPagerInformation
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] cP_Product_ID ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] cP_Development_Mode  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public byte[] cP_Serial_No  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] cP_Lanuage ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] cP_Language_Default ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] cP_Original_CPS  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] cP_Original_Codeplug ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] cP_Original_Programming_Date ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public byte[] cP_RF_Serial_No  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] cP_Freq_Range  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] cP_IF_VCO_Ref_Freq ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] cP_Modeule_Information  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public byte[] cP_Logic_Board_ID  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public byte[] cP_GSM_Module_ID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 67)]
        public byte[] cP_Reserved_Area_1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] cP_Inventory_Control_No  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] cP_User_Name  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] cP_Latest_CPS ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] cP_Latest_Codeplug ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] cP_Latest_Programming_Date ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] cP_Group_Name;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] cP_Reserved_Area_4 ;
    }
    /// <summary>
    /// Each entry is 4 bytes: two MDCID bytes, then AliasIndex, then IDSetted.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _MdcSourceIDIndex
    {
	    /*--------------------------------
         *ALIAS PROPERTIES
         --------------------------------*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[]  MDCID ;
        public byte AliasIndex  ;
        public byte IDSetted;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _MdcSourceID
    {
        /// <summary>
        /// 50 entries of 4 bytes form a 200-byte block, and entry i starts at byte offset 4*i, so
        /// entry 3 begins at byte 12.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public _MdcSourceIDIndex[] cp_MdcSourceIDIndex ;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _SourcePromptIndex
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] cp_Source_Prompt  ;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _SourcePrompt
    {
        /// <summary>
        /// 105 entries of 20 bytes form 2100 bytes, and entry n starts at offset 20*n.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 105)]
        public _SourcePromptIndex[] cp_SourcePromptIndex  ;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _MDCCanStatusIndex
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] cp_MDC_Can_Status ;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _MDCCanStatus
    {
        /// <summary>
        /// The 24 status entries, 480 bytes in all, come first, and the 24 message entries follow
        /// them directly.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public _MDCCanStatusIndex[] cp_MDCCanStatusIndex ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public _MDCCanMessageIndex[] cp_MDCCanMessageIndex ;
    }

    /// <summary>
    /// Six single-byte fields, so the struct is exactly 6 bytes with Pack = 1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _structGSMReply
    {
        public byte cp_Phone_Number  ;
        public byte cp_Reply_Can_Message_Index1 ;
        public byte cp_Reply_Can_Message_Index2  ;
        public byte cp_Reply_Can_Message_Index3;
        public byte cp_Reply_Can_Message_Index4 ;
        public byte cp_ACK_Time_Out ;

    }
    #endregion

    #region Lavender
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _TempReserved
    {
        /// <summary>
        /// A single opaque 568-byte block with no inner structure.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 568)]
        public byte[] cp_Temp_Reserved ;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _structChannelInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public _structgroup[] group  ;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _PLL_NR_Index
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] CP_PLL_NR_Index  ;
    }

    /// <summary>
    /// Each list is 16 bytes: 4 option bytes, 8 one-byte channel indexes, the count byte, then 3
    /// reserved bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _structChannelScanList
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] cp_Option  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public _structChannelIndex[] cp_ChannelIndex  ;
        /// <summary>
        /// This is a single byte that the layout does not tie to the eight index slots, so nothing
        /// in the struct keeps the two consistent.
        /// </summary>
        public byte cp_Member_Setted_Count ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] CP_Channel_Scan_List_Resever ;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _ScanList
    {
        /// <summary>
        /// 16 lists of 16 bytes form 256 bytes, and list k starts at offset 16*k, so list 2 begins
        /// at byte 32.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public _structChannelScanList[] CP_Channel_Scan_List  ;
    }

    /// <summary>
    /// Each entry is 30 bytes: the 10-byte ScanModeIndex, three single bytes, one reserved byte,
    /// then four 4-byte frequency fields at offsets 14, 18, 22 and 26.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _MenuScanChannelInfoIndex
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] ScanModeIndex  ;
        public byte iScanMode  ;
        public byte iBusyChannelOption  ;
	    public byte iManualScanChannelEnable  ;
	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] iReserverArea  ;
	    /// <summary>
	    /// Each frequency is kept as four raw bytes, and the struct fixes no byte order, so
	    /// whatever reads and writes this block must agree on one.
	    /// </summary>
	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Frequency1  ;
	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Frequency2  ;
	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Frequency3  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Frequency4  ;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _MenuScanChannelInfo
    {
        /// <summary>
        /// 8 entries of 30 bytes form a 240-byte block.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public _MenuScanChannelInfoIndex[] MenuScanChannelInfoIndex  ;
    }

    #region profile
    /// <summary>
    /// A one-byte wrapper, so an array of these marshals exactly like a byte array of the same
    /// length.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _structChannelIndex
    {
        public byte cp_Channel_Index ;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _ProfileIndex
    {
        /// <summary>
        /// The eight switch entries come first. The eight single-byte settings after them start at
        /// an offset of 8 times the switch entry size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public _structSwitch[] CP_Switch ;

        public byte AlertMode  ;
        public byte MessageAlertPattern1  ;
        public byte MessageAlertPattern2  ;
        public byte MessageAlertPattern3  ;
        public byte BacklightIndex1  ;
        public byte BacklightIndex2  ;
        public byte ToneAlert  ;
        public byte Reserved  ;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _Profile
    {
        /// <summary>
        /// Eight profile entries stored back to back, each of the same size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public _ProfileIndex[] CP_ProfileIndex  ;
    }
    #endregion

    #region signaling

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _Signaling
    {
        /// <summary>
        /// All eight Type1 entries come before the four Type2 entries in memory.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public _struct_Signaling_Type1[] cp_Signaling_Type1 ;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public _struct_Signaling_Type2[] cp_Signaling_Type2 ;
    }
    /// <summary>
    /// Seven bytes per entry. Like the other buffer types here it is internal, so it is visible
    /// only inside this assembly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct _buff5Tone_byte
    {
        public byte byte1  ;
        public byte byte2  ;
        public byte byte3  ;
        public byte byte4  ;
        public byte byte5 ;
        public byte byte6  ;
        public byte byte7 ;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct _buff5Tone
    {
        /// <summary>
        /// 16 entries of 7 bytes form 112 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public _buff5Tone_byte[] cp_buff_5Tone  ;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct _buff2Tone_byte
    {
        public byte byte1  ;
        public byte byte2  ;
        public byte byte3  ;
        public byte byte4  ;
        public byte byte5 ;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct _buff2Tone
    {
        /// <summary>
        /// 16 entries of 5 bytes make 80 bytes. The 32 reserved bytes bring the block to 112 bytes,
        /// the same size as _buff5Tone.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public _buff2Tone_byte[] cp_buff_2Tone  ;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] cp_buff2Tone_Reserved ;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct _buffMSK_byte
    {
        public byte byte1  ;
        public byte byte2  ;
        public byte byte3  ;
        public byte byte4  ;
        public byte byte5 ;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct _buffMSK
    {
        /// <summary>
        /// 16 entries of 5 bytes form 80 bytes, with no reserved tail.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public _buffMSK_byte[] cp_buff_MSK  ;
    }

    /// <summary>
    /// The total is 8*112 + 8*112 + 4*80 = 2112 bytes, stored in the order 2-tone, 5-tone, MSK.
    /// buff5tone starts at offset 896 and buffMSK at offset 1792.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct _buffStruct
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public _buff2Tone[] buff2tone  ;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public _buff5Tone[] buff5tone  ;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public _buffMSK[] buffMSK  ;
    }
    #endregion
    #endregion
}
