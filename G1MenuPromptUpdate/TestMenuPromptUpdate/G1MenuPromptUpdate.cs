/*
 * Declares fixed-size, byte-packed struct layouts that the interop marshaler can map to and from
 * raw blocks of configuration memory. Every struct uses sequential layout with Pack = 1, and every
 * array field carries a ByValArray SizeConst, so each field takes a known number of bytes directly
 * after the previous one. Some layouts nest others inline: a group embeds eight channel records,
 * and the first signaling layout embeds a tone table built from two arrays of 2-byte tone records.
 * Offsets depend only on field order and sizes, so reordering, resizing or inserting a field
 * shifts every later field.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
namespace TestMenuPromptUpdate{
#region Type Definitions -------------------------------------------------------

	/// <summary>
	/// A 128-byte record: the twenty field sizes add up as
	/// 1+10+10+10+10+2+3+1+3+1+10+2+1+2+1+1+2+1+1+56 = 128. With Pack = 1 no padding is inserted,
	/// so each field's offset is the sum of the sizes before it; for example cP_Product_Model
	/// starts at byte 41.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct _structSecure
	{

		/// <summary>
		/// Byte array fields stay null in a freshly constructed struct; when the marshaler builds
		/// the struct from memory it allocates each array at its SizeConst length. Before
		/// converting back to memory, allocate each array with exactly that many elements so the
		/// bytes written match the layout.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] cP_Security;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    		public byte[] cP_Read_Password;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    		public byte[] cP_Write_Password;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    		public byte[] cP_Backup_SV_Password;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    		public byte[] cP_Backup_MSG_Password;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] cP_Product_Model;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    		public byte[] cP_Text_Message_Control_Pattern;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] cP_Text_Message_Revision;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    		public byte[] cP_OTAP_Control_Pattern;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] cP_OTAP_Revision;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    		public byte[] cP_OTA_Password;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] cP_Local_ID;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] cP_STUN_Env_Record;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] cP_CodePlug_Password_Error_Count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] cP_SV_Password_Error_Count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] cP_Text_Password_Error_Count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] cP_CodePlug_Error_Count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] cP_SV_Error_Count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] cP_Text_Error_Count;
		/// <summary>
		/// These 56 bytes bring the total to 128; changing the size of any earlier field without
		/// adjusting this one changes the size of the whole record.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 56)]
    		public byte[] cP_Reserved_Area_3;
	}
	/// <summary>
	/// Apart from CP_PLL_NR, the fields add up to 496 bytes; the full size is 496 plus twenty times
	/// the size of one _PLL_NR_Index.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct _structProductiveParameter
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] CP_Reference_OSC;
		/// <summary>
		/// Twenty _PLL_NR_Index elements are laid out inline, back to back, starting at byte 1
		/// right after CP_Reference_OSC, so every later offset in this struct moves with the size
		/// of that element type.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public _PLL_NR_Index[] CP_PLL_NR;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
    		public byte[] CP_PLL_NR_Reserved;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] CP_VCO_Control_Voltage;
		/// <summary>
		/// The sixteen 20-element arrays from here through CP_SQ_Level_12dB_Wide take 320 bytes
		/// together, one byte per element.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_BPF_Tracking_Voltage;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_Ant_Tracking_Voltage;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_SQ_Tuning_Narrow;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_SQ_Tuning_Wide;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_SQ_Level_2dB_Narrow;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_SQ_Level_4dB_Narrow;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_SQ_Level_6dB_Narrow;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_SQ_Level_8dB_Narrow;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_SQ_Level_10dB_Narrow;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_SQ_Level_12dB_Narrow;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_SQ_Level_2dB_Wide;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_SQ_Level_4dB_Wide;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_SQ_Level_6dB_Wide;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_SQ_Level_8dB_Wide;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_SQ_Level_10dB_Wide;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] CP_SQ_Level_12dB_Wide;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
    		public byte[] CP_SQ_On_Threshold;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
    		public byte[] CP_SQ_Off_Threshold;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
    		public byte[] CP_RSSI_Level;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] CP_RF_Stable_Time;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] CP_CSQ_Stable_Time;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] CP_CSQ_Detect_Interval;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] CP_CSQ_ON_Rule;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] CP_Audio_Gain_Disc_Narrow;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] CP_Audio_Gain_AudioOut_Narrow;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_Audio_Gain_Disc_FineTune_Narrow;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_Audio_Gain_Audio_FineTune_Narrow;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] CP_Audio_Gain_Disc_Wide;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    		public byte[] CP_Audio_Gain_AudioOut_Wide;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_Audio_Gain_Disc_FineTune_Wide;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_Audio_Gain_Audio_FineTune_Wide;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_RF_Power_Saving;
		/// <summary>
		/// The twenty-two CP_138 fields starting here are 2 bytes each, 44 bytes in total, and sit
		/// in memory in exactly this declared order.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_AuxADC_And_TX_MOD_Mode;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_DAC_Control_Data;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_AuxADC_Data_Checksum_2_hi;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Checksum_2_lo;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_System_Clk_1_PLL_Data;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_System_Clk_1_Ref;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Input_Gain_And_Signal_Routing;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Output_Gain_And_Signal_Routing;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_AuxDAC_Threshold_Data;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Checksum_1_hi;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Checksum_1_lo;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Power_Down_Control;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Mode_Control;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Audio_Control;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Tx_In_Band_Tones;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Device_ID;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Status;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Programming;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Scrambler_Frequency;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Tone_Status;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Audio_Tone;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_138_Interrupt_Mask;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_823_Control;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_823_Auxiliary_Control;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_823_General;
		/// <summary>
		/// Ten 2-byte battery fields follow, five standby then five OFF mode, 20 bytes in all.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_Standby_Battery_Level1;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_Standby_Battery_Level2;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_Standby_Battery_Level3;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_Standby_Battery_Level4;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_Standby_Battery_Level5;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_OFF_Mode_Battery_Level1;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_OFF_Mode_Battery_Level2;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_OFF_Mode_Battery_Level3;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_OFF_Mode_Battery_Level4;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_OFF_Mode_Battery_Level5;
		/// <summary>
		/// These closing 31 reserved bytes complete the 496 fixed bytes counted for this struct.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
    		public byte[] CP_Reserved_Area_2;
	}
	/// <summary>
	/// A 5-byte record: two 2-byte arrays at offsets 0 and 2, then a single byte at offset 4.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct _struct_Signaling_MSK_ID_Setting
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] cp_MSK_ID_Number;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] cp_Signaling_MSK_ID_Option;
    		/// <summary>
    		/// Plain byte fields need no MarshalAs attribute and always take exactly one byte, with
    		/// nothing to allocate before marshaling.
    		/// </summary>
    		public byte cp_MSK_Source_Prompt;
	}
	/// <summary>
	/// A 224-byte record: 1 byte of cp_Tone_Type, a 64-byte cp_ToneTable, then 14 + 112 + 2 + 31
	/// bytes of arrays.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct _struct_Signaling_Type1
	{
    		public byte cp_Tone_Type;
    		/// <summary>
    		/// The tone table is embedded inline rather than referenced, so its 64 bytes occupy
    		/// offsets 1 through 64 and cp_Tone_Parameters starts at offset 65.
    		/// </summary>
    		public _struct_ToneTable cp_ToneTable;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
    		public byte[] cp_Tone_Parameters;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 112)]
			public byte[] cp_Tone_ID_Table;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] CP_Signaling_Tone_RF_Power_Saving;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
    		public byte[] cp_Signaling_Tone_ID_Reserved;
	}
	/// <summary>
	/// A 96-byte record: 1 + 2 + 80 + 6 + 7 bytes, with cp_MSK_ID_Setting starting at offset 3.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct _struct_Signaling_Type2
	{
    		public byte cp_MSK_Type;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] cp_MSK_Decode_Option;
		/// <summary>
		/// Held as raw bytes; its 80-byte length equals sixteen times the 5-byte size of
		/// _struct_Signaling_MSK_ID_Setting.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
    		public byte[] cp_MSK_ID_Setting;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
    		public byte[] cp_Signaling_MSK_RF_Power_Saving;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
    		public byte[] cp_Signaling_MSK_ID_Reserved2;
	}
	/// <summary>
	/// A 512-byte block of eight consecutive 64-byte _structchannel records; channel n starts at
	/// byte n * 64, so channel 3 begins at byte 192.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct _structgroup
	{
		/// <summary>
		/// When read from memory the marshaler allocates an eight-element array, and each element's
		/// own byte arrays are filled from its 64-byte slice.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    		public _structchannel[] channel;
	}
	/// <summary>
	/// Six single bytes with no arrays, so this struct needs no allocation before marshaling and
	/// occupies exactly 6 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct _structSwitch
		{
    		public byte Switchbyte1;
    		public byte Switchbyte2;
    		public byte Switchbyte3;
    		public byte Switchbyte4;
    		public byte VoicePromptIndex1;
    		public byte VoicePromptIndex2;
	}
	/// <summary>
	/// A 64-byte channel record: 20 + 6 + 1 + 4 + 1 + 4 + 4 + 4 + 1 + 4 + 4 + 4 + 5 + 1 + 1 = 64.
	/// Because _structgroup packs eight of these back to back, any change to this total shifts
	/// every channel after the first.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct _structchannel
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    		public byte[] name;
		/// <summary>
		/// freq begins at offset 20, immediately after the 20-byte name, and option sits at offset
		/// 26.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
    		public byte[] freq;
    		public byte option;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    		public byte[] squelch;
    		/// <summary>
    		/// signal_1 is at offset 31, followed by three 4-byte arrays at offsets 32, 36 and 40;
    		/// the signal_2 block has the same shape starting at offset 44.
    		/// </summary>
    		public byte signal_1;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    		public byte[] signal_1_ID_Select;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    		public byte[] signal_1_ID_Duty_Enable;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    		public byte[] signal_1_ID_Priority_Alert;
    		public byte signal_2;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    		public byte[] signal_2_ID_Select;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    		public byte[] signal_2_ID_Duty_Enable;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    		public byte[] signal_2_ID_Priority_Alert;
		/// <summary>
		/// rF_Parameter covers offsets 57 through 61, leaving the last two single bytes at offsets
		/// 62 and 63.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
    		public byte[] rF_Parameter;
    		public byte control_Reserved;
    			public byte cP_Reserved_Area_6;
	}
	/// <summary>
	/// A 64-byte table: sixteen 2-byte _struct_Tone1 entries at offsets 0 to 31, then sixteen
	/// 2-byte _struct_Tone2 entries at offsets 32 to 63.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct _struct_ToneTable
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    		public _struct_Tone1[] cp_struct_ToneTable1;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    		public _struct_Tone2[] cp_struct_ToneTable2;
	}
	/// <summary>
	/// Each wrapper holds one 2-byte array; as an element of a ByValArray of structs it contributes
	/// exactly 2 bytes, with no header or padding between entries.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct _struct_Tone1
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] cp_struct_Tone1;
	}
	/// <summary>
	/// Same 2-byte shape as _struct_Tone1 but a distinct type, so the two halves of
	/// _struct_ToneTable cannot be swapped for each other at compile time.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct _struct_Tone2
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    		public byte[] cp_struct_Tone2;
	}
#endregion
}
