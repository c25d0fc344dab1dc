/*This file define some structure which is important for each stuction in codeplug
 * 
 * 
 */
using System;
using System.Runtime.InteropServices;

namespace TestMenuPromptUpdate
{
    #region 定义从身份证固件每次烧录总数据的解释：
    /// <summary>
    /// Pack = 1 lays the members out back to back in declaration order, with no padding. The
    /// marshalled size is therefore the sum of the member sizes, and each member's offset is the
    /// total size of those above it. Reordering or inserting a member shifts every later one.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _Codeplug
    {
        // Pager设置信息
        public _structProductiveParameter cP_ProductiveParameter; //测试阶段、产品信息 175
        /// <summary>
        /// Starts right after the last byte of the member above, since no padding is inserted.
        /// </summary>
        public _structPagerInformation cP_PagerInformation; //pager相关产品信息
        /// <summary>
        /// Its offset depends on the sizes of both members above, so any change to those types
        /// moves it.
        /// </summary>
        public _structSecure cP_Secure; //安全设置
        // Genral通用设置，系统使用
        public _structGenral cP_Genral;
        // Channel信息
        public _structChannelInfo cP_ChannelInfo;
        // MenuScanChannel信息
        public _MenuScanChannelInfo cP_MenuScanChannelInfo;
        // Scan信息
        public _ScanList cP_ScanList;
        // Profile信息
        public _Profile cP_Profile;
        // Signlaing信息
        public _Signaling cP_Signaling;
        // FiveToneScourceID信息
        public _FiveToneScourceID cP_FiveToneScourceID;
        // MdcScourceID信息
        public _MdcSourceID cP_MdcSourceID;
        // GSM ACK 设置
        public _GSMACKSetting cP_GSMACKSetting;
        // GSM电话薄信息
        public _GSMContactBook cP_GSMContactBook;
        // MDC CAN MESSAGE
        public _MDCCanStatus cP_MDCCanStatus;
        // MDC CAN STATUS
        public _GSMCanStatus cP_GSMCanStatus;
        // 音频信息
        public _SourcePrompt cP_SourcePrompt;
        /// <summary>
        /// cP_TempReserved 暂停机保留系统使用
        /// </summary>
        public _TempReserved cp_TempReserved;
    }
    #endregion

    /// <summary>
    /// Each entry is two UInt32 values, or 8 bytes. The sixteen entries at the end of the header
    /// below take 16 × 8 = 128 bytes.
    /// </summary>
    public struct IMAGE_DATA_DIRECTORY
    {
        public UInt32 VirtualAddress;
        /// <summary>
        /// Together with VirtualAddress this makes each directory entry 8 bytes with no gap.
        /// </summary>
        public UInt32 Size;
    };
    /// <summary>
    /// Follows the field order of the Windows PE 32-bit optional header. There is no StructLayout
    /// attribute, so default sequential layout with natural alignment applies. Magic (2 bytes) plus
    /// the two linker bytes end at offset 4, so SizeOfCode starts there without padding.
    /// </summary>
    public struct IMAGE_OPTIONAL_HEADER32
    {
        //
        // Standard fields.
        //

        public UInt16 Magic;
        public Byte MajorLinkerVersion;
        public Byte MinorLinkerVersion;
        public UInt32 SizeOfCode;
        public UInt32 SizeOfInitializedData;
        public UInt32 SizeOfUninitializedData;
        public UInt32 AddressOfEntryPoint;
        public UInt32 BaseOfCode;
        public UInt32 BaseOfData;
        //
        // NT additional fields.
        //
        
        public UInt32 ImageBase;
        /// <summary>
        /// The UInt16 fields below come in pairs, so each UInt32 after them still starts on a
        /// 4-byte boundary and no padding is added.
        /// </summary>
        public UInt32 SectionAlignment;
        public UInt32 FileAlignment;
        public UInt16 MajorOperatingSystemVersion;
        public UInt16 MinorOperatingSystemVersion;
        public UInt16 MajorImageVersion;
        public UInt16 MinorImageVersion;
        public UInt16 MajorSubsystemVersion;
        public UInt16 MinorSubsystemVersion;
        public UInt32 Win32VersionValue;
        public UInt32 SizeOfImage;
        public UInt32 SizeOfHeaders;
        public UInt32 CheckSum;
        public UInt16 Subsystem;
        public UInt16 DllCharacteristics;
        public UInt32 SizeOfStackReserve;
        public UInt32 SizeOfStackCommit;
        public UInt32 SizeOfHeapReserve;
        public UInt32 SizeOfHeapCommit;
        public UInt32 LoaderFlags;
        public UInt32 NumberOfRvaAndSizes;
        /// <summary>
        /// The marshaller expects exactly 16 entries here. An array of another length is rejected
        /// when the struct is converted to unmanaged memory.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public IMAGE_DATA_DIRECTORY[] DataDirectory;
    };

    /// <summary>
    /// Alarm pattem structure
    /// </summary> 
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _AlarmPattem
    {
        /// <summary>
        /// Sixteen bytes per pattern.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public Byte[] bzAlertPattem;        
    }

    /// <summary>
    /// 具体信息见cpsdll
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _FiveToneScourceID
    {
        /// <summary>
        /// A flat 192-byte block, not broken into fields here.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 192)]
        public byte[] cp_FiveToneScourceID;
    }
    /// <summary>
    /// 具体信息见cpsdll
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _GSMCanMessageIndex
    {
        /// <summary>
        /// 20 bytes, the same length as a status entry, so both arrays in _GSMCanStatus step in
        /// 20-byte units.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] cp_GSM_Can_Message;
    }
    /// <summary>
    /// 具体信息见cpsdll
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _GSMCanStatus
    {
        /// <summary>
        /// 24 status entries of 20 bytes take 480 bytes. The 40 message entries of 20 bytes that
        /// follow take 800 bytes, giving 1280 bytes in all.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public _GSMCanStatusIndex[] cp_GSMCanStatusIndex;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public _GSMCanMessageIndex[] cp_GSMCanMessageIndex;
    }
    /// <summary>
    /// 具体信息见cpsdll
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _GSMCanStatusIndex
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] cp_GSM_Can_Status;
    }
    /// <summary>
    /// 具体信息见cpsdll
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _GSMContactBook
    {
        /// <summary>
        /// With Pack = 1 this single byte is followed directly by 8 contacts of 35 bytes, so the
        /// struct is 1 + 280 = 281 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] cp_GSM_GPRS_TYPE;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public _GSMContactBookIndex[] cp_GSMContactBookIndex;
    }
    /// <summary>
    /// 具体信息见cpsdll
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _GSMContactBookIndex
    {
        /// <summary>
        /// 16 alias bytes then 19 phone bytes, 35 bytes per contact.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] cp_GSM_Alias;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 19)]
        public byte[] cp_GSM_Phone;
    }
    /// <summary>
    /// 具体信息见cpsdll
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _MDCCanMessageIndex
    {
        /// <summary>
        /// 20 bytes per message.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] cp_MDC_Can_Message;
    }
    /// <summary>
    /// 具体信息见cpsdll
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]    
    public struct _GSMACKSetting
    {
        /// <summary>
        /// Seven reply entries, each sized by _structGSMReply, followed by six one-byte arrays, so
        /// the struct is seven replies plus 6 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public _structGSMReply[] cp_GSM_Reply;
        /// <summary>
        /// Declared as a one-element array rather than a plain byte, so it is filled and read as a
        /// one-byte array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] cp_Emergency_Phone_Number;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] cp_Emergency_Call_Can_Message_Index;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] cp_Lone_Worker_Remind_interval;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] cp_Lone_Worker_Emergency_Call_Delay_Time;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] cp_Reserved1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] cp_Reserved2;
    }
    /// <summary>
    /// 具体信息见cpsdll
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct _Bluetooth_Setting
    {
        /// <summary>
        /// The four fields total 1 + 32 + 6 + 8 = 47 bytes, laid out in this order.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] bzBTIndex;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] bzBTName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] bzBTAddress;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] bzPinCode;
    }
}
