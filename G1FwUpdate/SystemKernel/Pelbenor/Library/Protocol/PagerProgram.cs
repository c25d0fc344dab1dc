/*
 * Runs a framed request-and-acknowledge protocol over a SerialPort to read and write device
 * memory, send firmware blocks and query version and checksum strings. HeaderCode builds every
 * 12-byte header from an opcode row of PP_OperateCodeData, a sequence, a body length and a status,
 * and most bodies end in a big-endian CRC. A read runs a handshake, then BeginPP_Read, then
 * 128-byte chunks in ReadDataTransmission, then CompleteRead. A write runs a handshake, then
 * BeginPP_Write, then WriteDataTransmission, then a completion frame. CheckData resends each frame
 * up to three times and a Verify method judges the reply; results live in shared instance and
 * static fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace SystemKernel.Pelbenor.Library.Protocol
{
    /// <summary>
    /// Class PagerProgram.
    /// </summary>
    public class PagerProgram
    {
        #region Log
        /// <summary>
        /// Enum log action.
        /// </summary>
        public enum LogAction
        {
            /// <summary>
            /// These values choose the label LogWriteData writes; logAction holds one of them as an
            /// int, and any other value, including its initial 0, is logged as "Read".
            /// </summary>
            Read = 1,
            Write = 2,
        }
        /// <summary>
        /// is log data enable.
        /// </summary>
        const bool LogDataEnable = false;
        /// <summary>
        /// Log action.
        /// </summary>
        static int logAction = 0; //1:read 2:write
        /// <summary>
        ///  The log write data.
        /// </summary>
        static void LogWriteData(string data, int dataLength)
        {
            string commandIndex = "";
            if (LogAction.Write == (LogAction)logAction)
            {
                commandIndex = "Write";
            }
            else
            {
                commandIndex = "Read";
            }

            // One log line is hours:minutes:seconds.milliseconds, a three-digit zero-padded
            // length, the direction label and the data text, e.g. "09:05:03.007 016 Write ...".
            // Each time part reads DateTimePrecisely.Now separately, so the four parts come from
            // four separate clock reads.
            string currentDataInfo = G1FwUpdate.DateTimePrecisely.Now.Hour.ToString("D2") + ":" + G1FwUpdate.DateTimePrecisely.Now.Minute.ToString("D2") + ":" + G1FwUpdate.DateTimePrecisely.Now.Second.ToString("D2") + "." + G1FwUpdate.DateTimePrecisely.Now.Millisecond.ToString("D3") + " " + dataLength.ToString("D3") + " " + commandIndex + " " + data;
            // A relative path, so the file lands in the process's current working directory.
            string filePath = "Data.txt";

            StreamWriteString(currentDataInfo, filePath);
        }

        /// <summary>
        ///  StreamWrite String.
        /// </summary>
        /// <param name="CurrentDataInfo">Current Data Info.</param>
        /// <param name="filePath">The file path.</param>
        static void StreamWriteString(string CurrentDataInfo, string filePath)
        {
            // FileMode.Append creates the file if it is missing and positions at its end, so each
            // call adds exactly one line after earlier ones; the using blocks dispose the writer
            // and stream even if WriteLine throws.
            using (var fs = new FileStream(filePath, FileMode.Append))
            {
                using (var sw = new StreamWriter(fs, Encoding.Default))
                {
                    ////開始寫入
                    sw.WriteLine(CurrentDataInfo);
                    //清空緩衝區
                    sw.Close();
                }
                //關閉流
                fs.Close();
            }
        }

        #endregion

        #region Enum Group
        /// <summary>
        /// Enum PrePackError.
        /// </summary>
        public enum PP_ErrorIndex
        {
            /// <summary>
            /// Values 1 to 11 are what Verify(byte[]) reports when the low nibble of a mismatching
            /// status byte carries that number; PacketTypeDifferent through CRCDifferent and
            /// DataError come from where a reply first differs from the expected frame;
            /// ReceivedDataTimeOut, PPCommandNonHandle and DataLengthOver are set by the Verify
            /// polling loops.
            /// </summary>
            OutSide = -1,
            CheckSumError = 1,
            CRCError = 2,
            EEPROM_ReadWriteError = 3,
            UART_TimeOut = 4,
            DownloadError = 5,
            FlashReadWriteError = 6,
            PasswordError = 7,
            NoOpcodeError = 8,
            BusyError = 9,
            ReiterationError = 10,
            FTMError = 11,
            PacketTypeDifferent = 12,
            CPSVerFlagDifferent = 13,
            OpcodeDifferent = 14,
            SequenceIDDifferent = 15,
            BodyDataLengthDifferent = 16,
            AckSequenceIDDifferent = 17,
            ChecksumDifferent = 18,
            SessionIDDifferent = 19,
            CRCDifferent = 20,
            DataError = 21,
            ReceivedDataTimeOut = 22,
            PPCommandNonHandle = 23, //Pager will not reply response
            DataLengthOver = 24
        }

        /// <summary>
        /// Enum Pager Program action. 
        /// </summary>
        /// <remarks>
        /// It goes with PP_OperateCodeData below. 
        /// </remarks>
        public enum PP_OperateCode
        {
            /// <summary>
            /// Each value is used directly as a row index into PP_OperateCodeData, whose row
            /// supplies the three opcode bytes HeaderCode copies into a frame. The table has 33
            /// rows (indices 0 to 32), matching TotalCommand, so a new code needs a row at the same
            /// position. Examples: Continue (16) maps to 00 20 00, ReadEEPROMByAddress (18) to 01
            /// 00 11, FirmwareUpdate_Complete (25) to 03 00 F6 and Switch2Bootloader (30) to 01 04
            /// 03.
            /// </summary>
            OutSide = -1,
            None = 0,
	
            WriteCodePlugEEPROM = 1,
            ReadCodePlugEEPROM = 2,

            WriteMenuPromptFlash = 3,
            nothing1 = 4,
            ReadMenuPromptTableFlash = 5,
            ReadMenuPromptDataFlash = 6,

            WriteUserGuideFlash = 7,
            nothing2 = 8,
            ReadUserGuideTableFlash = 9,
            ReadUserGuideDataFlash = 10,

            WriteVoicePromptFlash = 11,
            nothing3 = 12,
            ReadVoicePromptTableFlash = 13,
            ReadVoicePromptDataFlash = 14,

            ReadFlashBaseSector = 15,

            //handshark
            Continue = 16,
            /// <summary>
            /// Continue and Complete serve as opcodes of data-chunk and completion frames built
            /// inside this class rather than as operations callers hand to BeginPP.
            /// </summary>
            Complete = 17,


            ReadEEPROMByAddress = 18,
            WriteEEPROMByAddress = 19,

            FirmwareUpdate_G1_All = 20,
            FirmwareUpdate_G1_MainProgram = 21,
            FirmwareUpdate_G1_Bootloader = 22,

            FirmwareUpdate_Dev_Bootloader = 23,
            FirmwareUpdate_Dev_G1Bootloader = 24,

            FirmwareUpdate_Complete = 25,

            ReadBootloaderVersion = 26,
            ReadBootloaderChecksum = 27,
            ReadG1AndBootloaderVersion = 28,
            ReadG1AndBootloaderChecksum = 29,

            Switch2Bootloader = 30,

            ReadGSMVersion = 31,
            ReadBlueToothVersion = 32,

            TotalCommand = 33 //Total Command

            
        }
        #endregion

        #region Enhance PP (Pager Program) Group

        /// <summary>
        /// Const PP Operate Code Data
        /// </summary>
        /// <remarks>
        /// It goes with PP_OperateCode above. 
        /// </remarks>
        private byte[][] PP_OperateCodeData = 
        {    
            new byte[3] {  0x00, 0x00, 0x00 }, // None
	
            new byte[3] {  0x01, 0x00, 0x01 },
            new byte[3] {  0x01, 0x00, 0x02 },

            new byte[3] {  0x01, 0x00, 0x03 },
            new byte[3] {  0x01, 0x00, 0x04 },
            new byte[3] {  0x01, 0x00, 0x05 },
            new byte[3] {  0x01, 0x00, 0x06 },

            new byte[3] {  0x01, 0x00, 0x07 },
            new byte[3] {  0x01, 0x00, 0x08 },
            new byte[3] {  0x01, 0x00, 0x09 },
            new byte[3] {  0x01, 0x00, 0x0A },
			
            new byte[3] {  0x01, 0x00, 0x0B },
            new byte[3] {  0x01, 0x00, 0x0C },
            new byte[3] {  0x01, 0x00, 0x0D },
            new byte[3] {  0x01, 0x00, 0x0E },
            
            new byte[3] {  0x01, 0x00, 0x0F  },
	

             //CPS master/slave handshark with Bitap
            new byte[3] {  0x00, 0x20, 0x00  },
            new byte[3] {  0x00, 0x20, 0x01  },

             //CPS master/slave handshark with Write Read EEPROM
             new byte[3] {  0x01, 0x00, 0x11  },
             new byte[3] {  0x01, 0x00, 0x10  },

             //FW update
             new byte[3] {  0x03, 0x00, 0xF1  },
             new byte[3] {  0x03, 0x00, 0xF2  },
             new byte[3] {  0x03, 0x00, 0xF3  },
             new byte[3] {  0x03, 0x00, 0xF4  },
             new byte[3] {  0x03, 0x00, 0xF5  },
             new byte[3] {  0x03, 0x00, 0xF6  },
             new byte[3] {  0x03, 0x00, 0xF7  },
             new byte[3] {  0x03, 0x00, 0xF8  },

             //Bootloader PP Command
             new byte[3] {  0x01, 0x04, 0x01  },
             new byte[3] {  0x01, 0x04, 0x02  },
             new byte[3] {  0x01, 0x04, 0x03  },
             new byte[3] {  0x01, 0x04, 0x04  },
             new byte[3] {  0x01, 0x04, 0x05  }
        };

        /// <summary>
        /// Const PP Error Status
        /// </summary>
        private byte[] PP_ErrorStatus =
        {
                Convert.ToByte(0x51), //PP_ERROR_ID_NULL               'Q'
                Convert.ToByte(0x52), //0xFE,	//PP_ERROR_ID_CHECKSUM		'R'
                Convert.ToByte(0x53), //0xFD,	//PP_ERROR_ID_CRC			'S'
                Convert.ToByte(0x54), //0xFC,	//PP_ERROR_ID_NVM			'T'
                Convert.ToByte(0x55), //0xFB,	//PP_ERROR_ID_TIMEOUT		'U'
                Convert.ToByte(0x56), //0xFA,	//PP_ERROR_HAL_DOWNLOAD		'V'	
        };

        /// <summary>
        /// The request maximum.
        /// </summary>
        private readonly int requestMaximum = 3;

        /// <summary>
        /// Class Pager program transfer exception.
        /// </summary>
        public GeneralProtocol.TransferException PP_Exception = GeneralProtocol.TransferException.OutSide;

        #region global variable
        /// <summary>
        /// Static, so it counts data chunks sent by WriteDataTransmission across all instances; it
        /// rises after every chunk exchange whether or not the ack matched, and only
        /// ResetWritePacketCount clears it.
        /// </summary>
        private static int writePacketCount = 0;

        /// <summary>
        /// Attempt counter shared by both CheckData overloads; each CheckData call and Initial set
        /// it back to 0.
        /// </summary>
        private int requestCount = 0;

        /// <summary>
        /// Gate for both Verify polling loops: while it is false, Verify returns false at once with
        /// PPCommandNonHandle. Initial sets it true; CompleteRead and CompleteWrite() set it false,
        /// so Initial has to run again before the next verified exchange.
        /// </summary>
        private bool flg_Process = false;

        /// <summary>
        /// Receive accumulator filled by the Verify methods; CheckData and CompleteRead clear it
        /// after each attempt so bytes from one reply don't count toward the next.
        /// </summary>
        private List<byte> totalReceiveBuffer = new List<byte>();

        /// <summary>
        /// Times a single Verify wait; each Verify call resets and starts it on entry and stops it
        /// on every exit path.
        /// </summary>
        private Stopwatch stw_request = new Stopwatch();

        /// <summary>
        /// Reply wait limit in milliseconds, compared with stw_request. Verify(int) forces it to
        /// 500 on entry, while Verify(byte[]) uses whatever value the caller last set: 1000 in most
        /// begin steps, 3000 in the addressed BeginPP_Write, and 500 after any length-checked
        /// exchange.
        /// </summary>
        private uint timerMaximum = 500;

	    /// <summary>
	    /// Static last error, an int from PP_ErrorIndex written by the Verify methods; success
	    /// paths don't clear it, so GetErrorcode reports the latest failure even after a later
	    /// success.
	    /// </summary>
	    private static int Errorcode = 0;

        /// <summary>
        /// Copy of the caller's buffer made by the RunPagerWrite overloads; BeginPP_Write reads
        /// only its Length to announce the transfer size, so it has to be set before BeginPP_Write
        /// is called directly.
        /// </summary>
        private byte[] WriteData = null;
        private byte[] readData;

        /// <summary>
        /// Holds the last reply a Verify accepted or rejected, or after ReadDataTransmission the
        /// reassembled payload; CheckData sets it to null after its final failed attempt. Every
        /// exchange can overwrite it, which is why RunPagerRead copies the payload aside around
        /// CompleteRead.
        /// </summary>
        public byte[] ReadData
        {
            get { return readData; }
            set { readData = value; }
        }

        /// <summary>
        /// Scratch body length shared by several frame builders; Initial sets it to 0 and each
        /// builder assigns it before use.
        /// </summary>
        private ushort bodyLength = 0;

        /// <summary>
        /// Total payload bytes of the current transfer: BeginPP_Read takes it from the device's
        /// 4-byte big-endian reply field and BeginPP_Write from WriteData.Length; the chunk loops
        /// size their chunks from it.
        /// </summary>
        private int TransmissionDataLength = 0;
        /// <summary>
        /// Largest payload per data chunk, in both directions.
        /// </summary>
        private readonly int TransmissionMaximum = 128;
        /// <summary>
        /// Bytes already moved in the current chunk loop; the read loops compare it with
        /// TransmissionDataLength to size the next chunk and to judge the whole transfer at the
        /// end.
        /// </summary>
        private int TransmissionCount = 0;
        /// <summary>
        /// Static 16-bit counter written into body bytes 12–13 of start, data and completion
        /// frames. BeginPP_Read and BeginPP_Write each increment it once (65535 wraps to 0), and
        /// the RunPagerWrite overloads decrement it on failure.
        /// </summary>
        public static ushort communicationCount = 0;
        /// <summary>
        /// Static header sequence number (bytes 4–5): each handshake and begin step sets it to 1
        /// and each chunk pass increments it, so the first data chunk after a begin step carries 2;
        /// completion and reset frames reuse the last chunk's value.
        /// </summary>
        public static ushort sequenceCount = 0;
		
		public void ResetWritePacketCount()
        {
            writePacketCount = 0;
        }
        public int GetWritePacketCount()
        {
            return writePacketCount;
        }
        public int GetErrorcode()
        {
            return Errorcode;
        }
        #endregion

        #region Private

	    /// <summary>
	    /// Body bytes start right after the header, which is why builders write index headerLength
	    /// and then indices 13 and 14 for the first three body bytes.
	    /// </summary>
	    private const int headerLength = 12;
        /// <summary>
        /// The SerialPort sp.
        /// </summary>
        private SerialPort sp = null;

        /// <summary>
        /// Serial Port Set.
        /// </summary>
        /// <param name="sp">The SerialPort.</param>
        public void SetSerialPort(ref SerialPort sp)
        {
            // Only the reference is stored; opening and closing the port stays with the caller,
            // and Initial throws if the port isn't open when an exchange starts.
            this.sp = sp;
        }

        /// <summary>
        /// Fills the packet header.
        /// </summary>
        /// <param name="data">The packet.</param>
        /// <param name="opIndex">The index of the operate code data.</param>
        /// <param name="sequence">The sequence.</param>
        /// <param name="bodyLength">The body length.</param>
        /// <param name="status">The status.</param>
        private void HeaderCode(ref byte[] data, int opIndex, ushort sequence, ushort bodyLength, byte status)
        {
            // Header layout: byte 0 is the marker 0x08, bytes 1–3 the opcode row, 4–5 the sequence
            // and 6–7 the body length (both big-endian), 8–9 zero, 10 the status and 11 a checksum
            // from Global.CheckSum over bytes 0–10. Example: sequence 0x0102 with body length 3
            // gives bytes 4–7 = 01 02 00 03. Statuses used here are 0x10 for requests, 0x20 or
            // 0x21 for expected acks, 0x40 for read-chunk requests and chunk acks, and 0x00 for
            // write chunks and the read completion reply.
            data[0] = 0x08;
            Array.Copy(PP_OperateCodeData[opIndex], 0, data, 1, 3);
            data[4] = Convert.ToByte((sequence >> 8) & 0xFF);
            data[5] = Convert.ToByte((sequence) & 0xFF);
            data[6] = Convert.ToByte((bodyLength >> 8) & 0xFF);
            data[7] = Convert.ToByte((bodyLength) & 0xFF);
            data[8] = 0x00;
            data[9] = 0x00;
            data[10] = status;
            // The checksum is computed last because it covers the status byte; a caller writing
            // header bytes after this call changes what is sent or expected without updating it.
            data[11] = Global.CheckSum(data, 0, 11);
        }

        #endregion
	 #region Constructer

        /// <summary>
        /// Initializes a new instance of the <see cref="PagerProgram" /> class.
        /// </summary>
        public PagerProgram()
        {

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PagerProgram" /> class with SerialPort.
        /// </summary>
        /// <param name="sp">SerialPort.</param>
        public PagerProgram(ref SerialPort sp)
        {
            this.sp = sp;
        }

        #endregion

        #region Function

        /// <summary>
        /// PagerProgram Initial.
        /// </summary>
        /// <exception cref="System.Exception">Serial Port Fail</exception>
        /// <remarks>Initial State.</remarks>
        public void Initial()
        {
            // Precondition for every exchange: the port must be assigned and open, otherwise
            // PP_Exception becomes DeviceFail and an Exception is thrown. On success it re-arms
            // flg_Process, zeroes requestCount and bodyLength and discards pending input and
            // output bytes so stale data can't be read as the next reply. It leaves sequenceCount,
            // communicationCount and timerMaximum unchanged.
            if ((sp != null) && sp.IsOpen)
            {
                flg_Process = true;
                requestCount = 0;
                bodyLength = 0;
                sp.DiscardInBuffer();
                sp.DiscardOutBuffer();
            }
            else
            {
                PP_Exception = GeneralProtocol.TransferException.DeviceFail;
                throw new Exception("Serial Port Fail");
            }
        }
        #endregion

        #region CPS-NonProgrammingMode Pager Program

        #region BeginPP
        /// <summary>
        /// Begin for Write and Read action once.
        /// </summary>
        /// <param name="opCode">The op code.</param>
        public bool BeginPP(PP_OperateCode opCode)
        {
            bool isSuccess = false;

            int crcValue = 0;
            // Every handshake starts a new exchange numbered 1; later steps increment from here.
            sequenceCount = 1;
            Initial();
            timerMaximum = 1000;

            byte[] writeData;
            byte[] confirmData;
            int oc = (int)opCode;
            int length = 0;
            int opIndex = 0; //Bitap index

            // 12 + 1 + 2 + 2 = 17 bytes: the header, three body bytes at 12–14 and the CRC at
            // 15–16; the body length written into the header is 3.
            length = (headerLength + 1 + 2 + 2);
            writeData = new byte[length];
            HeaderCode(ref writeData, opIndex, sequenceCount, 3, 0x10);
            //
            writeData[headerLength] = 0;
            writeData[13] = 0; //enter hand shake mode
            //
            writeData[14] = 0x12; //enter hand shake mode
            // The CRC covers only the three body bytes and is stored big-endian after them; the
            // header carries its own checksum from HeaderCode.
            crcValue = Global.ByteArrayCRC(writeData, headerLength, 3);
            writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
            //
            confirmData = new byte[length];
            HeaderCode(ref confirmData, opIndex, sequenceCount, 3, 0x20);
            confirmData[13] = 0x02; //data[10]
            confirmData[14] = 0x10; //data[11]
            crcValue = Global.ByteArrayCRC(confirmData, headerLength, 3);
            confirmData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            confirmData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
            //
            isSuccess = CheckData(confirmData, writeData, requestMaximum);

            // The opcode matters only after the handshake is accepted: write codes go to
            // BeginPP_Write, read codes to BeginPP_Read, and any other code, such as
            // ReadEEPROMByAddress, returns true with only the handshake done.
            if (isSuccess)
            {
                switch (opCode)
                { 
                    case PP_OperateCode.WriteCodePlugEEPROM:
                    case PP_OperateCode.WriteMenuPromptFlash:
                    case PP_OperateCode.WriteUserGuideFlash:
                    case PP_OperateCode.WriteVoicePromptFlash:
                    case PP_OperateCode.FirmwareUpdate_G1_All:
                    case PP_OperateCode.FirmwareUpdate_G1_MainProgram:
                    case PP_OperateCode.FirmwareUpdate_G1_Bootloader:
                        {
                            isSuccess = BeginPP_Write(opCode);
                            break;
                        }
                    case PP_OperateCode.ReadCodePlugEEPROM:
                    case PP_OperateCode.ReadMenuPromptTableFlash:
                    case PP_OperateCode.ReadMenuPromptDataFlash:
                    case PP_OperateCode.ReadUserGuideTableFlash:
                    case PP_OperateCode.ReadUserGuideDataFlash:
                    case PP_OperateCode.ReadVoicePromptTableFlash:
                    case PP_OperateCode.ReadVoicePromptDataFlash:
                    case PP_OperateCode.ReadFlashBaseSector:
                        {
                            isSuccess = BeginPP_Read(opCode);
                            break;
                        }

                    default:
                        break;
                }

            }
            else
            {
                //Unsuccessful
            }

            return isSuccess;
        }
        #endregion

        /// <summary>
        /// Two exchanges: the standard 17-byte handshake with body byte 0x03, which must draw the
        /// 00 02 10 ack, then a raw 5-byte frame 88 00 00 00 00 with no header, checksum or CRC,
        /// which must come back as 08 00 00 00 00. The raw frame is sent only after the handshake
        /// succeeded, and the return value is the result of the last step tried.
        /// </summary>
        public bool CPSSwitchBIT()
        { 
              bool isSuccess = false;

            int crcValue = 0;
            sequenceCount = 1;
            Initial();
            timerMaximum = 1000;

            //Normal Mode Command
            byte[] writeData;
            byte[] confirmData;

            //Switch Command
            byte[] writeData2;
            byte[] confirmData2;


            int length = 0;
            int opIndex = 0; //Bitap index

            length = (headerLength + 1 + 2 + 2);
            writeData = new byte[length];
            HeaderCode(ref writeData, opIndex, sequenceCount, 3, 0x10);
            //
            writeData[headerLength] = 0;
            writeData[13] = 0; //
            //
            writeData[14] = 0x03; //enter hand shake mode
            crcValue = Global.ByteArrayCRC(writeData, headerLength, 3);
            writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
            //
            confirmData = new byte[length];
            HeaderCode(ref confirmData, opIndex, sequenceCount, 3, 0x20);
            confirmData[13] = 0x02; //data[10]
            confirmData[14] = 0x10; //data[11]
            crcValue = Global.ByteArrayCRC(confirmData, headerLength, 3);
            confirmData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            confirmData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
            //
            isSuccess = CheckData(confirmData, writeData, requestMaximum);



            if (isSuccess)
            {


                writeData2 = new byte[]
            {
                0x88, 0x00, // control
                0x00, 0x00, 0x00,
            };

                confirmData2 = new byte[]
            {
                0x08, 0x00, // control
                0x00, 0x00, 0x00,
            };

                // The short raw frame goes through the same CheckData retry rule, so it is also
                // sent up to three times.
                isSuccess = CheckData(confirmData2, writeData2, requestMaximum);


            }
            else
            { 
                //Unsuccessful
            }

            return isSuccess;  
        
        }

        /// <summary>
        /// First a handshake with body byte 0x06 whose ack body must be 00 02 06, then a 100 ms
        /// pause taken whether or not that succeeded, then, only on success, a second 17-byte frame
        /// with the Switch2Bootloader opcode row, sequence 2 and an all-zero body, which must be
        /// echoed with status 0x20 and the same zero body.
        /// </summary>
        public bool Switch2Bootloader()
        {
            bool isSuccess = false;

            int crcValue = 0;
            sequenceCount = 1;
            Initial();
            timerMaximum = 1000;

            byte[] writeData;
            byte[] confirmData;


            int length = 0;
            int opIndex = 0; //Bitap index

            length = (headerLength + 1 + 2 + 2);
            writeData = new byte[length];
            HeaderCode(ref writeData, opIndex, sequenceCount, 3, 0x10);
            //
            writeData[headerLength] = 0;
            writeData[13] = 0; //
            //
            writeData[14] = 0x06; //enter hand shake mode
            crcValue = Global.ByteArrayCRC(writeData, headerLength, 3);
            writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
            //
            confirmData = new byte[length];
            HeaderCode(ref confirmData, opIndex, sequenceCount, 3, 0x20);
            confirmData[13] = 0x02; //data[10]
            confirmData[14] = 0x06; //data[11]
            crcValue = Global.ByteArrayCRC(confirmData, headerLength, 3);
            confirmData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            confirmData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
            //
            isSuccess = CheckData(confirmData, writeData, requestMaximum);



            Thread.Sleep(100);


            if (isSuccess)
            {
                crcValue = 0;
                length = 0;
                opIndex = (int)PP_OperateCode.Switch2Bootloader; //Bitap index

                // Initial re-arms the port and discards buffered bytes between the two exchanges;
                // it doesn't touch sequenceCount, so this increment makes the second frame's
                // sequence 2.
                sequenceCount++;
                Initial();
                timerMaximum = 1000;

                length = (headerLength + 1 + 2 + 2);
                writeData = new byte[length];
                HeaderCode(ref writeData, opIndex, sequenceCount, 3, 0x10);
                writeData[headerLength] = 0x0; //data[16]
                writeData[13] = 0x0; //data[17]
                //
                writeData[14] = 0x00; //enter hand shake mode
                crcValue = Global.ByteArrayCRC(writeData, headerLength, 3);
                writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
                writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
                //
                confirmData = new byte[length];
                HeaderCode(ref confirmData, opIndex, sequenceCount, 3, 0x20);
                confirmData[headerLength] = 0x0; //data[16]
                confirmData[13] = 0x0; //data[17]
                //
                confirmData[14] = 0x00; //switch bootloader
                crcValue = Global.ByteArrayCRC(confirmData, headerLength, 3);
                confirmData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
                confirmData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
                //
                isSuccess = CheckData(confirmData, writeData, requestMaximum);
            }
            else
            {
                //Unsuccessful
            }

            

            return isSuccess; 
           

        }

        /// <summary>
        /// Sends the handshake with body byte 0x02 and accepts either of two exact replies, both
        /// with status 0x21 and body 00 00 06: first one whose header checksum is computed
        /// normally, then, if all attempts fail, one whose checksum byte is a fixed value. The
        /// request is resent for the second pattern, so up to six frames go out; the method returns
        /// true if either pattern matched.
        /// </summary>
        public bool CheckIsBootloaderMode()
        {
            bool isSuccess = false;

            int crcValue = 0;
            sequenceCount = 1;
            Initial();
            timerMaximum = 1000;

            byte[] writeData;
            byte[] confirmData;

            int length = 0;
            int opIndex = 0; //Bitap index

            length = (headerLength + 1 + 2 + 2);
            writeData = new byte[length];
            HeaderCode(ref writeData, opIndex, sequenceCount, 3, 0x10);
            //
            writeData[headerLength] = 0;
            writeData[13] = 0; //
            //
            writeData[14] = 0x02; //enter hand shake mode
            crcValue = Global.ByteArrayCRC(writeData, headerLength, 3);
            writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
            //
            confirmData = new byte[length];
            HeaderCode(ref confirmData, opIndex, sequenceCount, 3, 0x21);
            confirmData[13] = 0x00; //
            //
            confirmData[14] = 0x06; //enter hand shake mode
            crcValue = Global.ByteArrayCRC(confirmData, headerLength, 3);
            confirmData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            confirmData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
            //
            isSuccess = CheckData(confirmData, writeData, requestMaximum);

            if (!isSuccess)
            {
                //CPS is not BOOTLOADER
                    confirmData = new byte[length];
                    HeaderCode(ref confirmData, opIndex, sequenceCount, 3, 0x21);

                    // Overwriting byte 11 after HeaderCode means this expected header no longer
                    // carries the checksum of its own bytes 0–10; the CRC below covers only bytes
                    // 12–14 and is unaffected.
                    confirmData[11] = 0xe3;
                    confirmData[13] = 0x00;
                    confirmData[14] = 0x06;
                    crcValue = Global.ByteArrayCRC(confirmData, headerLength, 3);
                    confirmData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
                    confirmData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
                    isSuccess = CheckData(confirmData, writeData, requestMaximum);
            }

            return isSuccess;
        }
        #endregion

        #region CPS-ProgrammingMode Pager Program

        #region BeginPP with SubAddress
        /// <summary>
        /// Begin for Write and Read action once with sub address and data length.
        /// </summary>
        /// <param name="opCode">The op code.</param>
        /// <param name="startAdd">The start address.</param>
        /// <param name="readLen">The read length.</param>
        /// <param name="completeHandshake">Whether the handshake is already done.</param>
        public bool BeginPP(PP_OperateCode opCode, string startAdd, string readLen, bool completeHandshake)
        {
            bool isSuccess = false;

            // With completeHandshake true the handshake is skipped and the transfer step starts at
            // once; the block overload of RunPagerWrite uses this to avoid repeating the handshake
            // between blocks. The handshake here sends body byte 0x06 and requires ack body 00 00
            // 06.
            if (!completeHandshake)
            {
                int crcValue = 0;
                sequenceCount = 1;
                Initial();
                timerMaximum = 1000;

                byte[] writeData;
                byte[] confirmData;
                int oc = (int)opCode;
                int length = 0;
                int opIndex = 0; //Bitap index

                length = (headerLength + 1 + 2 + 2);
                writeData = new byte[length];
                HeaderCode(ref writeData, opIndex, sequenceCount, 3, 0x10);
                //
                writeData[headerLength] = 0;
                writeData[13] = 0; //enter hand shake mode
                //
                writeData[14] = 0x06; //enter hand shake mode
                crcValue = Global.ByteArrayCRC(writeData, headerLength, 3);
                writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
                writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
                //
                confirmData = new byte[length];
                HeaderCode(ref confirmData, opIndex, sequenceCount, 3, 0x20);
                confirmData[13] = 0x00; //data[10]
                confirmData[14] = 0x06; //data[11]
                crcValue = Global.ByteArrayCRC(confirmData, headerLength, 3);
                confirmData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
                confirmData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
                //
                isSuccess = CheckData(confirmData, writeData, requestMaximum);
            }
            else
            {
                isSuccess = true;
            }

            // Only WriteEEPROMByAddress and the three FirmwareUpdate_G1 codes lead to a write and
            // only ReadEEPROMByAddress to a read; any other code returns the handshake result
            // alone.
            if (isSuccess)
            {
                switch (opCode)
                {
                    case PP_OperateCode.WriteEEPROMByAddress:
                    case PP_OperateCode.FirmwareUpdate_G1_All:
                    case PP_OperateCode.FirmwareUpdate_G1_MainProgram:
                    case PP_OperateCode.FirmwareUpdate_G1_Bootloader:
                        {
                            isSuccess = BeginPP_Write(opCode, startAdd, readLen);
                            break;
                        }
                    case PP_OperateCode.ReadEEPROMByAddress:
                        {
                            isSuccess = BeginPP_Read(opCode, startAdd, readLen);
                            break;
                        }
                    default:
                        break;
                }


            }
            else
            {
                //Unsuccessful
            }

            return isSuccess;
        }
        /// <summary>
        /// Begin for Write and Read action once with sub address and data length.
        /// </summary>
        /// <param name="opCode">The op code.</param>
        /// <param name="startAdd">The start address.</param>
        /// <param name="readLen">The read length.</param>
        public bool BeginPP(PP_OperateCode opCode, string startAdd, string readLen)
        {
            bool isSuccess = false;

            // The handshake variant follows the opcode: ReadFlashBaseSector uses "PPS" (request
            // byte 0x02, ack body 00 02 10) and every other code "Firmware" (0x06, ack 00 02 06).
            // Here ReadFlashBaseSector also goes to the addressed read, and codes outside both
            // case lists return the handshake result alone.
            if (opCode == PP_OperateCode.ReadFlashBaseSector)
            {
                isSuccess = CPSHandShake("PPS"); // PPS or Firmware
            }
            else
            {
                isSuccess = CPSHandShake("Firmware"); // PPS or Firmware
            }

            if (isSuccess)
            {
                switch (opCode)
                {
                    case PP_OperateCode.WriteEEPROMByAddress:
                    case PP_OperateCode.FirmwareUpdate_G1_All:
                    case PP_OperateCode.FirmwareUpdate_G1_MainProgram:
                    case PP_OperateCode.FirmwareUpdate_G1_Bootloader:
                        {
                            isSuccess = BeginPP_Write(opCode, startAdd, readLen);
                            break;
                        }
                    case PP_OperateCode.ReadFlashBaseSector:
                    case PP_OperateCode.ReadEEPROMByAddress:
                        {
                            isSuccess = BeginPP_Read(opCode, startAdd, readLen);
                            break;
                        }
                    default:
                        break;
                }


            }
            else
            {
                //Unsuccessful
            }

            return isSuccess;
        }
        #endregion  
        #region BeginPP_Read
        /// <summary>
        /// Begin for Read action once.
        /// </summary>
        /// <param name="opCode">The op code.</param>
        public bool BeginPP_Read(PP_OperateCode opCode)
        {
            // Starts a read: sequence 1, one communicationCount increment, then a 24-byte request
            // (body length 10, the count at 12–13, zeros at 14–21, CRC at 22–23). The reply must
            // be exactly 21 bytes; its first 15 bytes must equal the expected header with status
            // 0x20 and body length 7, the same count and a zero byte 14. Bytes 15–18 then give the
            // total length and 19–20 a CRC over bytes 12–18. Codes outside the read list return
            // false without writing to the port.
            bool isSuccess = false;

            int crcValue = 0;
            sequenceCount = 1;
            communicationCount++;
            Initial();
            timerMaximum = 1000;

            byte[] writeData;
            byte[] confirmData;
            int oc = (int)opCode;
            int length = 0;

            switch (opCode)
            {
                case PP_OperateCode.ReadCodePlugEEPROM:
                case PP_OperateCode.ReadMenuPromptTableFlash:
                case PP_OperateCode.ReadMenuPromptDataFlash:
                case PP_OperateCode.ReadUserGuideTableFlash:
                case PP_OperateCode.ReadUserGuideDataFlash:
                case PP_OperateCode.ReadVoicePromptTableFlash:
                case PP_OperateCode.ReadVoicePromptDataFlash:
                case PP_OperateCode.ReadFlashBaseSector:
                    {
                        // 12 + 2 + 2 + 2 + 6 = 24 bytes: the header, ten body bytes and two CRC
                        // bytes.
                        length = (headerLength + 2 + 2 + 2 + 6);
                        writeData = new byte[length];
                        bodyLength = 10;
                        HeaderCode(ref writeData, oc, sequenceCount, bodyLength, 0x10);

                        writeData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0xFF);
                        writeData[13] = Convert.ToByte((communicationCount) & 0xFF);

                        crcValue = Global.ByteArrayCRC(writeData, headerLength, bodyLength);
                        writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
                        writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);

                        //
                        length = headerLength + 2 + 2 + 2 + 1 + 2;
                        confirmData = new byte[length];
                        HeaderCode(ref confirmData, oc, sequenceCount, 7, 0x20);

                        confirmData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0xFF);
                        confirmData[13] = Convert.ToByte((communicationCount) & 0xFF);

                        confirmData[14] = 0x00; //
                        //
                        isSuccess = CheckData(length, writeData, requestMaximum);

                        if (isSuccess)
                        {

                            if (Global.ByteArraysCompare(confirmData, ReadData, 0, 15))
                            {
                                #region a
                                short receiveCrcValue = 0;
                                // A big-endian 32-bit total: e.g. bytes 00 00 01 2C give
                                // TransmissionDataLength 300, which ReadDataTransmission later
                                // fetches as 128, 128 and 44.
                                TransmissionDataLength = ReadData[15] << 24;
                                TransmissionDataLength += ReadData[16] << 16;
                                TransmissionDataLength += ReadData[17] << 8;
                                TransmissionDataLength += ReadData[18];
                                //
                                crcValue = Global.ByteArrayCRC(ReadData, headerLength, 7);
                                //
                                receiveCrcValue = (short)(ReadData[19] << 8);
                                receiveCrcValue += ReadData[20];
                                //
                                if (crcValue == receiveCrcValue)
                                {
                                    Array.Copy(ReadData, confirmData, length); //accept
                                }
                                else
                                {
                                    //CRC FAIL
                                    isSuccess = false;
                                }
                                #endregion a
                            }
                            else
                            {
                                //Verification Fail
                                isSuccess = false;
                            }
                        }
                        else
                        {
                            //Check Data Fail
                        }
                        break;
                    }
            }

            return isSuccess;
        }
        /// <summary>
        /// Begins the pp_ read.
        /// </summary>
        /// <param name="opCode">The op code.</param>
        /// <param name="startAdd">The start address.</param>
        /// <param name="readLen">The read length.</param>
        /// <returns>Begin for Read action once with sub addr and data length.</returns>
        public bool BeginPP_Read(PP_OperateCode opCode, string startAdd, string readLen)
        {
            // Same request and reply framing as the other BeginPP_Read, with no opcode filter and
            // with the hex address window in body bytes 16–21.
            bool isSuccess = false;

            int crcValue = 0;
            sequenceCount = 1;
            communicationCount++;
            Initial();
            timerMaximum = 1000;

            byte[] writeData;
            byte[] confirmData;
            int oc = (int)opCode;
            int length = 0;

            length = (headerLength + 2 + 2 + 2 + 6);
            writeData = new byte[length];
            bodyLength = 10;
            HeaderCode(ref writeData, oc, sequenceCount, bodyLength, 0x10);

            writeData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0xFF);
            writeData[13] = Convert.ToByte((communicationCount) & 0xFF);

            //
            writeData[16] = Global.HexStringToByteArray(startAdd.Trim().ToUpper().PadLeft(6, '0'))[0];
            writeData[17] = Global.HexStringToByteArray(startAdd.Trim().ToUpper().PadLeft(6, '0'))[1];
            writeData[18] = Global.HexStringToByteArray(startAdd.Trim().ToUpper().PadLeft(6, '0'))[2];

            writeData[19] = Global.HexStringToByteArray(readLen.Trim().ToUpper().PadLeft(6, '0'))[0];
            writeData[20] = Global.HexStringToByteArray(readLen.Trim().ToUpper().PadLeft(6, '0'))[1];
            writeData[21] = Global.HexStringToByteArray(readLen.Trim().ToUpper().PadLeft(6, '0'))[2];

            crcValue = Global.ByteArrayCRC(writeData, headerLength, bodyLength);
            writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);

            //
            length = headerLength + 2 + 2 + 2 + 1 + 2;
            confirmData = new byte[length];
            HeaderCode(ref confirmData, oc, sequenceCount, 7, 0x20);

            confirmData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0xFF);
            confirmData[13] = Convert.ToByte((communicationCount) & 0xFF);

            confirmData[14] = 0x00; //
            //
            isSuccess = CheckData(length, writeData, requestMaximum);

            if (isSuccess)
            {

                if (Global.ByteArraysCompare(confirmData, ReadData, 0, 15))
                {
                    #region a
                    short receiveCrcValue = 0;
                    TransmissionDataLength = ReadData[15] << 24;
                    TransmissionDataLength += ReadData[16] << 16;
                    TransmissionDataLength += ReadData[17] << 8;
                    TransmissionDataLength += ReadData[18];
                    //
                    crcValue = Global.ByteArrayCRC(ReadData, headerLength, 7);
                    //
                    receiveCrcValue = (short)(ReadData[19] << 8);
                    receiveCrcValue += ReadData[20];
                    if (crcValue == receiveCrcValue)
                    {
                        Array.Copy(ReadData, confirmData, length); //accept
                    }
                    else
                    {
                        //CRC FAIL
                        isSuccess = false;
                    }
                    #endregion a
                }
                else
                {
                    //Verification Fail
                    isSuccess = false;
                }
            }
            else
            {
                //Check Data Fail
            }


            return isSuccess;
        }
        #endregion

        #region RunPagerRead
        /// <summary>
        /// Run pager read
        /// </summary>
        /// <param name="opCode">The OpCode.</param>
        /// <returns>The isSuccess of Read flow.</returns>
        public bool RunPagerRead(PP_OperateCode opCode)
        {
            // Full read: BeginPP (handshake and length), ReadDataTransmission (chunks reassembled
            // into ReadData) and CompleteRead. CompleteRead's Verify replaces ReadData with the
            // completion reply, so the payload is copied to tmpReadData first and restored
            // afterwards. On any failure after BeginPP, ReadData ends as null; if BeginPP itself
            // fails, ReadData is whatever that step left.
            bool isSuccess = false;
            isSuccess = BeginPP(opCode);
            if (isSuccess)
            {
                isSuccess = ReadDataTransmission(opCode);

                // Purpose : Backup ReadData Data
                byte[] tmpReadData = new byte[ReadData == null ? 0 : ReadData.Length];
                Array.Copy(ReadData ?? tmpReadData, tmpReadData, tmpReadData.Length);
                // --
                if (isSuccess)
                {
                    ReadData = new byte[tmpReadData.Length]; // Purpose : Recover ReadData Data
                    Array.Copy(tmpReadData, ReadData, tmpReadData.Length);
                }
                else
                {
                    ReadData = null;
                }

                if (isSuccess)
                {
                    tmpReadData = new byte[ReadData.Length]; // Purpose : Backup ReadData Data
                    Array.Copy(ReadData, tmpReadData, tmpReadData.Length);

                    // With a true left side, &= simply takes CompleteRead's result.
                    isSuccess &= (CompleteRead(opCode));

                    if (isSuccess)
                    {
                        ReadData = new byte[tmpReadData.Length]; // Purpose : Recover ReadData Data
                        Array.Copy(tmpReadData, ReadData, tmpReadData.Length);
                    }
                    else
                    {
                        ReadData = null;
                    }
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Run pager read
        /// </summary>
        /// <param name="opCode">The OpCode.</param>
        /// <param name="startAdd">The start address.</param>
        /// <param name="readLen">The read length.</param>
        /// <returns>The isSuccess of Read flow.</returns>
        public bool RunPagerRead(PP_OperateCode opCode, string startAdd, string readLen)
        {
            bool isSuccess = false;
            // BeginPP here picks the handshake by opcode and sends the address window; the chunk
            // loop and the completion step work as in the overload without an address.
            isSuccess = BeginPP(opCode, startAdd, readLen);
            if (isSuccess)
            {
                isSuccess = ReadDataTransmission(opCode, startAdd, readLen);

                // Purpose : Backup ReadData Data
                byte[] tmpReadData = new byte[ReadData == null ? 0 : ReadData.Length];
                Array.Copy(ReadData ?? tmpReadData, tmpReadData, tmpReadData.Length);
                // --
                if (isSuccess)
                {
                    ReadData = new byte[tmpReadData.Length]; // Purpose : Recover ReadData Data
                    Array.Copy(tmpReadData, ReadData, tmpReadData.Length);
                }
                else
                {
                    ReadData = null;
                }

                if (isSuccess)
                {
                    tmpReadData = new byte[ReadData.Length]; // Purpose : Backup ReadData Data
                    Array.Copy(ReadData, tmpReadData, tmpReadData.Length);

                    isSuccess &= (CompleteRead(opCode));

                    if (isSuccess)
                    {
                        ReadData = new byte[tmpReadData.Length]; // Purpose : Recover ReadData Data
                        Array.Copy(tmpReadData, ReadData, tmpReadData.Length);
                    }
                    else
                    {
                        ReadData = null;
                    }
                }
            }
            return isSuccess;
        }
        #endregion

        #region CheckData [Send and Check Receive Response]

        /// <summary>
        /// Sends and Checks the receive response.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="writeData">The write data.</param>
        /// <param name="number">The number.</param>
        /// <returns>Sends and Checks the receive response.</returns>
        private bool CheckData(int length, byte[] writeData, int number)
        {
            // Send-and-wait loop: each attempt discards both port buffers, writes the whole frame,
            // waits 40 ms, then Verify(length) polls for exactly that many bytes. It stops at the
            // first success or after requestMaximum (3) attempts; the final failure sets ReadData
            // to null and PP_Exception to OverMaxRequest. number caps how many attempts are
            // verified: with 2, as ReadDataTransmission passes, attempts one and two are verified,
            // and the third still writes the frame but counts as a failure without reading.
            bool isSuccess = false;

            requestCount = 0;

            while (requestCount < requestMaximum)
            {
                // Discarding before every send drops any late bytes of a previous reply, so each
                // attempt is judged on fresh input only.
                sp.DiscardInBuffer();
                sp.DiscardOutBuffer();
                sp.Write(writeData, 0, writeData.Length);
                // The 40 ms pause comes before polling; the Verify timer starts only after it, so
                // the real wait per attempt is 40 ms plus timerMaximum.
                Thread.Sleep(40);

                if (requestCount < number)
                {
                    isSuccess = Verify(length);
                    // Cleared after every verified attempt; on success ReadData already holds its
                    // own array made by ToArray, so clearing doesn't affect it.
                    totalReceiveBuffer.Clear();

                }
                else
                {
                    isSuccess = false;
                }

                requestCount++;

                if (isSuccess)
                {
                    break;
                }
                else
                {
                    if (requestCount >= requestMaximum)
                    {
                        isSuccess = false;
                        ReadData = null;
                        stw_request.Stop();
                        PP_Exception = GeneralProtocol.TransferException.OverMaxRequest;
                        break;
                    }
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Sends and Checks the receive response against the expected data.
        /// </summary>
        /// <param name="confirmData">The expected response.</param>
        /// <param name="writeData">The write data.</param>
        /// <param name="number">The number.</param>
        /// <returns>Sends and Checks the receive response.</returns>
        private bool CheckData(byte[] confirmData, byte[] writeData, int number)
        {
            // Same retry loop as the length overload, but Verify(byte[]) requires the reply to
            // equal confirmData byte for byte. Attempts at or beyond number aren't verified and
            // keep the previous false result, and the buffer is cleared after every attempt,
            // verified or not.
            bool isSuccess = false;

            requestCount = 0;

            while (requestCount < requestMaximum)
            {
                sp.DiscardInBuffer();
                sp.DiscardOutBuffer();
                sp.Write(writeData, 0, writeData.Length);
                Thread.Sleep(40);

                if (requestCount < number)
                {
                    isSuccess = Verify(confirmData);
                }

                requestCount++;
                totalReceiveBuffer.Clear();

                if (isSuccess)
                {
                    break;
                }
                else
                {
                    if (requestCount >= requestMaximum)
                    {
                        isSuccess = false;
                        ReadData = null;
                        stw_request.Stop();
                        PP_Exception = GeneralProtocol.TransferException.OverMaxRequest;
                        break;
                    }
                }
            }

            return isSuccess;
        }
        #endregion

        #region Verify

        /// <summary>
        /// Verify a specified length.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <returns>
        ///   <c>true</c> if success verification; otherwise, <c>false</c>.
        /// </returns>
        public bool Verify(int length)
        {
            // Busy-polls the port without sleeping: available bytes are appended, and once a pass
            // finds nothing pending while the total equals length, the bytes become ReadData and
            // PP_Exception becomes Success. More than length bytes fails at once with
            // DataLengthOver and DataFail; reaching timerMaximum fails with ReceivedDataTimeOut
            // and TimeOut. Only the byte count is checked here, not the content.
            bool isSuccess = false;
            stw_request.Reset();
            stw_request.Start();
            // Forces 500 ms for this wait and for any later Verify(byte[]) until another step sets
            // a new limit; after ReadDataTransmission, for example, CompleteRead waits 500 ms
            // rather than the 1000 set when the chunk loop started.
            timerMaximum = 500; 
            while (flg_Process)
            {
                int diff = Convert.ToInt32(stw_request.Elapsed.TotalMilliseconds);
                int bufferRead = sp.BytesToRead;
                if (bufferRead > 0)
                {
                    byte[] bufferData = new byte[bufferRead];
                    sp.Read(bufferData, 0, bufferRead);
                    totalReceiveBuffer.AddRange(bufferData);
                }
                else
                {
                    // Success is declared only on a pass with no pending bytes, so a reply still
                    // arriving is read to its end before the count is compared.
                    if (totalReceiveBuffer.Count == length)
                    {
                        isSuccess = true;
                        PP_Exception = GeneralProtocol.TransferException.Success;
                        ReadData = totalReceiveBuffer.ToArray();

                        stw_request.Stop();
                        return isSuccess;

                    }
                }

                if (totalReceiveBuffer.Count > length)
                {
                    Errorcode = (int)PP_ErrorIndex.DataLengthOver;
                    isSuccess = false;
                    PP_Exception = GeneralProtocol.TransferException.DataFail;
                    stw_request.Stop();
                    return isSuccess;
                }

                if (diff >= timerMaximum)
                {
                    Errorcode = (int)PP_ErrorIndex.ReceivedDataTimeOut;
                    isSuccess = false;
                    PP_Exception = GeneralProtocol.TransferException.TimeOut;
                    stw_request.Stop();
                    return isSuccess;                }
            }
            // Reached only when flg_Process is false, since nothing inside the loop changes it: a
            // completion step ran without a later Initial, and the call returns false with
            // PPCommandNonHandle.
            Errorcode = (int)PP_ErrorIndex.PPCommandNonHandle;

            stw_request.Stop();
            return isSuccess;
        }
        #endregion

        #region Data Transmission
        /// <summary>
        /// Read Data Transmission.
        /// </summary>
        /// <param name="opCode">The OpCode.</param>
        /// <returns>Read Data Transmission isSuccess.</returns>
        public bool ReadDataTransmission(PP_OperateCode opCode)
        {
            // Pulls TransmissionDataLength bytes, set by BeginPP_Read, in chunks of up to 128.
            // Each pass increments sequenceCount, sends a 12-byte header with the read opcode,
            // body length 0 and status 0x40, and expects 14 + n + 2 bytes: the header, two bytes
            // at 12–13, n payload bytes from index 14 and a CRC. Payloads gather in dataBuffer and
            // replace ReadData only if the total matches exactly.
            bool isSuccess = false;

            int crcValue = 0;
            byte[] data = new byte[headerLength];
            byte[] writeData;

            List<byte> dataBuffer = new List<byte>();

            bool sendFlag = true;
            int length = 0;
            int transmissionMaximum = TransmissionMaximum;
            int responseLength = 0;
            TransmissionCount = 0;
            timerMaximum = 1000;
            while (sendFlag)
            {
                sequenceCount++;
                // Chunk sizing: a total of 300 gives 128, 128, then 300 % 128 = 44 and the loop
                // ends. A total of 256 gives two full chunks and a third pass of 0 that sends
                // nothing, though sequenceCount still steps, so CompleteRead uses sequence 4. A
                // total of 0 sends nothing and returns false, because no exchange ever set
                // isSuccess.
                if ((TransmissionCount + TransmissionMaximum) <= TransmissionDataLength)
                {
                    transmissionMaximum = TransmissionMaximum;
                }
                else
                {
                    transmissionMaximum = TransmissionDataLength % TransmissionMaximum;
                    sendFlag = false;
                }

                if (transmissionMaximum != 0)
                {
                    #region a
                    {
                        int oc = (int)opCode;
                        length = headerLength;
                        writeData = new byte[length];
                        writeData[0] = 0x08;
                        Array.Copy(PP_OperateCodeData[oc], 0, writeData, 1, 3);
                        writeData[4] = Convert.ToByte((sequenceCount >> 8) & 0xFF);
                        writeData[5] = Convert.ToByte((sequenceCount) & 0xFF);

                        writeData[6] = 0x00;
                        writeData[7] = 0x00;

                        writeData[8] = 0x00;
                        writeData[9] = 0x00;
                        writeData[10] = 0x40;
                        
                        writeData[11] = Global.CheckSum(writeData, 0, 11);

                        HeaderCode(ref writeData, oc, sequenceCount, 0, 0x40);
                    }

                    {
                        int oc = (int)PP_OperateCode.Continue;
                        length = headerLength;

                        data[0] = 0x08;
                        Array.Copy(PP_OperateCodeData[oc], 0, data, 1, 3);
                        data[4] = Convert.ToByte((sequenceCount >> 8) & 0xFF);
                        data[5] = Convert.ToByte((sequenceCount) & 0xFF);

                        data[6] = 0x00;
                        data[7] = 0x00;
                        data[8] = 0x00;
                        data[9] = 0x00;

                        bodyLength = (ushort)(2 + transmissionMaximum);//PP Body
                        data[6] = Convert.ToByte((bodyLength >> 8) & 0xFF);
                        data[7] = Convert.ToByte((bodyLength) & 0xFF);

                        data[11] = Global.CheckSum(data, 0, 11);

                        // Expected reply size: a full chunk must arrive as 14 + 128 + 2 = 144
                        // bytes, a 44-byte chunk as 60 bytes.
                        responseLength = 14 + transmissionMaximum + 2;
                        isSuccess = CheckData(responseLength, writeData, 2);

                        if (isSuccess)
                        {
                            byte[] continueData = new byte[transmissionMaximum];

                            // The payload starts after the header and the two bytes at 12–13; it
                            // is appended before the CRC check, but a CRC mismatch breaks out and
                            // the final total check then rejects the whole read.
                            Array.Copy(ReadData, 14, continueData, 0, transmissionMaximum);
                            dataBuffer.AddRange(continueData);
                            TransmissionCount += transmissionMaximum;

                            if (ReadData.Length != responseLength)
                            {
                                sendFlag = false;
                                isSuccess = false;
                                //不一樣
                                break;
                            }

                            short receiveCrcValue = 0;
                            receiveCrcValue = (short)(ReadData[ReadData.Length - 2] << 8);
                            receiveCrcValue += ReadData[ReadData.Length - 1];

                            // The CRC covers the two bytes at 12–13 plus the payload, n + 2 bytes
                            // from index 12, and is compared with the last two reply bytes read
                            // big-endian.
                            crcValue = Global.ByteArrayCRC(ReadData, headerLength, transmissionMaximum + 2);
                            if (receiveCrcValue != crcValue)
                            {
                                isSuccess = false;
                                break;
                            }
                        }
                        else
                        {
                            sendFlag = false;
                            break;
                        }

                    }
                    #endregion
                }
            }

            // Success needs every chunk accepted and the byte total exactly equal to the announced
            // length; otherwise ReadData stays as the last raw reply, or null if CheckData gave
            // up.
            if (isSuccess && (TransmissionCount == TransmissionDataLength))
            {
                ReadData = dataBuffer.ToArray();
            }
            else
            {
                isSuccess = false;
            }

            if (TransmissionCount > TransmissionDataLength)
            {
                isSuccess = false;
            }


            return isSuccess;
        }

        /// <summary>
        /// Read Data Transmission.
        /// </summary>
        /// <param name="opCode">The OpCode.</param>
        /// <param name="startAdd">The start address.</param>
        /// <param name="readLen">The read length.</param>
        /// <returns>
        ///   <c>true</c> if [is transmission completed]; otherwise, <c>false</c>.
        /// </returns>
        public bool ReadDataTransmission(PP_OperateCode opCode, string startAdd, string readLen)
        {
            // Same chunk exchange as the overload without an address; the total still comes from
            // TransmissionDataLength set by the preceding addressed BeginPP_Read.
            bool isSuccess = false;

            int crcValue = 0;
            byte[] data = new byte[headerLength];
            byte[] writeData;

            List<byte> dataBuffer = new List<byte>();

            bool sendFlag = true;
            int length = 0;
            int transmissionMaximum = TransmissionMaximum;
            int responseLength = 0;
            TransmissionCount = 0;
            timerMaximum = 1000;
            while (sendFlag)
            {
                sequenceCount++;
                if ((TransmissionCount + TransmissionMaximum) <= TransmissionDataLength)
                {
                    transmissionMaximum = TransmissionMaximum;
                }
                else
                {
                    transmissionMaximum = TransmissionDataLength % TransmissionMaximum;
                    sendFlag = false;
                }

                if (transmissionMaximum != 0)
                {
                    #region a
                    {
                        int oc = (int)opCode;
                        length = headerLength;
                        writeData = new byte[length];
                        writeData[0] = 0x08;
                        Array.Copy(PP_OperateCodeData[oc], 0, writeData, 1, 3);
                        writeData[4] = Convert.ToByte((sequenceCount >> 8) & 0xFF);
                        writeData[5] = Convert.ToByte((sequenceCount) & 0xFF);

                        writeData[6] = 0x00;
                        writeData[7] = 0x00;

                        writeData[8] = 0x00;
                        writeData[9] = 0x00;
                        writeData[10] = 0x40;

                        writeData[11] = Global.CheckSum(writeData, 0, 11);

                        HeaderCode(ref writeData, oc, sequenceCount, 0, 0x40);
                    }

                    {
                        int oc = (int)PP_OperateCode.Continue;
                        length = headerLength;

                        data[0] = 0x08;
                        Array.Copy(PP_OperateCodeData[oc], 0, data, 1, 3);
                        data[4] = Convert.ToByte((sequenceCount >> 8) & 0xFF);
                        data[5] = Convert.ToByte((sequenceCount) & 0xFF);

                        data[6] = 0x00;
                        data[7] = 0x00;
                        data[8] = 0x00;
                        data[9] = 0x00;

                        bodyLength = (ushort)(2 + transmissionMaximum);//PP Body
                        data[6] = Convert.ToByte((bodyLength >> 8) & 0xFF);
                        data[7] = Convert.ToByte((bodyLength) & 0xFF);

                        data[11] = Global.CheckSum(data, 0, 11);

                        responseLength = 14 + transmissionMaximum + 2;
                        isSuccess = CheckData(responseLength, writeData, 2);

                        if (isSuccess)
                        {

                            byte[] continueData = new byte[transmissionMaximum];

                            Array.Copy(ReadData, 14, continueData, 0, transmissionMaximum);
                            dataBuffer.AddRange(continueData);
                            TransmissionCount += transmissionMaximum;

                            if (ReadData.Length != responseLength)
                            {
                                sendFlag = false;
                                isSuccess = false;
                                //不一樣
                                break;
                            }

                            short receiveCrcValue = 0;
                            receiveCrcValue = (short)(ReadData[ReadData.Length - 2] << 8);
                            receiveCrcValue += ReadData[ReadData.Length - 1];

                            crcValue = Global.ByteArrayCRC(ReadData, headerLength, transmissionMaximum + 2);
                            if (receiveCrcValue != crcValue)
                            {
                                isSuccess = false;
                                break;
                            } //valid

                        }
                        else
                        {
                            sendFlag = false;
                            break;
                        }
                    }
                    #endregion
                }
            }


            if (isSuccess && (TransmissionCount == TransmissionDataLength))
            {
                ReadData = dataBuffer.ToArray();
            }
            else
            {
                isSuccess = false;
            }

            if (TransmissionCount > TransmissionDataLength)
            {
                isSuccess = false;
            }



            return isSuccess;
        }
        #endregion

        #region CompleteRead

        /// <summary>
        /// Completes the read.
        /// </summary>
        /// <param name="opCode">The op code.</param>
        public bool CompleteRead(PP_OperateCode opCode)
        {
            // Ends a read: sends a 12-byte header with the read opcode, the current sequence, body
            // length 0 and status 0x40, then expects exactly 16 bytes: a Complete-opcode header
            // with status 0x00 and body length 2, the communicationCount in bytes 12–13 and a CRC
            // over them. Unlike the begin and chunk steps it sends once, without retries or
            // Initial, using the timerMaximum the previous Verify left.
            bool isSuccess = false;

            int crcValue = 0;

            byte[] writeData;
            byte[] confirmData;

            int oc = (int)opCode;
            int length = 0;


            length = headerLength;
            writeData = new byte[length];
            bodyLength = 0;
            HeaderCode(ref writeData, oc, sequenceCount, bodyLength, 0x40);

            //lets confirm
            length = (headerLength + 2 + 2);
            oc = ((int)PP_OperateCode.Complete);
            confirmData = new byte[length];
            HeaderCode(ref confirmData, oc, sequenceCount, 2, 0x00);

            confirmData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0xFF);
            confirmData[13] = Convert.ToByte((communicationCount) & 0xFF);


            crcValue = Global.ByteArrayCRC(confirmData, headerLength, 2);
            confirmData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            confirmData[length - 1] = Convert.ToByte((crcValue) & 0xFF);

            #region a
            // Buffers are discarded before the single send so leftover chunk bytes don't join the
            // completion reply.
            sp.DiscardInBuffer();
            sp.DiscardOutBuffer();
            sp.Write(writeData, 0, writeData.Length);

            isSuccess = Verify(confirmData);
            totalReceiveBuffer.Clear();
            #endregion
            // Cleared whatever the outcome, so later Verify calls return at once until Initial
            // runs again.
            flg_Process = false;

            return isSuccess;

        }

        /// <summary>
        /// Completes the read.
        /// </summary>
        /// <param name="opCode">The op code.</param>
        /// <param name="startAdd">The start address.</param>
        /// <param name="readLen">The read length.</param>
        public bool CompleteRead(PP_OperateCode opCode, string startAdd, string readLen)
        {
            // Same frames and single attempt as CompleteRead(opCode).
            bool isSuccess = false;

            int crcValue = 0;

            byte[] writeData;
            byte[] confirmData;

            int oc = (int)opCode;
            int length = 0;


            length = headerLength;
            writeData = new byte[length];
            bodyLength = 0;
            HeaderCode(ref writeData, oc, sequenceCount, bodyLength, 0x40);

            //lets confirm
            length = (headerLength + 2 + 2);
            oc = ((int)PP_OperateCode.Complete);
            confirmData = new byte[length];
            HeaderCode(ref confirmData, oc, sequenceCount, 2, 0x00);

            confirmData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0xFF);
            confirmData[13] = Convert.ToByte((communicationCount) & 0xFF);

            crcValue = Global.ByteArrayCRC(confirmData, headerLength, 2);
            confirmData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            confirmData[length - 1] = Convert.ToByte((crcValue) & 0xFF);

            #region a
            sp.DiscardInBuffer();
            sp.DiscardOutBuffer();
            sp.Write(writeData, 0, writeData.Length);

            isSuccess = Verify(confirmData);
            totalReceiveBuffer.Clear();
            #endregion
            flg_Process = false;

            return isSuccess;
        }
        #endregion
        #endregion

        #region BeginPP_Write

        /// <summary>
        /// Begin for Write action once.
        /// </summary>
        /// <param name="opCode">The op code.</param>
        public bool BeginPP_Write(PP_OperateCode opCode)
        {
            // Announces a write: sequence 1, one communicationCount increment, then a 28-byte
            // request (body length 14: the count at 12–13, zeros at 14–21, the total size
            // big-endian at 22–25, CRC at 26–27). The reply must equal a 17-byte ack with status
            // 0x20, body length 3, the same count and a zero byte 14. WriteData must already hold
            // the data, since its Length is the announced size. Codes outside the write list
            // return false without writing to the port.
            bool isSuccess = false;

            int crcValue = 0;
            sequenceCount = 1;
            communicationCount++;
            Initial();
            timerMaximum = 1000;

            byte[] writeData;
            byte[] confirmData;
            int oc = (int)opCode;
            int length = 0;

            switch (opCode)
            {
                case PP_OperateCode.WriteCodePlugEEPROM:
                case PP_OperateCode.WriteMenuPromptFlash:
                case PP_OperateCode.WriteUserGuideFlash:
                case PP_OperateCode.WriteVoicePromptFlash:
                case PP_OperateCode.FirmwareUpdate_G1_All:
                case PP_OperateCode.FirmwareUpdate_G1_MainProgram:
                case PP_OperateCode.FirmwareUpdate_G1_Bootloader:
                    {
                        //WriteData 內容 
                        TransmissionDataLength = WriteData.Length;



                        // 12 + 2 + 2 + 4 + 6 + 2 = 28 bytes: the header, fourteen body bytes and
                        // the CRC.
                        length = (headerLength + 2 + 2 + 4 + 6 + 2);
                        writeData = new byte[length];
                        bodyLength = 14;
                        HeaderCode(ref writeData, oc, sequenceCount, bodyLength, 0x10);

                        writeData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0xFF);
                        writeData[13] = Convert.ToByte((communicationCount) & 0xFF);

                        // Example: a 1000-byte WriteData is announced as 00 00 03 E8.
                        writeData[22] = Convert.ToByte((TransmissionDataLength >> 24) & 0xFF);
                        writeData[23] = Convert.ToByte((TransmissionDataLength >> 16) & 0xFF);
                        writeData[24] = Convert.ToByte((TransmissionDataLength >> 8) & 0xFF);
                        writeData[25] = Convert.ToByte((TransmissionDataLength) & 0xFF);

                        crcValue = Global.ByteArrayCRC(writeData, headerLength, 14);
                        writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
                        writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);

                        //
                        length = (headerLength + 2 + 2 + 1);
                        confirmData = new byte[length];
                        HeaderCode(ref confirmData, oc, sequenceCount, 3, 0x20);

                        confirmData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0xFF);
                        confirmData[13] = Convert.ToByte((communicationCount) & 0xFF);

                        crcValue = Global.ByteArrayCRC(confirmData, headerLength, 3);
                        confirmData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
                        confirmData[length - 1] = Convert.ToByte((crcValue) & 0xFF);

                        //
                        isSuccess = CheckData(confirmData, writeData, requestMaximum);
                    }
                    break;
                default:
                    break;
            }

            return isSuccess;
        }

        /// <summary>
        /// Begin for Write action once with sub addr and data length.
        /// </summary>
        /// <param name="opCode">The op code.</param>
        /// <param name="startAdd">The start address.</param>
        /// <param name="readLen">The read length.</param>
        public bool BeginPP_Write(PP_OperateCode opCode, string startAdd, string readLen)
        {
            // Same 28-byte start frame and 17-byte ack as BeginPP_Write(opCode), with the hex
            // address and length placed at 16–21 as in the addressed BeginPP_Read and no opcode
            // filter. The 3000 ms set here is the limit Verify(byte[]) applies to each of up to
            // three attempts.
            bool isSuccess = false;

            int crcValue = 0;
            sequenceCount = 1;
            communicationCount++;
            Initial();
            timerMaximum = 3000;

            byte[] writeData;
            byte[] confirmData;
            int oc = (int)opCode;
            int length = 0;

            //WriteData 內容 
            TransmissionDataLength = WriteData.Length;



            length = (headerLength + 2 + 2 + 4 + 6 + 2);
            writeData = new byte[length];
            bodyLength = 14;
            HeaderCode(ref writeData, oc, sequenceCount, bodyLength, 0x10);

            writeData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0xFF);
            writeData[13] = Convert.ToByte((communicationCount) & 0xFF);

            writeData[16] = Global.HexStringToByteArray(startAdd.Trim().ToUpper().PadLeft(6, '0'))[0];
            writeData[17] = Global.HexStringToByteArray(startAdd.Trim().ToUpper().PadLeft(6, '0'))[1];
            writeData[18] = Global.HexStringToByteArray(startAdd.Trim().ToUpper().PadLeft(6, '0'))[2];

            writeData[19] = Global.HexStringToByteArray(readLen.Trim().ToUpper().PadLeft(6, '0'))[0];
            writeData[20] = Global.HexStringToByteArray(readLen.Trim().ToUpper().PadLeft(6, '0'))[1];
            writeData[21] = Global.HexStringToByteArray(readLen.Trim().ToUpper().PadLeft(6, '0'))[2];

            writeData[22] = Convert.ToByte((TransmissionDataLength >> 24) & 0xFF);
            writeData[23] = Convert.ToByte((TransmissionDataLength >> 16) & 0xFF);
            writeData[24] = Convert.ToByte((TransmissionDataLength >> 8) & 0xFF);
            writeData[25] = Convert.ToByte((TransmissionDataLength) & 0xFF);

            crcValue = Global.ByteArrayCRC(writeData, headerLength, 14);
            writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);

            //
            length = (headerLength + 2 + 2 + 1);
            confirmData = new byte[length];
            HeaderCode(ref confirmData, oc, sequenceCount, 3, 0x20);

            confirmData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0xFF);
            confirmData[13] = Convert.ToByte((communicationCount) & 0xFF);

            crcValue = Global.ByteArrayCRC(confirmData, headerLength, 3);
            confirmData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            confirmData[length - 1] = Convert.ToByte((crcValue) & 0xFF);

            //
            isSuccess = CheckData(confirmData, writeData, requestMaximum);

            return isSuccess;

        }

        /// <summary>
        /// Run pager write
        /// </summary>
        /// <param name="opCode">The OpCode.</param>
        /// <param name="wData">The write data.</param>
        /// <returns>The isSuccess of Write flow.</returns>
        public bool RunPagerWrite(PP_OperateCode opCode, byte[] wData)
        {
            // Copies wData into WriteData for BeginPP_Write, runs the handshake and start frame
            // through BeginPP, sends the chunks, and ends with CompleteWrite(), which only sends
            // the completion frame and reports true. On any earlier failure communicationCount is
            // decremented.
            bool isSuccess = false;

            WriteData = new byte[wData.Length];
            Array.Copy(wData, WriteData, wData.Length);

            isSuccess = BeginPP(opCode);

            if (isSuccess)
            {
                isSuccess &= WriteDataTransmission(wData, opCode);
            }

            // 500 ms becomes the limit for any later Verify(byte[]) until another step changes it.
            timerMaximum = 500;
            if (isSuccess)
            {
                isSuccess &= CompleteWrite();
            }
            else
            {
                communicationCount--;
            }

            return isSuccess;
        }

        /// <summary>
        /// Run pager write for firmware upload, what data block(s) .
        /// </summary>
        /// <param name="opCode">The OpCode.</param>
        /// <param name="wData">The write data blocks.</param>
        /// <param name="firstPackIndex">The first packet index of each block.</param>
        /// <param name="packLength">The packet count of each block.</param>
        /// <param name="blocksIndex">The first block to write.</param>
        /// <param name="blocksRowSize">The end of the blocks to write.</param>
        /// <param name="isNeedStartHandShake">Whether the start handshake is needed.</param>
        /// <param name="isNeedEndHandShake">Whether the end handshake is needed.</param>
        /// <returns>The isSuccess of Write flow.</returns>
        public bool RunPagerWrite(PP_OperateCode opCode, byte[][] wData, ArrayList firstPackIndex, ArrayList packLength, int blocksIndex, int blocksRowSize, bool isNeedStartHandShake, bool isNeedEndHandShake)
        {
            // For each block index from blocksIndex up to but excluding blocksRowSize it derives a
            // hex start address and length from 128-byte packet counts, copies the block into
            // WriteData, then runs BeginPP, the chunk transfer and CompleteWrite(opCode) with its
            // ack. The first failure decrements communicationCount and returns false. After all
            // blocks Reset is sent only when isNeedEndHandShake is true; otherwise
            // communicationCount is decremented and the result returned.
            string start = "";
            string readLength = "";


            bool isSuccess = false;

            int size = firstPackIndex.ToArray().Length;

            //Write G1Bootloader
            for (int i = blocksIndex; i < blocksRowSize; i++)
            {
                // Example: firstPackIndex 4 and packLength 10 give a start of 4 × 128 + 0x80000 =
                // 0x80200 ("80200") and a length of 1280 = 0x500 ("500"), which the start frame
                // pads to 080200 and 000500.
                start = Convert.ToString(((Convert.ToInt32(firstPackIndex.ToArray().GetValue(i)) * 128) + 0x80000), 16);
                readLength = Convert.ToString((Convert.ToInt32(packLength.ToArray().GetValue(i)) * 128), 16);
                WriteData = new byte[wData[i].Length];
                Array.Copy(wData[i], WriteData, wData[i].Length);

                // isSuccess is what BeginPP receives as completeHandshake. On the first block it
                // is false unless isNeedEndHandShake is set and isNeedStartHandShake is not, so
                // the handshake runs; on later blocks it holds the previous block's true result,
                // so the handshake is skipped. With start false and end true it is skipped for
                // every block.
                if ((isNeedStartHandShake == false) && (isNeedEndHandShake == true))
                {
                    isSuccess = true;
                }

                isSuccess = BeginPP(opCode, start, readLength, isSuccess);

                if (isSuccess)
                {
                    isSuccess &= WriteDataTransmission(wData[i], opCode);

                }

                timerMaximum = 500;
                if (isSuccess)
                {
                    isSuccess &= CompleteWrite(opCode);
                }
                else
                {
                    communicationCount--;
                    return isSuccess;
                }
            }

            // If no block ran, because blocksIndex was not below blocksRowSize, isSuccess is still
            // false and this path returns false.
            if (isSuccess && (isNeedEndHandShake == true))
            {
                isSuccess &= Reset();
            }
            else
            {
                communicationCount--;
                return isSuccess;
            }

            return isSuccess;

        }

        /// <summary>
        /// Run pager write with sub address and data length.
        /// </summary>
        /// <param name="opCode">The OpCode.</param>
        /// <param name="wData">The write data.</param>
        /// <param name="startAdd">The start address.</param>
        /// <param name="readLen">The read length.</param>
        /// <returns>The isSuccess of Write flow.</returns>
        public bool RunPagerWrite(PP_OperateCode opCode, byte[] wData, string startAdd, string readLen)
        {
            // Same flow as RunPagerWrite(opCode, wData), except that BeginPP picks the handshake
            // by opcode and the start frame carries the hex address window.
            bool isSuccess = false;

            WriteData = new byte[wData.Length];
            Array.Copy(wData, WriteData, wData.Length);

            isSuccess = BeginPP(opCode, startAdd, readLen);

            if (isSuccess)
            {
                isSuccess &= WriteDataTransmission(wData, opCode);
            }

            timerMaximum = 500;
            if (isSuccess)
            {
                isSuccess &= CompleteWrite();
            }
            else
            {
                communicationCount--;
            }

            return isSuccess;
        }
        #endregion

        #region CompleteWrite

        /// <summary>
        /// Completes the write.
        /// </summary>
        /// <param name="opCode">The op code.</param>
        public bool CompleteWrite(PP_OperateCode opCode)
        {
            // Calls Initial, then sends a 16-byte Complete frame (status 0x10, body 00 00, CRC)
            // and requires an exact 16-byte echo carrying opCode's opcode row with status 0x20 and
            // the same zero body. The sequence is whatever the last chunk left.
            bool isSuccess = false;

            int crcValue = 0;

            byte[] writeData;
            byte[] confirmData;

            int oc = (int)PP_OperateCode.Complete;
            int length = 0;

            Initial();
            timerMaximum = 1000;


            length = (headerLength + 2 + 2);
            writeData = new byte[length];
            HeaderCode(ref writeData, oc, sequenceCount, 2, 0x10);

            writeData[headerLength] = 0;
            writeData[13] = 0;

            crcValue = Global.ByteArrayCRC(writeData, headerLength, 2);
            writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);

            //
            confirmData = new byte[length];
            oc = (int)opCode;
            HeaderCode(ref confirmData, oc, sequenceCount, 2, 0x20);

            confirmData[headerLength] = 0;
            confirmData[13] = 0;

            confirmData[14] = 0;

            crcValue = Global.ByteArrayCRC(confirmData, headerLength, 2);
            confirmData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            confirmData[length - 1] = Convert.ToByte((crcValue) & 0xFF);

            //
            isSuccess = CheckData(confirmData, writeData, requestMaximum);

            return isSuccess;
        }


        /// <summary>
        /// Resets;
        /// </summary>
        /// <returns>
        ///   <c>true</c> if yes reset the firmware updata protocol; otherwise, <c>false</c>.
        /// </returns>
        public bool Reset()
        {
            // Sends the FirmwareUpdate_Complete frame (opcode row 03 00 F6, body 00 00 00, status
            // 0x10) after Initial and requires the same frame back with status 0x20; it keeps the
            // current sequenceCount.
            bool isSuccess = false;

            int crcValue = 0;

            byte[] writeData;
            byte[] confirmData;

            int oc = (int)PP_OperateCode.FirmwareUpdate_Complete;
            int length = 0;

            Initial();
            timerMaximum = 1000;


            length = (headerLength + 2 + 2 + 1);
            writeData = new byte[length];
            HeaderCode(ref writeData, oc, sequenceCount, 3, 0x10);

            writeData[headerLength] = 0x00;
            writeData[13] = 0x00;
            writeData[14] = 0x00;

            crcValue = Global.ByteArrayCRC(writeData, headerLength, 3);
            writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);

            //
            confirmData = new byte[length];
            HeaderCode(ref confirmData, oc, sequenceCount, 3, 0x20);

            confirmData[headerLength] = 0x00;
            confirmData[13] = 0x00;
            confirmData[14] = 0x00;


            crcValue = Global.ByteArrayCRC(confirmData, headerLength, 3);
            confirmData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            confirmData[length - 1] = Convert.ToByte((crcValue) & 0xFF);

            //
            isSuccess = CheckData(confirmData, writeData, requestMaximum);

            return isSuccess;
        }
        #endregion

        #region CPS Handshark

        /// <summary>
        /// CPS Handshake process.
        /// </summary>
        /// <param name="updateType">The update Type ("Firmware", "PPS" or "Version").</param>
        /// <returns>
        ///   <c>true</c> if yes handshake with G1; otherwise, <c>false</c>.
        /// </returns>
        public bool CPSHandShake(string updateType)
        {
            // updateType selects body byte 14 and the expected ack body: "Firmware" sends 0x06 and
            // expects 00 02 06, "PPS" sends 0x02 and expects 00 02 10, and "Version" sends 0x06
            // and expects 00 00 06. The comparison is case-sensitive, and any other string sends
            // 0x00 and expects an all-zero body. The sequence resets to 1 and each attempt waits
            // up to 1000 ms.
            bool isSuccess = false;

            int crcValue = 0;
            sequenceCount = 1;
            Initial();
            timerMaximum = 1000;

            byte[] writeData;
            byte[] confirmData;
            int length = 0;
            int opIndex = 0; //Bitap index

            length = (headerLength + 1 + 2 + 2);
            writeData = new byte[length];
            HeaderCode(ref writeData, opIndex, sequenceCount, 3, 0x10);
            //
            writeData[headerLength] = 0;
            writeData[13] = 0; //enter hand shake mode
            //
            if ("Firmware" == updateType) // Firmware 0x06
            {
                writeData[14] = 0x06; //enter hand shake mode
            }
            else if ("PPS" == updateType) // PPS 0x02
            {
                writeData[14] = 0x02; //enter hand shake mode
            }
            else if ("Version" == updateType) // Version 0x06
            {
                writeData[14] = 0x06; //enter hand shake mode
            }
            crcValue = Global.ByteArrayCRC(writeData, headerLength, 3);
            writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
            //
            confirmData = new byte[length];
            HeaderCode(ref confirmData, opIndex, sequenceCount, 3, 0x20);
            if ("Firmware" == updateType) // Firmware 0x06
            {
                confirmData[headerLength] = 0x00;
                confirmData[13] = 0x02; //data[10] Determine the operation response checking who
                confirmData[14] = 0x06; //data[11]
            }
            else if ("PPS" == updateType) // PPS 0x02
            {
                confirmData[headerLength] = 0x00;
                confirmData[13] = 0x02; //data[10] Determine the operation response checking who
                confirmData[14] = 0x10; //data[11]
            }
            else if ("Version" == updateType) // Version 0x06
            {
                confirmData[headerLength] = 0x00;
                confirmData[13] = 0x00; //data[10]
                confirmData[14] = 0x06; //data[11]
            }

            crcValue = Global.ByteArrayCRC(confirmData, headerLength, 3);
            confirmData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            confirmData[length - 1] = Convert.ToByte((crcValue) & 0xFF);
            //
            isSuccess = CheckData(confirmData, writeData, requestMaximum);

            return isSuccess;
        }
        #endregion

        #region ReadVersion

        /// <summary>
        /// Reads the bootloader version.
        /// </summary>
        public string ReadBootloaderVersion()
        {
            // Version handshake, then one 17-byte query with body 00 00 06 whose reply must be 26
            // bytes. ByteArrayToHexString gives two characters per byte, so Substring(28, 20)
            // selects reply bytes 14–23, which are converted back to ASCII text; "Error" is
            // returned when the query fails.
            bool isSuccess = false;


            isSuccess = CPSHandShake("Version");


            int oc = (int)PP_OperateCode.ReadBootloaderVersion;
            byte data12 = 0x00;
            byte data13 = 0x00;
            byte data14 = 0x06;
            // 12 + 2 + 10 + 2 = 26 bytes: the header, two leading body bytes, ten text bytes and
            // the CRC.
            int transNum = headerLength + 2 + 10 + 2; // Full string = "Bootloader Version: xxxxxxxxxxxxxxxxxxxx"

            isSuccess = OnceCommand_WriteRead(isSuccess, oc, 
            data12, data13, data14, transNum);

            if (isSuccess)
            {
                String totalData = Global.ByteArrayToHexString(ReadData);
                String version = " Bootloader Version: " + Global.HexString2Ascii(totalData.Substring(28, 20));
                return version;
            }
            else
            {
                return "Error";
            }
        }

        /// <summary>
        /// Reads the bootloader checksum.
        /// </summary>
        /// <returns>The Bootloader Checksum</returns>
        public string ReadBootloaderChecksum()
        {
            // No handshake precedes this query, so it relies on an earlier one and uses the
            // sequence that step left. The 20-byte reply's bytes 14–17 are shown as eight hex
            // digits, not converted to ASCII.
            bool isSuccess = false;


            int oc = (int)PP_OperateCode.ReadBootloaderChecksum;
            byte data12 = 0x00;
            byte data13 = 0x00;
            byte data14 = 0x06;
            int transNum = headerLength + 2 + 4 + 2; // Full string = "Bootloader Checksum: xxxxxxxx"

            isSuccess = OnceCommand_WriteRead(isSuccess, oc,
            data12, data13, data14, transNum);

            if (isSuccess)
            {
                String totalData = Global.ByteArrayToHexString(ReadData);
                String checksum = "Bootloader Checksum: " + totalData.Substring(28, 8);
                return checksum;
            }
            else
            {
                return "Error";
            }
        }

        /// <summary>
        /// Reads the Gsm version.
        /// </summary>
        /// <returns>The Gsm Version.</returns>
        public string ReadGSMVersion()
        {
            // After the PPS handshake this bypasses CheckData and Verify: it writes a bare 12-byte
            // header whose length field says 3 but carries no body, waits 300 ms, then reads the
            // reply header and the announced body straight from the port.
            bool isSuccess = false;


            isSuccess = CPSHandShake("PPS");


            int oc = (int)PP_OperateCode.ReadGSMVersion;
            if (isSuccess)
            {
                 int length = headerLength;

                //
                Initial();
                timerMaximum = 1000;

                byte[] writeData = new byte[length];

                HeaderCode(ref writeData, oc, sequenceCount, 3, 0x10);

                sp.DiscardInBuffer();
                sp.DiscardOutBuffer();
                sp.Write(writeData, 0, length);
                Thread.Sleep(300);

                byte[] readGSMData = new byte[length];
                sp.Read(readGSMData, 0, length);

                string totalReceiveData = Global.ByteArrayToHexString(readGSMData);
                // Hex characters 12–15 are header bytes 6–7, the reply's body length; two more
                // bytes are added for the CRC. Example: a length field of 000C gives dataLength
                // 14.
                string sourceData = totalReceiveData.Substring(headerLength, 4);
                int dataLength = Int32.Parse(sourceData, System.Globalization.NumberStyles.HexNumber) + 2;
                byte[] bodyData = new byte[dataLength];

                sp.Read(bodyData, 0, dataLength);

                // Starting at character 4 and taking dataLength × 2 − 8 characters keeps body
                // bytes 2 through dataLength − 3: with dataLength 14 that is bytes 2–11, dropping
                // the two leading body bytes and the two CRC bytes before the ASCII conversion.
                String gsmVersion = "GSM Ver.: " + Global.HexString2Ascii(Global.ByteArrayToHexString(bodyData).Substring(4, (dataLength * 2) - 8));
                if (bodyData.Length == 0)
                {
                    return "Error";
                }
                else
                {
                    return gsmVersion ;
                }
            }
            else
            {
                return "Error";
            }
        }

        /// <summary>
        /// Reads the Bluetooth version.
        /// </summary>
        /// <returns>The Bluetooth Version.</returns>
        public string ReadBlueToothVersion()
        {
            // PPS handshake, then a query with body 00 00 02 and a 26-byte reply; bytes 14–23
            // become ASCII text with every '?' removed.
            bool isSuccess = false;


            isSuccess = CPSHandShake("PPS");


            int oc = (int)PP_OperateCode.ReadBlueToothVersion;
            byte data12 = 0x00;
            byte data13 = 0x00;
            byte data14 = 0x02;
            int transNum = headerLength + 2 + 10 + 2; // Full string = "BT Ver.: xxxxxxxxxxxxxxxxxxxx"

            isSuccess = OnceCommand_WriteRead(isSuccess, oc,
            data12, data13, data14, transNum);

            if (isSuccess)
            {
                String totalData = Global.ByteArrayToHexString(ReadData);
                String version = "BT Ver.: " + Global.HexString2Ascii(totalData.Substring(28, 20)).Replace("?",""); // Remove '?'
                return version;
            }
            else
            {
                return "Error";
            }
        }

        /// <summary>
        /// Reads the G1 and booloader Version.
        /// </summary>
        /// <returns>The G1 and booloader Version.</returns>
        public String ReadG1AndBootloaderVersion()
        {
            // 12 + 2 + 9 + 10 + 2 = 35 bytes; hex characters 28–45 are bytes 14–22 (nine bytes of
            // G1 text) and characters 46–65 are bytes 23–32 (ten bytes of bootloader text).
            bool isSuccess = false;


            isSuccess = CPSHandShake("PPS");


            int oc = (int)PP_OperateCode.ReadG1AndBootloaderVersion;
            byte data12 = 0x00;
            byte data13 = 0x00;
            byte data14 = 0x02;
            int transNum = headerLength + 2 + 9 + 10 + 2; // Full string = "G1 Ver.: xxxxxxxxxxx BLD Ver.: xxxxxxxxxxxxxxxxxxxx"


            isSuccess = OnceCommand_WriteRead(isSuccess, oc,
            data12, data13, data14, transNum);

            if (isSuccess)
            {
                String totalData = Global.ByteArrayToHexString(ReadData);
                String version = "G1 Ver.: " + Global.HexString2Ascii(totalData.Substring(28, 18)) + " BLD Ver.: " + Global.HexString2Ascii(totalData.Substring(46, 20));
                return version;
            }
            else
            {
                return "Error";
            }
        }

        /// <summary>
        /// Reads the G1 and Bootloader Checksum.
        /// </summary>
        /// <returns>The G1 and Bootloader Checksum.</returns>
        public String ReadG1AndBootloaderChecksum()
        {
            // No handshake precedes this query; the 24-byte reply's bytes 14–17 and 18–21 are
            // shown as two eight-digit hex values.
            bool isSuccess = false;


            int oc = (int)PP_OperateCode.ReadG1AndBootloaderChecksum;
            byte data12 = 0x00;
            byte data13 = 0x00;
            byte data14 = 0x02;
            int transNum = headerLength + 2 + 4 + 4 + 2; // Full string = "G1 Checksum: xxxxxxxx BLD Checksum: xxxxxxxx"


            isSuccess = OnceCommand_WriteRead(isSuccess, oc,
            data12, data13, data14, transNum);

            if (isSuccess)
            {
                String totalData = Global.ByteArrayToHexString(ReadData);
                String checksum = "G1 Checksum: " + totalData.Substring(28, 8) + " BLD Checksum: " + totalData.Substring(36, 8);
                return checksum;
            }
            else
            {
                return "Error";
            }
        }



        //
        //==============================================
        //

        /// <summary>
        /// Completes the write 2.
        /// </summary>
        /// <returns></returns>
        public bool CompleteWrite()
        {
            // Completion without waiting: sends a 16-byte Complete frame (status 0x10, body =
            // communicationCount, CRC), reads no reply, clears flg_Process and returns true, so a
            // write's outcome rests on the chunk acks.
            bool isSuccess = true;

            int crcValue = 0;

            byte[] writeData;

            int oc = (int)PP_OperateCode.Complete;
            int length = 0;

            //Normal Mode Command
            length = (headerLength + 2 + 2);
            writeData = new byte[length];
            bodyLength = 2;
            HeaderCode(ref writeData, oc, sequenceCount, bodyLength, 0x10);

            writeData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0xFF);
            writeData[13] = Convert.ToByte((communicationCount) & 0xFF);

            crcValue = Global.ByteArrayCRC(writeData, headerLength, 2);
            writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);

            #region a

            sp.DiscardInBuffer();
            sp.DiscardOutBuffer();
            sp.Write(writeData, 0, writeData.Length);

            #endregion

            flg_Process = false;

            return isSuccess;
        }



        /// <summary>
        /// Write data transmission.
        /// </summary>
        /// <param name="wData">The write data.</param>
        /// <param name="opCode">The PP Operation Code</param>
        /// <returns></returns>
        public bool WriteDataTransmission(byte[] wData, PP_OperateCode opCode)
        {
            // Sends wData in chunks of up to 128 bytes, one frame each: the Continue opcode row
            // (00 20 00), status 0x00, a body of communicationCount plus the chunk, and a CRC over
            // the body. Each chunk must be answered by a bare 12-byte header with opCode's opcode
            // row, the same sequence, body length 0 and status 0x40, through CheckData with up to
            // three verified attempts. writePacketCount rises after every chunk, and the loop
            // stops at the first unacknowledged chunk.
            bool isSuccess = false;

            int crcValue = 0;
            byte[] data;
            byte[] confirmData;

            bool sendFlag = true;
            int length = 0;
            int transmissionMaximum = TransmissionMaximum;
            int oc = (int)PP_OperateCode.Continue;
            TransmissionCount = 0;

            while (sendFlag)
            {
                sequenceCount++;
                // Sizing: 300 bytes go as 128 (sequence 2), 128 (sequence 3) and 44 (sequence 4).
                // With 256 bytes the third pass finds 0 and returns true at once, after
                // sequenceCount has stepped to 4. An empty array returns true without sending
                // anything.
                if ((TransmissionCount + TransmissionMaximum) <= wData.Length)
                {
                    transmissionMaximum = TransmissionMaximum;
                }
                else
                {
                    transmissionMaximum = wData.Length % TransmissionMaximum;
                    sendFlag = false;

                    if (transmissionMaximum == 0)
                    {
                        isSuccess = true;
                        return isSuccess;
                    }
                }

                #region a
                oc = (int)PP_OperateCode.Continue; //continue
                // Frame size is 12 + 2 + n + 2, e.g. 144 bytes with body length 130 for a full
                // chunk.
                length = headerLength + 2 + transmissionMaximum + 2;
                data = new byte[length];
                bodyLength = (ushort)(transmissionMaximum + 2);
                HeaderCode(ref data, oc, sequenceCount, bodyLength, 0x00);

                //
                data[headerLength] = Convert.ToByte((communicationCount >> 8) & 0xFF);
                data[13] = Convert.ToByte((communicationCount) & 0xFF);

                //
                Array.Copy(wData, TransmissionCount, data, 14, transmissionMaximum);

                crcValue = Global.ByteArrayCRC(data, headerLength, transmissionMaximum + 2);
                data[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
                data[length - 1] = Convert.ToByte((crcValue) & 0xFF);

                length = headerLength;
                oc = (int)opCode;
                confirmData = new byte[length];
                HeaderCode(ref confirmData, oc, sequenceCount, 0, 0x40);

                //Send..
                isSuccess = CheckData(confirmData, data, 3);
                TransmissionCount += TransmissionMaximum;
                writePacketCount++;
                if (isSuccess == false)
                {
                    sendFlag = false;
                    //不一樣 not the same
                    break;
                }

                #endregion
            }

            return isSuccess;
        }
        #endregion

        #region Verify [Check Receive Date & Operation]
        /// <summary>
        /// Verify the specified Bytes.
        /// </summary>
        /// <param name="bytes">The Data bytes.</param>
        /// <returns>
        ///   <c>true</c> if success verification; otherwise, <c>false</c>.
        /// </returns>
        public bool Verify(byte[] bytes)
        {
            // Polls like Verify(int), but once a pass finds nothing pending and the count equals
            // bytes.Length it compares the whole reply with the expected frame. A match sets
            // ReadData and Success; a mismatch stores the reply in ReadData, sets DataFail and
            // turns the first differing index into Errorcode. There is no over-length test, so a
            // reply longer than expected never matches the count and ends by timeout. timerMaximum
            // is used as the caller left it.
            bool isSuccess = false;

            stw_request.Reset();
            stw_request.Start();
            while (flg_Process)
            {
                int diff = Convert.ToInt32(stw_request.Elapsed.TotalMilliseconds);
                int bufferRead = sp.BytesToRead;

                if (bufferRead > 0)
                {
                    byte[] bufferData = new byte[bufferRead];
                    sp.Read(bufferData, 0, bufferRead);
                    for (int i = 0; i < bufferData.Length; i++)
                    {
                        totalReceiveBuffer.Add(bufferData[i]);
                    }
                }
                else
                {
                    if (totalReceiveBuffer.Count == bytes.Length)
                    {
                        byte[] confirmData = totalReceiveBuffer.ToArray();

                        if (Global.ByteArraysCompare(bytes, confirmData))
                        {
                            isSuccess = true;
                            PP_Exception = GeneralProtocol.TransferException.Success;
                            ReadData = confirmData;

                            Debug.WriteLine("++++++++++++++++            Success");
                        }
                        else
                        {
                            isSuccess = false;
                            //不一樣
                            int errIndex = 0;
                            for (int idx = 0; idx < bytes.Length; idx++)
                            {
                                if (confirmData[idx] != bytes[idx])
                                {
                                    errIndex = idx;
                                    break;
                                }
                            }

                            // The index follows the header layout: 0 (marker) gives
                            // CPSVerFlagDifferent, 1–3 the opcode, 4–5 the sequence, 6–7 the body
                            // length, 8–9 AckSequenceIDDifferent, 10 the status, 11
                            // ChecksumDifferent, 12–13 SessionIDDifferent, the final byte
                            // CRCDifferent, and any other position DataError.
                            if (errIndex == 0)
                            {
                                Errorcode = (int)PP_ErrorIndex.CPSVerFlagDifferent;
                            }
                            else if (errIndex <= 3)
                            {
                                Errorcode = (int)PP_ErrorIndex.OpcodeDifferent;
                            }
                            else if (errIndex <= 5)//15
                            {
                                Errorcode = (int)PP_ErrorIndex.SequenceIDDifferent;
                            }
                            else if (errIndex <= 7) //16
                            {
                                Errorcode = (int)PP_ErrorIndex.BodyDataLengthDifferent;
                            }
                            else if (errIndex <= 9) //17
                            {
                                Errorcode = (int)PP_ErrorIndex.AckSequenceIDDifferent;
                            }
                            else if (errIndex == 10) //
                            {
                                //Session
                                switch (Convert.ToByte((confirmData[10] % 0x10)))
                                {
                                    case 1:
                                        Errorcode = (int)PP_ErrorIndex.CheckSumError;
                                        break;

                                    case 2:
                                        Errorcode = (int)PP_ErrorIndex.CRCError;
                                        break;

                                    case 3:
                                        Errorcode = (int)PP_ErrorIndex.EEPROM_ReadWriteError;
                                        break;

                                    case 4:
                                        Errorcode = (int)PP_ErrorIndex.UART_TimeOut;
                                        break;

                                    case 5:
                                        Errorcode = (int)PP_ErrorIndex.DownloadError;
                                        break;

                                    case 6:
                                        Errorcode = (int)PP_ErrorIndex.FlashReadWriteError;
                                        break;

                                    case 7:
                                        Errorcode = (int)PP_ErrorIndex.PasswordError;
                                        break;

                                    case 8:
                                        Errorcode = (int)PP_ErrorIndex.NoOpcodeError;
                                        break;

                                    case 9:
                                        Errorcode = (int)PP_ErrorIndex.BusyError;
                                        break;

                                    case 10:
                                        Errorcode = (int)PP_ErrorIndex.ReiterationError;
                                        break;

                                    case 11:
                                        Errorcode = (int)PP_ErrorIndex.FTMError;
                                        break;

                                    default:
                                        Errorcode = (int)PP_ErrorIndex.PacketTypeDifferent;
                                        break;
                                }
                            }
                            else if (errIndex == 11) // CRC_A //18
                            {
                                Errorcode = (int)PP_ErrorIndex.ChecksumDifferent;
                            }
                            else if ((errIndex == 12) || (errIndex == 13)) //CRC_B //19
                            {
                                Errorcode = (int)PP_ErrorIndex.SessionIDDifferent;
                            }
                            else if ((errIndex == bytes.Length) || (errIndex == (bytes.Length - 1)))
                            {
                                Errorcode = (int)PP_ErrorIndex.CRCDifferent;
                            }
                            else
                            {
                                Errorcode = (int)PP_ErrorIndex.DataError;
                            }

                            isSuccess = false;
                            ReadData = confirmData;
                            PP_Exception = GeneralProtocol.TransferException.DataFail;
                        }

                        stw_request.Stop();

                        return isSuccess;
                    }
                }

                if (diff >= timerMaximum)
                {
                    Errorcode = (int)PP_ErrorIndex.ReceivedDataTimeOut;
                    isSuccess = false;
                    PP_Exception = GeneralProtocol.TransferException.TimeOut;
                    Debug.WriteLine("++++++++++++++++            TimeOut");
                    stw_request.Stop();
                    return isSuccess;                }

                
            }

            Errorcode = (int)PP_ErrorIndex.PPCommandNonHandle;
            stw_request.Stop();
            Debug.WriteLine("++++++++++++++++            請求未處理");
            return isSuccess;
        }

        #endregion

        #region OnceCommand_WriteRead

        /// <summary>
        /// Once Command for Send Write and Read action once.
        /// </summary>
        /// <param name="success">The isSuccess of handshake process before once command.</param>
        /// <param name="opIndex">The Index(ID) of the OpCode.</param>
        /// <param name="requestData_12">The Request Data[index =12 ].</param>
        /// <param name="requestData_13">The Request Data[index =13 ].</param>
        /// <param name="requestData_14">The Request Data[index =14 ].</param>
        /// <param name="confirmDataLength">The Confirm Data Length.</param>
        private bool OnceCommand_WriteRead(bool success, int opIndex, byte requestData_12, byte requestData_13, byte requestData_14, int confirmDataLength)
        {

            // Sends a 17-byte request with the given opcode row, the current sequenceCount, status
            // 0x10, the three given body bytes and a CRC, then accepts any reply of exactly
            // confirmDataLength bytes through CheckData with up to three attempts. Content isn't
            // checked here; callers slice ReadData. The success argument is replaced by
            // CheckData's result, so the return value reflects only this exchange, and the Initial
            // call throws when the port is missing or closed.
            int crcValue = 0;
            byte[] writeData;
            int length = 17;

            Initial();
            timerMaximum = 1000;


            writeData = new byte[length];
            HeaderCode(ref writeData, opIndex, sequenceCount, 3, 0x10);

            writeData[headerLength] = requestData_12;
            writeData[13] = requestData_13;
            writeData[14] = requestData_14;

            crcValue = Global.ByteArrayCRC(writeData, headerLength, 3);
            writeData[length - 2] = Convert.ToByte((crcValue >> 8) & 0xFF);
            writeData[length - 1] = Convert.ToByte((crcValue) & 0xFF);

            //

            length = confirmDataLength;

            {
                success = CheckData(length, writeData, requestMaximum);
            }

            

            return success;
        }

        #endregion
        #endregion
    }
}
