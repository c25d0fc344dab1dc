/*
 * Drives a request and acknowledgment exchange with a pager over a serial port to read or write
 * blocks of data. Every frame starts with a 12-byte header built by HeaderCode and, when it has a
 * body, ends with a two-byte big-endian CRC over that body. A read runs BeginPP (handshake),
 * BeginPP_Read (learn the total size), ReadDataTransmission (chunks of up to 128 bytes) and
 * CompleteRead; a write runs BeginPP, BeginPP_Write (announce the size), WriteDataTransmission and
 * CompleteWrite. Initial must find an open port, and all phases share the receive buffer bBuffer,
 * the retry counter requestCount, the listening flag flg_Process and the static communication and
 * sequence counters.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO.Ports;
using System.Diagnostics;


namespace TestMenuPromptUpdate
{
    /// <summary>
    /// Per-exchange state lives in instance fields, but communicationCount and sequenceCount are
    /// static, so they are shared by every instance, including subclasses such as ProtocolManager.
    /// </summary>
    public class PagerProgramming
    {
        public enum PP_ErrorIndex
        {
            OutSide = -1,
            CheckSumError = 0,         /// CheckSum Error
            CRCError = 1,               /// CRC Error
            EEPROM_WriteError = 2,       /// EEPROM Write Error
            UART_TimeOut = 3,               /// UART time out
            DownloadError = 4,               /// Code Plug donwload Fail
            FlashError = 5
        };

        /// <summary>
        /// Each value is used as a row index into PP_OperateCodeData, so the enum order must match
        /// that table's 24 rows; TotalCommand equals the row count.
        /// </summary>
        public enum PP_OperateCode
        {
            OutSide = -1,
            None = 0,
            WriteCodePlugEEPROM,
            ReadCodePlugEEPROM,
            WriteMenuPromptFlash,
            nothing1,
            ReadMenuPromptTableFlash,
            ReadMenuPromptDataFlash,
            WriteUserGuideFlash,
            nothing2,
            ReadUserGuideTableFlash,
            ReadUserGuideDataFlash,
            WriteVoicePromptFlash,
            nothing3,
            ReadVoicePromptTableFlash,
            ReadVoicePromptDataFlash,
            WriteMusicAlertFlash,
            Continue,
            Complete,
            ReadEEPROMByAddress,
            WriteEEPROMByAddress,
            WritePagerRTCUpdate,
            ReadVoiceMsgTable,
            WritePromptTable,
            WritePromptData,

            TotalCommand
        };

        /// <summary>
        /// Outcome of the last exchange, kept in PP_Exception: Verify sets Success, DataFail or
        /// TimeOut, the CheckData loops set OverMaxRequest when attempts run out, and Initial sets
        /// DeviceFail.
        /// </summary>
        public enum TransferException
        {
            OutSide = -1,
            Success = 0x00,
            DataFail,
            NoResponse,
            DeviceFail,
            TimeOut,
            OverMaxRequest,
            NoProcess
        }

        public enum ProgressStatus
        {
            BeginPagerProgramming = 0,
            DataTransmission,
            FinishCommunication
        }

        /// <summary>
        /// Size of every frame header; bodies start at this offset, and every CRC in this class is
        /// computed from it.
        /// </summary>
        const int headerLength = 12;
        /// <summary>
        /// Static, so it is shared by all instances; BeginPP_Read and BeginPP_Write each increment
        /// it once and write it into bytes 12–13 of their frames. As a ushort it wraps from 65535
        /// to 0.
        /// </summary>
        public static ushort communicationCount = 0;
        /// <summary>
        /// Static frame sequence number written to header bytes 4–5. Each phase resets it to 1, and
        /// the chunk loops increment it before every chunk, so CompleteRead and CompleteWrite reuse
        /// the number of the last chunk.
        /// </summary>
        public static ushort sequenceCount = 0;

        /// <summary>
        /// Holds the last reply accepted by a Verify method, then the joined payload after
        /// ReadDataTransmission; the CheckData loops set it to null when attempts run out.
        /// </summary>
        private byte[] readData;

        public byte[] ReadData
        {
            get { return readData; }
            set { readData = value; }
        }
        /// <summary>
        /// Port used for all traffic; Initial throws unless it is set and open.
        /// </summary>
        protected SerialPort serialDevice = null;
        /// <summary>
        /// Three opcode bytes copied into header bytes 1–3, indexed by the PP_OperateCode value.
        /// Row 0 (None) is all zeros and is what the BeginPP handshake sends; row 16 is Continue
        /// and row 17 is Complete.
        /// </summary>
        private byte[][] PP_OperateCodeData = new byte[][] 

        {
            new byte[3],
            new byte[3] { 0x01, 0x00, 0x01 },
            new byte[3] { 0x01, 0x00, 0x02 },
            new byte[3] { 0x01, 0x00, 0x03 },
            new byte[3] { 0x01, 0x00, 0x04 },
            new byte[3] { 0x01, 0x00, 0x05 },
            new byte[3] { 0x01, 0x00, 0x06 },
            new byte[3] { 0x01, 0x00, 0x07 },
            new byte[3] { 0x01, 0x00, 0x08 },
            new byte[3] { 0x01, 0x00, 0x09 },
            new byte[3] { 0x01, 0x00, 0x0A },
            new byte[3] { 0x01, 0x00, 0x0B },
            new byte[3] { 0x01, 0x00, 0x0C },
            new byte[3] { 0x01, 0x00, 0x0D },
            new byte[3] { 0x01, 0x00, 0x0E },
            new byte[3] { 0x01, 0x00, 0x15 },
            new byte[3] { 0x00, 0x20, 0x00 },
            new byte[3] { 0x00, 0x20, 0x01 },
            new byte[3] { 0x01, 0x00, 0x11 },
            new byte[3] { 0x01, 0x00, 0x10 },
            new byte[3] { 0x01, 0x01, 0x01 },
            new byte[3] { 0x01, 0x00, 0x18 },
            new byte[3] { 0x01, 0x00, 0x19 },
            new byte[3] { 0x01, 0x00, 0x1A },
        };

        private byte[] PP_ErrorStatus = new byte[6]{0x51,0x52,0x53,0x54,0x55,0x56};

        /// <summary>
        /// Upper bound for requestCount in every CheckData loop, so a frame is sent at most three
        /// times.
        /// </summary>
        private readonly int requestMaximum = 3;
        /// <summary>
        /// Attempts used by the current CheckData loop; CheckData resets it to 0, and the Verify
        /// methods increment it on each failed attempt.
        /// </summary>
        private int requestCount = 0;        
        /// <summary>
        /// Verify only listens while this is true; Initial sets it, and CompleteRead and
        /// CompleteWrite clear it.
        /// </summary>
        private bool flg_Process = false;
        /// <summary>
        /// Receive accumulator shared by both Verify methods; they append to it without clearing,
        /// so every caller clears it after Verify returns.
        /// </summary>
        List<Byte> bBuffer = new List<Byte>();
        /// <summary>
        /// Measures the silence since the last received bytes; the Verify methods restart it on
        /// each arrival.
        /// </summary>
        Stopwatch stw_request = new Stopwatch();
        /// <summary>
        /// Inactivity limit in milliseconds for Verify(byte[]); Verify(int) overwrites it with 500
        /// on entry.
        /// </summary>
        uint timerMaximum = 500;
        /// <summary>
        /// Copy of the caller's write data; BeginPP_Write reads its length, so RunPagerWrite or
        /// RunPagerRTCUpdate must set it first.
        /// </summary>
        byte[] WriteData = null;
        /// <summary>
        /// Shared scratch value that several methods set just before passing it to HeaderCode and
        /// the CRC.
        /// </summary>
        ushort bodyLength = 0;

        /// <summary>
        /// Total payload size of the current transfer: taken from the device reply in BeginPP_Read,
        /// or from WriteData in BeginPP_Write.
        /// </summary>
        int TransmissionDataLength = 0;
        /// <summary>
        /// Largest payload carried by a single chunk frame.
        /// </summary>
        private readonly int TransmissionMaximum = 128;
        /// <summary>
        /// Payload bytes handled so far by the current chunk loop.
        /// </summary>
        int TransmissionCount = 0;

        public TransferException PP_Exception = TransferException.OutSide;
   

        public PagerProgramming()
        {
        }

        /// <summary>
        /// Only stores the caller's SerialPort reference; the port is neither opened nor checked
        /// here.
        /// </summary>
        public PagerProgramming(ref SerialPort sp)
        {
            serialDevice = sp;
        }

        public void SetSerialPort(ref SerialPort sp)
        {
            serialDevice = sp;
        }        

        /// <summary>
        /// Required at the start of every phase: when the port is null or closed it sets DeviceFail
        /// and throws. Otherwise it arms flg_Process, resets requestCount and bodyLength, and drops
        /// stale bytes from both port buffers; bBuffer is not touched here.
        /// </summary>
        public void Initial()
        {
            if (serialDevice == null || serialDevice.IsOpen == false)
            {
                PP_Exception = TransferException.DeviceFail;
                throw new Exception("Serial Port Fail");
            }

            flg_Process = true;
            requestCount = 0;
            bodyLength = 0;
            serialDevice.DiscardInBuffer();
            serialDevice.DiscardOutBuffer();
        }

        /// <summary>
        /// Fills the first 12 bytes of data: 0x08, the three opcode bytes of row opIndex, sequence
        /// and bodyLength each big-endian, two zero bytes, the status byte, and finally
        /// Global.CheckSum(data, 0, 11) in byte 11, so the checksum is taken only after every
        /// earlier byte is set. Example: sequence 2 and bodyLength 130 give bytes 4–7 = 00 02 00
        /// 82. The array must hold at least 12 bytes.
        /// </summary>
        private void HeaderCode(ref byte[] data,int opIndex,ushort sequence,ushort bodyLength,byte status)
        {
            data[0] = 0x08;
            Array.Copy(PP_OperateCodeData[opIndex], 0, data, 1, 3);

            data[4] = Convert.ToByte((sequence >> 8) & 0x00FF);
            data[5] = Convert.ToByte(sequence & 0x00FF);
            data[6] = Convert.ToByte((bodyLength >> 8) & 0x00FF);
            data[7] = Convert.ToByte(bodyLength & 0x00FF);
            data[8] = data[9] = 0;
            data[10] = status;
            data[11] = Global.CheckSum(data, 0, 11);
        }
        /// <summary>
        /// Pager Commuication
        /// </summary>
        /// <param name="opCode"></param>
        /// <param name="BussinessCode"></param>
        /// <returns></returns>
        public bool BeginPP(PP_OperateCode opCode,int BussinessCode)
        {
            bool returnValue = false;
            int crcValue = 0;
            byte[] tempData = null, confirmData = null;
            int opIndex = (int)opCode;
            int dataSize = 0,
                indexComand = 0;

            // The handshake always uses sequence 1, and Initial throws before any byte is sent if
            // the port is not open.
            sequenceCount = 1;
            Initial();

            timerMaximum = 1000;
            // 17 bytes = 12-byte header + 3-byte body + 2-byte CRC; both handshake frames have
            // this size.
            dataSize = 17;
            confirmData = new byte[dataSize];
            // The frame sent to the device uses opcode row 0 (indexComand) with status 0x10.
            HeaderCode(ref confirmData,indexComand, sequenceCount, 0x03, 0x10);
            confirmData[headerLength] = 0x00;
                       
            // Byte 14 of the sent body depends on BussinessCode: 1 gives 0x12, any other value
            // gives 0x02; bytes 12 and 13 stay zero.
            if (BussinessCode == 1)
            {
                confirmData[14] = 0x12;
            }
            else
            {
                confirmData[14] = 0x02;
            }
            
            // CRC over the three body bytes from offset 12, stored big-endian in the last two
            // bytes.
            crcValue = Global.ByteArrayCRC(confirmData, headerLength, 0x03);
            confirmData[dataSize - 2] = Convert.ToByte((crcValue >> 8) & 0x00FF);
            confirmData[dataSize - 1] = Convert.ToByte(crcValue & 0x00FF);

            // The reply the device must send back exactly: the same header with status 0x20, body
            // 00 02 10, and that body's CRC.
            tempData = new byte[dataSize];
            HeaderCode(ref tempData, indexComand, sequenceCount, 0x03, 0x20);
            tempData[13] = 0x02;
            tempData[14] = 0x10;
            crcValue = Global.ByteArrayCRC(tempData, headerLength, 0x03);
            tempData[dataSize - 2] = Convert.ToByte((crcValue >> 8) & 0x00FF);
            tempData[dataSize - 1] = Convert.ToByte(crcValue & 0x00FF);

            // Sends confirmData and compares the reply byte for byte with tempData, for up to
            // three attempts.
            returnValue = CheckData(tempData, confirmData, requestMaximum);            

            // After the handshake, work is dispatched by direction. Codes not listed (None, the
            // nothing values, Continue, Complete, WriteEEPROMByAddress) return the handshake
            // result without further traffic.
            if (returnValue == true)
            {
                switch(opCode)
                {
                    case PP_OperateCode.WriteCodePlugEEPROM:
                    case PP_OperateCode.WriteMenuPromptFlash:
                    case PP_OperateCode.WriteUserGuideFlash:
                    case PP_OperateCode.WriteVoicePromptFlash:
                    case PP_OperateCode.WriteMusicAlertFlash:
                    case PP_OperateCode.WritePagerRTCUpdate:
                    case PP_OperateCode.WritePromptTable:
                    case PP_OperateCode.WritePromptData:
                        returnValue = BeginPP_Write(opCode);
                        break; 
       
                    case PP_OperateCode.ReadCodePlugEEPROM:
                    case PP_OperateCode.ReadMenuPromptTableFlash:
                    case PP_OperateCode.ReadMenuPromptDataFlash:
                    case PP_OperateCode.ReadUserGuideTableFlash:
                    case PP_OperateCode.ReadUserGuideDataFlash:
                    case PP_OperateCode.ReadEEPROMByAddress:
                    case PP_OperateCode.ReadVoiceMsgTable:
                        returnValue = BeginPP_Read(opCode);
                        break;

                case PP_OperateCode.ReadVoicePromptTableFlash:
                case PP_OperateCode.ReadVoicePromptDataFlash:
                        returnValue = BeginPP_Read(opCode);
                        break;
                }
                
            }
            else
            {
                LogManager.SendError("Entry Pager Program Fail", GetType());
            }

            return returnValue;
        }

        /// <summary>
        /// Read Command Command
        /// </summary>
        /// <param name="opCode"></param>
        /// <returns></returns>
        public bool BeginPP_Read(PP_OperateCode opCode)
        {
            bool returnValue = false;
            int crcValue = 0;
            byte[] commandData, confirmData;
            int opIndex = (int)opCode;
            int dataSize = 0;

            // Each read phase restarts the sequence at 1 and takes a new communicationCount value,
            // which both the request and the expected reply carry.
            sequenceCount = 1;
            communicationCount++;
            Initial();           
            timerMaximum = 1000;

            switch (opCode)
            {
                case PP_OperateCode.ReadCodePlugEEPROM:
                case PP_OperateCode.ReadMenuPromptTableFlash:
                case PP_OperateCode.ReadMenuPromptDataFlash:
                case PP_OperateCode.ReadUserGuideTableFlash:
                case PP_OperateCode.ReadUserGuideDataFlash:
                case PP_OperateCode.ReadVoicePromptTableFlash:
                case PP_OperateCode.ReadVoicePromptDataFlash:
                case PP_OperateCode.ReadEEPROMByAddress:
                case PP_OperateCode.ReadVoiceMsgTable:
                    // 24 bytes = 12 header + 10 body + 2 CRC. The body holds communicationCount in
                    // bytes 12–13 and zeros elsewhere, except byte 20 = 0x0B for
                    // ReadEEPROMByAddress.
                    dataSize = 24;
                    commandData = new byte[dataSize];
                    bodyLength = 0x0A;
                    HeaderCode(ref commandData, opIndex, sequenceCount, bodyLength, 0x10);
                    commandData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0x00FF);
                    commandData[13] = Convert.ToByte(communicationCount & 0x00FF);

                    if (opCode == PP_OperateCode.ReadEEPROMByAddress) commandData[20] = 0x0B;

                    crcValue = Global.ByteArrayCRC(commandData, headerLength, bodyLength);
                    commandData[dataSize - 2] = Convert.ToByte((crcValue >> 8) & 0x00FF);
                    commandData[dataSize - 1] = Convert.ToByte(crcValue & 0x00FF);



                    // Only the first 15 bytes of this expected frame are compared: the header with
                    // status 0x20, the count and a zero byte. The full reply is 21 bytes = 12
                    // header + 7 body + 2 CRC.
                    dataSize = 21;
                    confirmData = new byte[dataSize];
                    HeaderCode(ref confirmData, opIndex, sequenceCount, 0x07, 0x20);
                    confirmData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0x00FF);
                    confirmData[13] = Convert.ToByte(communicationCount & 0x00FF);
                    confirmData[14] = 0x00;  

                    // The length-based CheckData accepts any 21-byte reply; its content is checked
                    // below.
                    returnValue = CheckData(dataSize, commandData, requestMaximum);

                    if (returnValue == true)
                    {
                        // The header, count and byte 14 must match before the size and CRC in the
                        // reply are read.
                        if (Global.ByteArraysCompare(confirmData, ReadData, 0, 15) == true)
                        {
                            short check = 0;

                            // Reply bytes 15–18 give the total payload size big-endian; for
                            // example, 00 00 01 2C gives 300, which ReadDataTransmission then
                            // fetches.
                            TransmissionDataLength = ((ReadData[15] & 0x000000FF) << 24);
                            TransmissionDataLength += (ReadData[16] & 0x000000FF) << 16;
                            TransmissionDataLength += (ReadData[17] & 0x000000FF) << 8;
                            TransmissionDataLength += ReadData[18] & 0x000000FF;

                            // CRC recomputed over the 7 body bytes and compared with reply bytes
                            // 19–20; a mismatch fails the read.
                            crcValue = Global.ByteArrayCRC(ReadData, headerLength, 0x07);

                            check = (short)(ReadData[19] << 8);
                            check += ReadData[20];

                            if (crcValue == check)
                            {
                                Array.Copy(ReadData, confirmData, dataSize);
                            }
                            else
                            {
                                LogManager.SendError("RC Fail", GetType());
                                returnValue = false;
                            }
                        }
                        else
                        {
                            // A header mismatch sets TransmissionDataLength to 0 and logs the
                            // failure.
                            TransmissionDataLength = 0;
                            LogManager.SendError("compare Data [0 ~ 14] Fail", GetType());
                        }
                    }
                    else
                    {
                        LogManager.SendError("confirm Length Fail", GetType());
                    }
                    break;
                // Write and placeholder codes do no work here and return false.
                case PP_OperateCode.WriteMenuPromptFlash:
                    break;
                case PP_OperateCode.nothing1:
                    break;
                case PP_OperateCode.WriteUserGuideFlash:
                    break;
                case PP_OperateCode.nothing2:
                    break;
                case PP_OperateCode.WriteVoicePromptFlash:
                    break;
                case PP_OperateCode.nothing3:
                    break;

            }

            return returnValue;
        }

        /// <summary>
        /// MMP Read Processing 
        /// </summary>
        /// <param name="opCode"></param>
        /// <param name="BussinessCode"></param>
        /// <returns></returns>
        public bool RunPagerRead(PP_OperateCode opCode, int BussinessCode)
        {
            bool returnValue = false;

            // Each step runs only when the step before it succeeded: handshake and size request,
            // then chunk reads, then completion.
            returnValue = BeginPP(opCode, BussinessCode);

            if (returnValue == true)
            {
                returnValue = ReadDataTransmission(opCode);
            }

            if (returnValue == true)
            {
                byte[] tmpReadData = ReadData; // Purpose : Backup ReadData Data (Verify overwrites it with the complete frame)
                returnValue &= CompleteRead(opCode);
                ReadData = tmpReadData; // Purpose : Recover ReadData Data

                // If completion fails, the payload that was already read is dropped and callers
                // get null.
                if (returnValue == false)
                {
                    ReadData = null;
                }

            }

            return returnValue;
        }

        /// <summary>
        /// Sends writeData and waits for a reply of exactly length bytes, resending after each
        /// failure. Verify increments requestCount on every failed attempt, so the loop ends after
        /// three. Attempts at or beyond number still send the frame but skip Verify and count as
        /// failures: with number 2, the third pass writes once more and then gives up.
        /// </summary>
        private bool CheckData(int length, byte[] writeData, int number)
        {            
            bool returnValue = false;
            requestCount = 0;

            while (requestCount < requestMaximum)
            {                
                // Stale bytes are dropped before each send, so an old reply cannot be taken for
                // the new one.
                serialDevice.DiscardInBuffer();
                serialDevice.DiscardOutBuffer();

                serialDevice.Write(writeData, 0, writeData.Length);
                
                if (requestCount < number)
                {                    
                    returnValue = Verify(length);
                    // Verify leaves its bytes in bBuffer, so the buffer is cleared before the next
                    // attempt or caller.
                    bBuffer.Clear();
                }
                else
                {
                    returnValue = false;
                    requestCount++;
                }
                              
                if(returnValue == true)
                {
                    break;
                }
                else
                {
                    // On the last failed attempt, ReadData is set to null and PP_Exception to
                    // OverMaxRequest.
                    if (requestCount >= requestMaximum)
                    {                        
                        returnValue = false;
                        ReadData = null;
                        stw_request.Stop();
                        PP_Exception = TransferException.OverMaxRequest;
                        LogManager.SendError("PP 超過3次請求",GetType());
                        break;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Collects bytes until the port has none waiting and exactly length bytes have arrived,
        /// then copies them into ReadData. The limit is 500 ms of silence, measured from the last
        /// arrival rather than from the start. Getting more than length bytes fails at once with
        /// DataFail; silence fails with TimeOut. Each failure increments requestCount, which the
        /// CheckData loop relies on to end.
        /// </summary>
        public bool Verify(int length)
        {
            bool returnValue = false;
            stw_request.Reset();
            stw_request.Start();

            timerMaximum = 0x01F4;
            while (flg_Process)
            {
                // wait is taken before this pass reads anything, so the timeout test below uses
                // the silence measured before any bytes read in this pass.
                int wait = Convert.ToInt32(stw_request.Elapsed.TotalMilliseconds);
                int arriveByteLength = serialDevice.BytesToRead;
                if (arriveByteLength > 0)
                {
                    var arriveBytes = new Byte[arriveByteLength];
                    
                    serialDevice.Read(arriveBytes, 0, arriveByteLength);                    
                    bBuffer.AddRange(arriveBytes);                    
                    //heartbeat timer update
                    stw_request.Reset();
                    stw_request.Start();
                }
                else
                {
                    // Success needs both an idle port and an exact length match; a shorter buffer
                    // keeps waiting.
                    if (bBuffer.Count == length)
                    {
                        returnValue = true;
                        PP_Exception = TransferException.Success;
                        ReadData = bBuffer.ToArray();
                        LogManager.SendError("[Success]", GetType());

                        stw_request.Stop();
                        break;
                    }                    
                }

                if (bBuffer.Count > length)
                {                    
                    requestCount++;
                    returnValue = false;
                    PP_Exception = TransferException.DataFail;
                    stw_request.Stop();
                    LogManager.SendError("PP 請求資料過長 : " + bBuffer.Count + " 需要長度 : " + length, GetType());
                    break;
                }
                                
                if (wait >= timerMaximum)
                {                   
                    requestCount++;
                    returnValue = false;
                    PP_Exception = TransferException.TimeOut;
                    stw_request.Stop();
                    LogManager.SendError("PP 請求延遲, 資料需要長度 : " + bBuffer.Count, GetType());
                    break;
                }
            }

                        
            // If flg_Process is already false, the loop never runs and the attempt counts as
            // failed.
            if (flg_Process == false)
            {
                stw_request.Stop();
                LogManager.SendError("PP 請求未處理, 資料需要長度 : " + bBuffer.Count, GetType());
                requestCount++;
            }


            return returnValue;
        }

        /// <summary>
        /// Fetches TransmissionDataLength bytes in chunks of up to 128 and returns them joined in
        /// ReadData. Each chunk is requested with a 12-byte header carrying the operation's opcode,
        /// status 0x40 and the next sequence number. The reply must be 12 header + 2 + chunk + 2
        /// CRC bytes long. The result is true only if every chunk passes its CRC and the total
        /// equals TransmissionDataLength, so a size of 0 returns false.
        /// </summary>
        public bool ReadDataTransmission(PP_OperateCode opCode)
        {
            bool returnValue = false;
            int crcValue = 0;
            byte[] data = new byte[headerLength];
            byte[] confirmData;
            List<Byte> transmissionBuffer = new List<Byte>();
            bool IsloopFlag = true;
            int confirmLength = 0;
            int normalTransmissionLength = TransmissionMaximum;
            int opIndex = 0;            

            TransmissionCount = 0;
            timerMaximum = 1000;
            while (IsloopFlag)
            {
                //update sequence of count
                sequenceCount++;

                //config Transmission of length               
                if ((TransmissionCount + TransmissionMaximum) <= TransmissionDataLength)                
                    normalTransmissionLength = TransmissionMaximum;
                else
                {
                    // Example with 300 bytes: the passes give 128, 128, then 300 % 128 = 44, which
                    // ends the loop. With 256 bytes the third pass computes 0, and the check below
                    // skips it.
                    normalTransmissionLength = (TransmissionDataLength % TransmissionMaximum);
                    IsloopFlag = false;
                }

                if (normalTransmissionLength != 0)
                {
                    confirmLength = headerLength;
                    confirmData = new byte[confirmLength];
                    opIndex = (int)opCode;
                    HeaderCode(ref confirmData, opIndex, sequenceCount, 0x00, 0x40);

                    opIndex = (int)PP_OperateCode.Continue;

                    confirmLength = headerLength;

                    data[0] = 0x08;
                    Array.Copy(PP_OperateCodeData[opIndex], 0, data, 1, 3);

                    data[4] = Convert.ToByte((sequenceCount >> 8) & 0x00FF);
                    data[5] = Convert.ToByte(sequenceCount & 0x00FF);
                    bodyLength = (ushort)(0x02 + normalTransmissionLength);
                    data[6] = Convert.ToByte((bodyLength >> 8) & 0x00FF);
                    data[7] = Convert.ToByte(bodyLength & 0x00FF);
                    data[11] = Global.CheckSum(data, 0, 11);

                    //calculate total of the count of read
                    int totalLength = 0;
                    // Expected reply size: 12 header + 2 + chunk + 2 CRC, which is 144 bytes for a
                    // full chunk.
                    totalLength = 14 + normalTransmissionLength + 0x02;

                    // number 2 allows two verified attempts; a third send is made but counted as a
                    // failure without reading.
                    returnValue = CheckData(totalLength, confirmData, 2);

                    if (returnValue == false)
                    {
                        LogManager.SendError("Transmission Data Fail", GetType());
                        IsloopFlag = false;
                        break;
                    }
                    else
                    {
                        byte[] arrivedata = new byte[normalTransmissionLength];
                        // The payload starts at offset 14 (0x0E), after the header and two body
                        // bytes.
                        Array.Copy(ReadData, 0x0E, arrivedata, 0, normalTransmissionLength);
                        transmissionBuffer.AddRange(arrivedata);
                        TransmissionCount += normalTransmissionLength;
                        
                        if (ReadData.Length != totalLength)
                        {                            
                            LogManager.SendError("Transmission Data Length Fail", GetType());
                            IsloopFlag = false;
                            returnValue = false;
                            break;
                        }

                        int check = 0;

                        // The last two bytes are the big-endian CRC, compared with the CRC over
                        // the body (two bytes plus the chunk) from offset 12.
                        check = (short)((ReadData[ReadData.Length - 2] & 0x00FF) << 8);
                        check += ReadData[ReadData.Length - 1] & 0x00FF;

                        crcValue = Global.ByteArrayCRC(ReadData, headerLength, normalTransmissionLength + 0x02);

                        if (check != crcValue)
                        {
                            LogManager.SendError("Transmission Data CRC Fail", GetType());
                            returnValue = false;
                            break;
                        }
                    }
                }
            }

            // ReadData is replaced by the joined payload only when every chunk arrived and the
            // byte count matches; otherwise the method returns false.
            if (returnValue == true && TransmissionCount == TransmissionDataLength)
            {
                ReadData = transmissionBuffer.ToArray();
            }
            else
            {
                returnValue = false;
            }

            LogManager.SendError("Transmission Data not success", GetType());
            
            if (TransmissionCount > TransmissionDataLength)
            {                
                LogManager.SendError("Transmission Length Fail", GetType());
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Sends one closing frame and waits once, with no retries, for the device's Complete
        /// frame. The sent header reuses the operation's opcode with status 0x40 and the sequence
        /// number of the last chunk. The expected 16-byte reply has the Complete opcode, status
        /// 0x00, communicationCount as its 2-byte body, and that body's CRC. Verify(byte[]) stores
        /// the reply in ReadData, which is why RunPagerRead saves and restores ReadData around this
        /// call.
        /// </summary>
        public bool CompleteRead(PP_OperateCode opCode)
        {
            bool returnValue = false;                                    
            int crcValue = 0;
            byte[] data = null, confirmData = null;
            int opIndex = (int)opCode;
            int dataSize = 0;
                       
            dataSize = headerLength;
            data = new byte[dataSize];
            bodyLength = 0x00;
            HeaderCode(ref data, opIndex, sequenceCount, bodyLength, 0x40);

            dataSize = 16;
            opIndex = (int)PP_OperateCode.Complete;

            confirmData = new byte[dataSize];
            HeaderCode(ref confirmData, opIndex, sequenceCount, 0x02, 0x00);
            confirmData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0x00FF);
            confirmData[13] = Convert.ToByte(communicationCount & 0x00FF);                 
            crcValue = Global.ByteArrayCRC(confirmData, headerLength, 0x02);
            confirmData[dataSize - 2] = Convert.ToByte((crcValue >> 8) & 0x00FF);
            confirmData[dataSize - 1] = Convert.ToByte(crcValue & 0x00FF);

            serialDevice.DiscardInBuffer();
            serialDevice.DiscardOutBuffer();

            serialDevice.Write(data, 0x00, data.Length);

            // Waits up to timerMaximum ms of silence, which ReadDataTransmission left at 1000.
            returnValue = Verify(confirmData);
            bBuffer.Clear();
            // Clearing the flag ends the session, so later Verify calls return at once until
            // Initial runs again.
            flg_Process = false;

            return returnValue;
        }

        /// <summary>
        /// Write Command Command
        /// </summary>
        /// <param name="opCode"></param>
        /// <returns></returns>
        public bool BeginPP_Write(PP_OperateCode opCode)
        {
            bool returnValue = false;
            int crcValue = 0;
            byte[] tempData, confirmData;
            int opIndex = (int)opCode;
            int dataSize = 0;

            // Restarts the sequence at 1 and takes the next communicationCount; RunPagerWrite
            // restores the old count if the write fails.
            sequenceCount = 1;
            communicationCount++;
            Initial();

            timerMaximum = 1000;
            
            switch (opCode)
            {
                case PP_OperateCode.WriteCodePlugEEPROM:
                case PP_OperateCode.WriteMenuPromptFlash:
                case PP_OperateCode.WriteUserGuideFlash:
                case PP_OperateCode.WriteVoicePromptFlash:
                case PP_OperateCode.WriteMusicAlertFlash:
                case PP_OperateCode.WritePagerRTCUpdate:
                case PP_OperateCode.WritePromptTable:
                case PP_OperateCode.WritePromptData:

                    // WriteData must already be set; reading Length on a null array throws here.
                    TransmissionDataLength = WriteData.Length;

                    // 28 bytes = 12 header + 14 body + 2 CRC. The body holds communicationCount in
                    // bytes 12–13, 0x01 at byte 21, and the payload size big-endian in bytes
                    // 22–25; 300 bytes gives 00 00 01 2C.
                    dataSize = 28;
                    tempData = new byte[dataSize];
                    bodyLength = 0x0E;
                    HeaderCode(ref tempData, opIndex, sequenceCount, bodyLength, 0x10);
                    tempData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0x00FF);
                    tempData[13] = Convert.ToByte(communicationCount & 0x00FF);

                    tempData[0x15] = 0x01;
                    tempData[0x16] = Convert.ToByte((TransmissionDataLength >> 24) & 0x00FF);
                    tempData[0x17] = Convert.ToByte((TransmissionDataLength >> 16) & 0x00FF);
                    tempData[0x18] = Convert.ToByte((TransmissionDataLength >> 8) & 0x00FF);
                    tempData[0x19] = Convert.ToByte(TransmissionDataLength & 0x00FF);

                    crcValue = Global.ByteArrayCRC(tempData, headerLength, 0x0E);
                    tempData[dataSize - 2] = Convert.ToByte((crcValue >> 8) & 0x00FF);
                    tempData[dataSize - 1] = Convert.ToByte(crcValue & 0x00FF);

                    // Expected reply: 17 bytes with status 0x20, the same count, a zero at byte
                    // 14, and the CRC over the three body bytes.
                    dataSize = 17;
                    confirmData = new byte[dataSize];
                    HeaderCode(ref confirmData, opIndex, sequenceCount, 0x03, 0x20);
                    confirmData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0x00FF);
                    confirmData[13] = Convert.ToByte(communicationCount & 0x00FF);

                    crcValue = Global.ByteArrayCRC(confirmData, headerLength, 0x03);
                    confirmData[dataSize - 2] = Convert.ToByte((crcValue >> 8) & 0x00FF);
                    confirmData[dataSize - 1] = Convert.ToByte(crcValue & 0x00FF);

                    // These four operations wait GlobalValue.WaitTime ms after each send before
                    // listening; the others listen at once.
                    if(opCode == PP_OperateCode.WriteVoicePromptFlash || opCode == PP_OperateCode.WriteMusicAlertFlash 
                        || opCode == PP_OperateCode.WritePromptTable || opCode == PP_OperateCode.WritePromptData)
                    {
                        returnValue = CheckData(confirmData, tempData, requestMaximum, GlobalValue.WaitTime);
                    }
                    else
                    {
                        returnValue = CheckData(confirmData, tempData, requestMaximum);
                    }
                    
       
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Runs the handshake, the size announcement, the chunked write and the closing frame. The
        /// data is copied into WriteData so BeginPP_Write can read its length. communicationCount
        /// is saved first and restored if any step before CompleteWrite fails, so a failed write
        /// does not use up a count.
        /// </summary>
        public bool RunPagerWrite(PP_OperateCode opCode, byte[] wData, int BussinessCode)
        {
            bool returnValue = false;
            ushort count = communicationCount;
            WriteData = new byte[wData.Length]; 
            Array.Copy(wData, WriteData, wData.Length);
            // Only the two prompt operations set GlobalValue.WaitTime (1000 or 3000 ms); other
            // operations keep whatever value it already holds.
            if (opCode == PagerProgramming.PP_OperateCode.WritePromptTable)
            {
                GlobalValue.WaitTime = 1000;
            }
            else if (opCode == PagerProgramming.PP_OperateCode.WritePromptData)
            {
                GlobalValue.WaitTime = 3000;
            }

            returnValue = BeginPP(opCode, BussinessCode);
            if (returnValue == true)
            {
                returnValue &= WriteDataTransmission(wData, opCode);
            }

            // timerMaximum goes back to 500 for later Verify(byte[]) calls; CompleteWrite itself
            // reads nothing.
            timerMaximum = 500;
            if (returnValue == true)
            {
                returnValue &= CompleteWrite();
            }
            else
            {
                communicationCount = count;
            }

            return returnValue;
        }
        /// <summary>
        /// Update RTC Time
        /// </summary>
        /// <param name="opCode"></param>
        /// <param name="wData"></param>
        /// <param name="BussinessCode"></param>
        /// <returns></returns>
        public bool RunPagerRTCUpdate(PP_OperateCode opCode, byte[] wData, int BussinessCode)
        {
            bool returnValue = false;
            // Follows the same steps and count rollback as RunPagerWrite, but leaves
            // GlobalValue.WaitTime unchanged.
            ushort count = communicationCount;
            WriteData = new byte[wData.Length];
            Array.Copy(wData, WriteData, wData.Length);

            returnValue = BeginPP(opCode, BussinessCode);
            if (returnValue == true)
            {
                returnValue &= WriteDataTransmission(wData, opCode);
            }

            timerMaximum = 500;
            if (returnValue == true)
            {
                returnValue &= CompleteWrite();
            }
            else
            {
                communicationCount = count;
            }

            return returnValue;
        }

        /// <summary>
        /// Sends a 16-byte Complete frame (status 0x10, communicationCount as its 2-byte body) and
        /// returns true without reading any reply. The CRC is computed over the four bytes from
        /// offset 12, which at that point are the two count bytes and the two still-zero CRC bytes.
        /// Clearing flg_Process stops Verify from listening until Initial runs again.
        /// </summary>
        public bool CompleteWrite()
        {
            bool returnValue = true;
            int crcValue = 0;
            byte[] tempData;
            int opIndex = (int)PP_OperateCode.Complete;
            int dataSize = 0;

            dataSize = 16;
            tempData = new byte[dataSize];
            bodyLength = 0x02;
            HeaderCode(ref tempData, opIndex, sequenceCount, bodyLength, 0x10);
            tempData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0x00FF);
            tempData[13] = Convert.ToByte(communicationCount & 0x00FF);

            crcValue = Global.ByteArrayCRC(tempData, headerLength, 0x04);
            tempData[dataSize - 2] = Convert.ToByte((crcValue >> 8) & 0x00FF);
            tempData[dataSize - 1] = Convert.ToByte(crcValue & 0x00FF);

            serialDevice.DiscardInBuffer();
            serialDevice.DiscardOutBuffer();

            serialDevice.Write(tempData, 0x00, tempData.Length);

            flg_Process = false;

            return returnValue;
        }

        /// <summary>
        /// Sends wData in chunks of up to 128 bytes as Continue frames; after each one it waits for
        /// a 12-byte acknowledgment with the operation's opcode, the same sequence number, body
        /// length 0 and status 0x40. A chunk frame is 12 header + 2 count + chunk + 2 CRC bytes.
        /// The loop stops at the first chunk whose acknowledgment still fails after all attempts.
        /// </summary>
        public bool WriteDataTransmission(byte[] wData, PP_OperateCode opCode)
        {
            bool returnValue = false;
            int crcValue = 0;
            byte[] tempData, confirmData;
            bool IsloopFlag = true;
            int opIndex = (int)PP_OperateCode.Continue;
            int dataSize = 0;
            int normalTransmissionLength = TransmissionMaximum;

            TransmissionCount = 0;

            while (IsloopFlag)
            {
                //update sequence of count
                sequenceCount++;

                //config Transmission of length               
                if ((TransmissionCount + TransmissionMaximum) <= wData.Length)
                    normalTransmissionLength = TransmissionMaximum;
                else
                {
                    // With 300 bytes the chunks are 128, 128 and 44. When the length is a multiple
                    // of 128, or zero, the final pass computes 0 and still sends a frame with no
                    // payload.
                    normalTransmissionLength = (wData.Length % TransmissionMaximum);
                    IsloopFlag = false;
                }

                opIndex = (int)PP_OperateCode.Continue;
                dataSize = headerLength + 2 + normalTransmissionLength + 2;
                confirmData = new byte[dataSize];

                bodyLength = (ushort)(normalTransmissionLength + 0x02);
                HeaderCode(ref confirmData, opIndex, sequenceCount, bodyLength, 0x10);
                confirmData[headerLength] = Convert.ToByte((communicationCount >> 8) & 0x00FF);
                confirmData[13] = Convert.ToByte(communicationCount & 0x00FF);
                // The payload goes at offset 14, after the header and the two count bytes; the CRC
                // covers the count plus the payload.
                Array.Copy(wData, TransmissionCount, confirmData, 0x0E, normalTransmissionLength);
                crcValue = Global.ByteArrayCRC(confirmData, headerLength, normalTransmissionLength + 0x02);
                confirmData[dataSize - 2] = Convert.ToByte((crcValue >> 8) & 0x00FF);
                confirmData[dataSize - 1] = Convert.ToByte(crcValue & 0x00FF);

                dataSize = headerLength ;
                opIndex = (int)opCode;
                tempData = new byte[dataSize];
                HeaderCode(ref tempData, opIndex, sequenceCount, 0x00, 0x40);

                // Sends the chunk frame and expects tempData back, for up to requestMaximum
                // attempts.
                returnValue = CheckData(tempData, confirmData, 2);

                // Advances by a full 128 even after the short last chunk; that pass has already
                // ended the loop, so the larger value is never used to copy data.
                TransmissionCount += TransmissionMaximum;

                if (returnValue == false)
                {
                    IsloopFlag = false;
                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Waits for a reply equal byte for byte to bytes. It uses timerMaximum as the caller left
        /// it and, like Verify(int), measures that limit from the last byte received. A buffer that
        /// grows past bytes.Length is never compared, so such a reply ends only by timeout. On a
        /// mismatch the received frame is still stored in ReadData with DataFail, and every failure
        /// increments requestCount.
        /// </summary>
        public bool Verify(byte[] bytes)
        {
            bool returnValue = false;
            stw_request.Reset();
            stw_request.Start();

            while (flg_Process)
            {
                int wait = Convert.ToInt32(stw_request.Elapsed.TotalMilliseconds);
                int arriveByteLength = serialDevice.BytesToRead;
                if (arriveByteLength > 0)
                {
                    var arriveBytes = new Byte[arriveByteLength];
                    serialDevice.Read(arriveBytes, 0, arriveByteLength);

                    for (int index = 0; index < arriveBytes.Length; index++)
                    {
                        bBuffer.Add(arriveBytes[index]);
                    }

                    //heartbeat timer update
                    stw_request.Reset();
                    stw_request.Start();
                }
                else
                {
                    if (bBuffer.Count == bytes.Length)
                    {                        
                        byte[] tempArray = bBuffer.ToArray();

                        if (Global.ByteArraysCompare(bytes, tempArray))
                        {
                            returnValue = true;
                            PP_Exception = TransferException.Success;
                            ReadData = (byte[])tempArray.Clone();                            
                            LogManager.SendError("[Success]", GetType());
                        }
                        else
                        {
                            returnValue = false;
                            ReadData = (byte[])tempArray.Clone();
                            PP_Exception = TransferException.DataFail;
                            LogManager.SendError("比對錯誤 Length : " + bytes.Length + "\r\n(1) " +
                                Global.ByteArrayToHexStringSpace(bytes) + "\r\n(2) " +
                                Global.ByteArrayToHexStringSpace(ReadData),GetType());
                            requestCount++;
                        }

                        stw_request.Stop();

                        break;

                    }
                }

                if (wait >= timerMaximum)
                {                    
                    requestCount++;

                    returnValue = false;
                    PP_Exception = TransferException.TimeOut;

                    stw_request.Stop();

                    LogManager.SendError("PP 請求延遲" + "\r\n核對碼 : " + Global.ByteArrayToHexString(bytes), GetType());
                    break;
                }
            }
                        
            if (flg_Process == false)
            {
                stw_request.Stop();

                LogManager.SendError("PP 請求未處理" + "\r\n核對碼 : " + Global.ByteArrayToHexString(bytes), GetType());
                requestCount++;
            }


            return returnValue;
        }
        /// <summary>
        /// Private Check Data Method Parataxis
        /// </summary>
        /// <param name="confirmData"></param>
        /// <param name="writeData"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        private bool CheckData(byte[] confirmData,byte[] writeData, int number)
        {      
            bool returnValue = false;
            // Resends writeData until Verify matches confirmData, or until requestCount, which
            // Verify increments on each failure, reaches requestMaximum.
            requestCount = 0;

            while (requestCount < requestMaximum)
            {
                serialDevice.DiscardInBuffer();
                serialDevice.DiscardOutBuffer();

                serialDevice.Write(writeData, 0, writeData.Length);

                returnValue = Verify(confirmData);
                bBuffer.Clear();

                if (returnValue == true)
                {
                    break;
                }
                else
                {
                    // After the last failed attempt, ReadData is cleared and OverMaxRequest is
                    // recorded.
                    if (requestCount >= requestMaximum)
                    {
                        returnValue = false;
                        ReadData = null;
                        stw_request.Stop();
                        PP_Exception = TransferException.OverMaxRequest;

                        LogManager.SendError("PP 超過3次請求", GetType());
                        break;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Same attempt loop, but it sleeps timeout ms after each send before listening, so the
        /// device has time to act on the frame. Attempts at or beyond number skip Verify and count
        /// as success; the caller here passes requestMaximum, so every attempt is verified.
        /// </summary>
        private bool CheckData(byte[] confirmData, byte[] writeData, int number,int timeout)
        {

            bool returnValue = false;
            requestCount = 0;

            while (requestCount < requestMaximum)
            {
                serialDevice.DiscardInBuffer();
                serialDevice.DiscardOutBuffer();

                serialDevice.Write(writeData, 0, writeData.Length);
                System.Threading.Thread.Sleep(timeout);

                if (requestCount < number)
                {
                    returnValue = Verify(confirmData);
                }
                else
                {
                    returnValue = true;
                    requestCount++;
                }
                bBuffer.Clear();

                if (returnValue == true)
                {
                    break;
                }
                else
                {
                    if (requestCount >= requestMaximum)
                    {
                        returnValue = false;
                        ReadData = null;
                        stw_request.Stop();
                        PP_Exception = TransferException.OverMaxRequest;

                        LogManager.SendError("PP 超過3次請求", GetType());
                        break;
                    }
                }
            }

            return returnValue;
        }
        
    }
}
