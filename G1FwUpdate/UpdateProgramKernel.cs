/*
 * Runs firmware updates and EEPROM or flash transfers against a device on a serial port, handing
 * each protocol exchange to a PagerProgram instance. Public entry points only copy their arguments
 * into instance fields (port, update type, .mot source, switch flag, addresses) and then call a
 * Begin method. That method reopens the port through SetSerialPort, runs the operation and closes
 * the port again. For updates, WritePager parses the .mot image with MotParser, gets the device
 * into bootloader mode, splits the parsed segments into a main-program range and a bootloader
 * range by address, and writes one or both ranges. Failures set the static Errorcode and
 * ErrorMessage, and static packet totals drive GetUpdatePercent and isUpdateOverBootloader, so all
 * instances share that state.
 */
using System;
using System.Collections;
using System.IO.Ports;
using System.IO;
using System.Threading;
using SystemKernel.Pelbenor.Library.Protocol;
using System.Reflection;

namespace G1FwUpdate
{
    public class UpdateProgramKernel
    {
        /// <summary>
        /// Codes this class sets itself; a stored or returned code can also come from MotParser or
        /// from ppg, so callers should not expect only these values. Success from the Begin methods
        /// is 0, which is not a member here.
        /// </summary>
        public enum ErrorCode : int
        { 
            /// <summary>
            /// 正常  index不在0~
            /// </summary>
            OutSide = -1,
            /// <summary>
            /// 切換Bootloader模式失敗
            /// </summary>
            CPSSwitchBITError = 25,
            
            /// <summary>
            /// 資料不在合法區間 EX:不在000000~040000  600000~640000
            /// </summary>
            UpdateModeError =26,
            
            /// <summary>
            /// 寫入時發生錯誤
            /// </summary>
            WritePagerException=27,
            
            /// <summary>
            /// 寫入過程中發生錯誤
            /// </summary>
            UpdateFirmwareException = 28,

            /// <summary>
            /// 讀取檔案發生錯誤
            /// </summary>
            fileStream_NewException=29,

            /// <summary>
            /// 試算CheckSum發生錯誤
            /// </summary>
            CalculateChecksumByBinaryDataError=30,
            
            /// <summary>
            /// 驗證CheckSum發生錯誤Step16
            /// </summary>
            MainProgram_ChecksumStep16_Error = 31,
            
            /// <summary>
            /// 驗證CheckSum發生錯誤Step1
            /// </summary>
            MainProgram_ChecksumStep1_Error = 32,
            
            /// <summary>
            /// 驗證Bootloader CheckSum發生錯誤Step1
            /// </summary>
            Bootloader_ChecksumStep1_Error = 33,
            
            MotFormat_Error = 34,

            /// <summary>
            /// 寫入設定發生錯誤
            /// </summary>
            CreateFlashData_Error = 35,

            /// <summary>
            /// 寫入設定發生錯誤
            /// </summary>
            EditFlashData_Error = 36,

            /// <summary>
            /// 寫入設定發生錯誤
            /// </summary>
            EditFlashDataWriteFF_Error = 37,

            ParseMotException = 38,

            /// <summary>
            /// 寫入EEPROM發生錯誤
            /// </summary>
            WriteEEPROMException = 39,

            /// <summary>
            /// 讀取EEPROM發生錯誤
            /// </summary>
            ReadEEPROMException = 40,

        }
		
        /// <summary>
        /// Returns the static code of the most recent failure from any instance; no call resets it
        /// to 0, so read it only after a call returned non-zero.
        /// </summary>
        public int GetErrorcode()
        {
            return Errorcode;
        }
		
        /// <summary>
        /// Holds the text of the last caught exception; failures reported only through return codes
        /// leave an earlier message in place.
        /// </summary>
        public string GetErrorMessage()
        {
            return ErrorMessage;
        }	
		
        /// <summary>
        /// Reports the version of the assembly that contains this class, not of the calling
        /// application.
        /// </summary>
        public string GetDLLVersion()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            Version version = assembly.GetName().Version;
            return version.ToString();
        }


        /// <summary>
        /// Passed around as int; WritePager's switch handles only 1 to 3, so 4, 5 and 6 end in
        /// UpdateModeError.
        /// </summary>
        public enum Type : int
        {
            /// <summary>
            /// TYPE:1 開機程式及APMain都燒錄
            /// </summary>
            G1_All=1,
            /// <summary>
            /// TYPE:2 藣燒錄APMain開機程式不亂動    
            /// </summary>
            G1_MainProgram=2,
            /// <summary>
            /// TYPE:3 只燒錄開機程式
            /// </summary>
            G1_Bootloader=3,
            /// <summary>
            /// TYPE:4 有G1, 燒錄 G1 開機程式 + 開發用Bootloader
            /// </summary>
            Dev_G1Bootloader=4,
            /// <summary>
            /// TYPE:5 有G1但只燒錄開發用Bootloader, 不然就不做事
            /// </summary>
            Dev_Bootloader=5,
            /// <summary>
            /// TYPE:6充電器序燒主程式
            /// </summary>
            Charger_MainPrgoram=6
        }                                       
      
        /// <summary>
        /// 0x40000 bytes. ReadFLASH multiplies a sector number by it for the start address,
        /// matching the fixed length string 040000 it requests.
        /// </summary>
        const int SectorSize = 262144;
                
        /// <summary>
        /// Port used by every operation. The port-name overloads reconfigure this object, while the
        /// ref overloads replace it with the caller's instance, which later calls then keep using.
        /// </summary>
        SerialPort sp = new SerialPort();
        /// <summary>
        /// Keeps the last read buffer and the written-packet count between calls, which
        /// GetFLASHData, GetEEPROMData and the progress methods read back.
        /// </summary>
        PagerProgram ppg = new PagerProgram();
        string motFileName = "G1_test.mot";
        Stream motStream = null;
        string mode = "User Mode";
        /// <summary>
        /// When true, WritePager tries the opcode switch into bootloader mode before the CPS bit
        /// switch. Several overloads leave it unchanged, so it carries over from earlier calls,
        /// including SwitchBootloader.
        /// </summary>
        bool usingOPCodeSwitch2BLD = true;
        string COMPort = "COM1";
        Int32 BaudRate = 115200;
        /// <summary>
        /// Selects parsing from motStream instead of motFileName. BeginWritePager clears it after
        /// every attempt, so only the stream overload enables it and only for its own run.
        /// </summary>
        bool useMotStream = false;
        
        bool checkMotCheckSum = true;        
        /// <summary>
        /// Static, so every instance reads and overwrites the same error state.
        /// </summary>
        static int Errorcode = 0;
        static string ErrorMessage = "";
                                            
        /// <summary>
        /// Static, and WritePager adds to the two per-range totals without clearing them, so
        /// ResetUpdatePercent must run before a new update or the totals include earlier runs.
        /// </summary>
        static int totalPacket = 0;
        static int totalMainProgramPacket = 0;
        static int totalBootloaderPacket = 0;
        static int updateType = (int)Type.G1_MainProgram;

        string MainProgramChecksumStep16;
        string MainProgramChecksumStep1;
        string BootloaderChecksumStep1;
        static byte[,] ALLData = new byte[4096, 128];
        /// <summary>
        /// Arguments stashed by WriteEEPROM, ReadEEPROM and ReadFLASH for the parameterless Begin
        /// methods; addresses and lengths stay as strings for ppg.
        /// </summary>
        byte[] wData;
        string startAdd;
        string dataLength;
        
        /// <summary>
        /// Returns 0 on success or the Errorcode left by WritePager on failure. Because WritePager
        /// catches its own exceptions, UpdateFirmwareException only covers throws from opening or
        /// closing the port.
        /// </summary>
        private int BeginWritePager()
        {
            bool callResult = false;
            try
            {                
                sp = SetSerialPort(sp);
                callResult = WritePager();
                sp.Close();
                useMotStream = false;
            }
            catch(Exception ex)
            {//Exception
                // Cleared on the failure path too, so a later file-name update does not parse a
                // stale stream.
                useMotStream = false;
                ErrorMessage = ex.Message;
                Errorcode = (int)ErrorCode.UpdateFirmwareException;
                return Errorcode;
            }
            if(callResult)
            {
                return 0;//無錯誤
            }
            else
            {
                return Errorcode;
            }
        }

        /// <summary>
        /// Reads the flash range given by startAdd and dataLength into ppg.ReadData. An exception
        /// is reported with ReadEEPROMException, the same code the EEPROM read uses.
        /// </summary>
        private int BeginReadFLASH()
        {
            bool callResult = false;
            try
            {
                sp = SetSerialPort(sp);
                callResult = ppg.RunPagerRead(PagerProgram.PP_OperateCode.ReadFlashBaseSector, startAdd, dataLength);
                sp.Close();
            }
            catch (Exception ex)
            {//Exception
                sp.Close();
                ErrorMessage = ex.Message;
                Errorcode = (int)ErrorCode.ReadEEPROMException;
                return Errorcode;
            }
            if (callResult)
            {
                return 0;//無錯誤
            }
            else
            {
                // On a plain failure the code comes from ppg rather than from this class's enum.
                Errorcode = ppg.GetErrorcode();
                return Errorcode;
            }
        }

        /// <summary>
        /// Same open, run, close sequence as the flash read, but with the EEPROM-by-address opcode;
        /// read the bytes back with GetEEPROMData.
        /// </summary>
        private int BeginReadEEPROM()
        {
            bool callResult = false;
            try
            {
                sp = SetSerialPort(sp);
                callResult = ppg.RunPagerRead(PagerProgram.PP_OperateCode.ReadEEPROMByAddress, startAdd, dataLength);
                sp.Close();
            }
            catch (Exception ex)
            {//Exception
                sp.Close();
                ErrorMessage = ex.Message;
                Errorcode = (int)ErrorCode.ReadEEPROMException;
                return Errorcode;
            }
            if (callResult)
            {
                return 0;//無錯誤
            }
            else
            {
                Errorcode = ppg.GetErrorcode();
                return Errorcode;
            }
        }
        /// <summary>
        /// Sends wData to the EEPROM range set by WriteEEPROM.
        /// </summary>
        private int BeginWriteEEPROM()
        {
            bool callResult = false;
            try
            {
                sp = SetSerialPort(sp);
                callResult = ppg.RunPagerWrite(PagerProgram.PP_OperateCode.WriteEEPROMByAddress, wData, startAdd, dataLength);
                sp.Close();
                useMotStream = false;
            }
            catch (Exception ex)
            {//Exception
                sp.Close();
                ErrorMessage = ex.Message;
                Errorcode = (int)ErrorCode.WriteEEPROMException;
                return Errorcode;
            }
            if (callResult)
            {
                return 0;//無錯誤
            }
            else
            {
                Errorcode = ppg.GetErrorcode();
                return Errorcode;
            }
        }
        /// <summary>
        /// Uses the caller's port object and takes every setting explicitly. BeginWritePager
        /// reopens the port, so it may be passed open or closed, and it is closed again afterwards.
        /// </summary>
        public int UpdateFirmware(ref SerialPort _sp, int _updateType, string _motFileName, string _mode, bool isOPCodeSwitch2Bootloader)
        {
            sp = _sp;
            usingOPCodeSwitch2BLD = isOPCodeSwitch2Bootloader;
            updateType = _updateType;
            motFileName = _motFileName;
            mode = _mode;
            return BeginWritePager();
        }

        /// <summary>
        ///  INPUT: Com port, mode ,mot file path and file name.
        ///  Default:  isOPCodeSwitch2Bootloader = false
        ///           updateType = Type.G1_MainProgram
        /// </summary>
        /// <param name="_COMPort"></param>        
        /// <param name="_motFileName"></param>
        /// <param name="_mode"></param>
        /// <returns></returns>
        public int UpdateFirmware(string _COMPort, string _motFileName, string _mode)
        {
            // Main-program update on the internal port at the default 115200 baud without the
            // opcode switch. If the device is not already in bootloader mode, only the CPS bit
            // switch is tried.
            updateType = (int)Type.G1_MainProgram;
            sp.PortName = _COMPort;
            sp.BaudRate = BaudRate;
            usingOPCodeSwitch2BLD = false;            
            motFileName = _motFileName;
            mode = _mode;
            return BeginWritePager();
        }
        /// <summary>
        ///  INPUT: sp , updateType, mot file path and file name.
        /// </summary>
        /// <param name="_sp"></param>
        /// <param name="_updateType"></param>
        /// <param name="_motFileName"></param>
        /// <returns></returns>
        public int UpdateFirmware(ref SerialPort _sp, int _updateType, string _motFileName,bool isOPCodeSwitch2Bootloader)
        {
            // Unlike the first ref overload, this one leaves mode at its previous value.
            sp = _sp;
            usingOPCodeSwitch2BLD = isOPCodeSwitch2Bootloader;
            updateType = _updateType;
            motFileName = _motFileName;            
            return BeginWritePager();
        }

        /// <summary>
        ///  INPUT: sp , updateType, mot file path and file name.
        /// </summary>
        /// <param name="_sp"></param>
        /// <param name="_updateType"></param>
        /// <param name="_motFileName"></param>
        /// <returns></returns>
        public int UpdateFirmware(ref SerialPort _sp, int _updateType, string _motFileName,string _mode)
        {
            // Leaves usingOPCodeSwitch2BLD at whatever an earlier call set, initially true.
            sp = _sp;            
            updateType = _updateType;
            mode = _mode;
            motFileName = _motFileName;
            return BeginWritePager();
        }

        /// <summary>
        ///  INPUT: sp , mot file path and file name.
        ///  Default: updateType = Type.G1_MainProgram
        /// </summary>
        /// <param name="_sp"></param>        
        /// <param name="_motFileName"></param>
        /// <returns></returns>
        public int UpdateFirmware(ref SerialPort _sp, string _motFileName,string _mode)
        {
            // Like the overload above, but forces the main-program-only type; the switch flag also
            // carries over.
            sp = _sp;            
            updateType = (int)Type.G1_MainProgram;
            mode = _mode;
            motFileName = _motFileName;
            return BeginWritePager();
        }

        /// <summary>
        ///  INPUT: sp , mode.
        ///  Default: updateType = Type.G1_MainProgram
        /// </summary>
        /// <param name="_sp"></param>   
        /// <returns></returns>
        public int UpdateFirmware(ref SerialPort _sp,string _mode)
        {
            // Reuses motFileName from the previous call, or G1_test.mot if no call has set it.
            sp = _sp;
            mode = _mode;
            updateType = (int)Type.G1_MainProgram;            
            return BeginWritePager();
        }

        /// <summary>
        ///  INPUT: Com port, BaudRate, mode ,mot file path and file name. 
        /// OUTPUT : 0:成功
        ///          其他:錯誤代碼
        /// </summary>
        /// <param name="_COMPort"></param>
        /// <param name="_BaudRate"></param>
        /// <param name="_motFileName"></param>
        /// <param name="_mode"></param>
        /// <returns></returns>
        public int UpdateFirmware(string _COMPort, Int32 _BaudRate, string _motFileName, string _mode)
        {
            // Sets only the port name and baud on the current port object; the switch flag carries
            // over.
            sp.PortName = _COMPort;
            sp.BaudRate = _BaudRate;
            mode = _mode;
            updateType = (int)Type.G1_MainProgram;
            motFileName = _motFileName;
            return BeginWritePager();
        }

        /// <summary>
        ///  INPUT: Com port, mot file path and file name.
        ///  Default:  isOPCodeSwitch2Bootloader = false
        ///           updateType = Type.G1_MainProgram
        /// </summary>
        /// <param name="_COMPort"></param>        
        /// <param name="_motFileName"></param>
        /// <returns></returns>
        public int UpdateFirmware(string _COMPort, string _motFileName)
        {
            // Same defaults as the port-name overload with a mode, except that mode is left
            // unchanged.
            updateType = (int)Type.G1_MainProgram;
            sp.PortName = _COMPort;
            sp.BaudRate = BaudRate;
            usingOPCodeSwitch2BLD = false;
            motFileName = _motFileName;
            return BeginWritePager();
        }

        /// <summary>
        /// Using BLE(Bootloader Encrypt) Fw 升級 
        /// </summary>
        /// <param name="_COMPort"></param>        
        /// <param name="_motStream"></param>
        /// <param name="_updateType"></param>
        /// <returns></returns>
        public int UpdateFirmware(string _COMPort, Stream _motStream, int _updateType)
        {
            // The only entry point that parses from a stream. It forces the opcode switch and
            // takes the update type from the caller.
            sp.PortName = _COMPort;
            sp.BaudRate = BaudRate;
            usingOPCodeSwitch2BLD = true;
            motStream = _motStream;
            updateType = _updateType;
            useMotStream = true;            
            return BeginWritePager();
        }

        /// <summary>
        /// Using BLE(Bootloader Encrypt) Fw 升級 
        /// </summary>
        /// <param name="_COMPort"></param>        
        /// <param name="_motFileName"></param>
        /// <param name="_updateType"></param>
        /// <returns></returns>
        public int UpdateFirmware(string _COMPort, string _motFileName, int _updateType)
        {
            // File-based counterpart of the stream overload, with the opcode switch forced on and
            // the caller's update type.
            sp.PortName = _COMPort;
            sp.BaudRate = BaudRate;
            usingOPCodeSwitch2BLD = true;
            motFileName = _motFileName;
            updateType = _updateType;
            return BeginWritePager();
        }

        /// <summary>
        /// Returns 0 on success or an error code; the port always uses the default baud here.
        /// </summary>
        public int WriteEEPROM(string _COMPort,byte[] _Data, string _startAdd, string _Length)
        {
            sp.PortName = _COMPort;
            sp.BaudRate = BaudRate;
            wData = _Data;
            startAdd = _startAdd;
            dataLength = _Length;
            return BeginWriteEEPROM();
        }

        /// <summary>
        /// Example: sector 2 gives 2 × 262144 = 524288, formatted as hexadecimal 80000; sector 0
        /// gives 00 because X2 pads to two digits. The length is always 040000, one full sector.
        /// </summary>
        public int ReadFLASH(string _COMPort, int _sector)
        {
            return ReadFLASH(_COMPort, (_sector * SectorSize).ToString("X2"), "040000");
        }

        private int ReadFLASH(string _COMPort, string _startAdd, string _Length)
        {
            sp.PortName = _COMPort;
            sp.BaudRate = BaudRate;
            startAdd = _startAdd;
            dataLength = _Length;
            return BeginReadFLASH();
        }
        /// <summary>
        /// Returns ppg's buffer from the most recent read of any kind, so after an EEPROM read it
        /// equals GetEEPROMData's result.
        /// </summary>
        public byte[] GetFLASHData()
        {
            return ppg.ReadData;
        }

        /// <summary>
        /// Stores the range and runs the read. Fetch the bytes afterwards with GetEEPROMData, and
        /// only when 0 was returned.
        /// </summary>
        public int ReadEEPROM(string _COMPort, string _startAdd, string _Length)
        {
            sp.PortName = _COMPort;
            sp.BaudRate = BaudRate;            
            startAdd = _startAdd;
            dataLength = _Length;
            return BeginReadEEPROM();
        }
        public byte[] GetEEPROMData()
        {
            return ppg.ReadData;
        }

        /// <summary>
        /// One-step variant of ReadEEPROM that returns the bytes on success and null on failure.
        /// Only an exception updates Errorcode, so a null from a device-side failure leaves the old
        /// code in place.
        /// </summary>
        public byte[] ReadThenReturnEEPROM(string _COMPort, string _startAdd, string _Length)
        {
            bool callResult = false;

            try
            {
                sp.PortName = _COMPort;
                sp.BaudRate = BaudRate;
                byte[] data = null;
                sp = SetSerialPort(sp);
                callResult = ppg.RunPagerRead(PagerProgram.PP_OperateCode.ReadEEPROMByAddress, _startAdd, _Length);
                data = ppg.ReadData;
                sp.Close();
                if (callResult)
                {
                    return ppg.ReadData;
                }
                else
                {
                    return null;
                }
                
            }
            catch (Exception ex)
            {
                //Exception
                sp.Close();
                ErrorMessage = ex.Message;
                Errorcode = (int)ErrorCode.ReadEEPROMException;
                return null;
            }

        }

        /// <summary>
        ///FirmwareUpdate核心程式 
        /// </summary>
        private bool WritePager()
        {
            // ParseMot reports success as 1; any other value is stored as Errorcode unchanged and
            // no device command is sent.
            int ret = 1;
            bool result = false;
            bool needStartHandShake = false;
            bool needEndHandShake = false;
            MotParser motParser = new MotParser();
            if (useMotStream)
            {
                ret = motParser.ParseMot(motStream);
            }
            else
            {
                ret = motParser.ParseMot(motFileName);
            }
            if (1 != ret)
            {
                Errorcode = ret;
                return false;
            }
            byte[][] FsFileData;
            ArrayList abTempFirstPackIndex = new ArrayList(); //檔案每個資料段開頭的位址(未乘128)
            ArrayList abTempPackLength = new ArrayList();
            // Segment data, start indexes and packet counts line up by position, one entry per
            // block in the image.
            FsFileData = motParser.ContinueData;
            abTempFirstPackIndex = motParser.FirstPackIndex;
            abTempPackLength = motParser.PackLength;
            try
            {
                //開始寫入流程
                result = ppg.CheckIsBootloaderMode();
                // If the device is not already in bootloader mode, the opcode switch is tried only
                // when enabled (&& skips it otherwise), with the CPS bit switch as the fallback.
                if (!result)
                {
                    result = usingOPCodeSwitch2BLD && ppg.Switch2Bootloader();
                    if (!result)
                    {
                        result = ppg.CPSSwitchBIT();
                    }
                }
               
                if (result)
                {
                    int i = 0;
                    int atLength = abTempFirstPackIndex.ToArray().Length;
                    Boolean findBootloader = true;
                    // Defaults to the segment count, so an image with no segment at or above
                    // 0xF0000 is all main program and the bootloader range is empty.
                    int bootloaderStart = atLength; //除128都是1024開始
                    for ( i = 0; i < atLength; i++)
                    { 
                        // Index times 128 plus 0x080000 gives the absolute address. Example: index
                        // 1024 gives 0x20000 + 0x80000 = 0xA0000, main program; index 3584 gives
                        // 0x70000 + 0x80000 = 0xF0000, the first bootloader address.
                        int currentStartAddress = Convert.ToInt32(abTempFirstPackIndex.ToArray().GetValue(i)) * 128 + 0x080000; //不管是哪一種寫入方式，都要算是否有Main Program存在
                        // Only the first segment reaching the threshold sets the split, and every
                        // later segment counts as bootloader. The split therefore relies on
                        // segments being in ascending address order.
                        if ( currentStartAddress >= 0xF0000 && findBootloader)
                        {
                            findBootloader = false;
                            bootloaderStart = i;
                        }                    
                    }
                    
                    for (i = 0; i < bootloaderStart; i++)
                    {
                        // Adds to the static total instead of assigning, which is why
                        // ResetUpdatePercent has to clear it between runs.
                        totalMainProgramPacket = totalMainProgramPacket + Convert.ToInt32(abTempPackLength.ToArray().GetValue(i));
                    }

                    for (i = bootloaderStart; i < atLength; i++)
                    {
                        totalBootloaderPacket = totalBootloaderPacket + Convert.ToInt32(abTempPackLength.ToArray().GetValue(i));
                    }
                    //等待5秒
                    Thread.Sleep(1000 * 5);
                    // The type is checked only after the mode check and the 5-second pause, so an
                    // unsupported type is rejected after the device has already been put into
                    // bootloader mode.
                    switch (updateType)
                    {
                        case (int)Type.G1_All:
                            // A full update writes the bootloader range first with only the start
                            // handshake, then the main-program range with only the end handshake,
                            // so one handshake pair brackets both passes. The second pass runs
                            // only if the first succeeded.
                            totalPacket = totalMainProgramPacket + totalBootloaderPacket;
                            needStartHandShake = true;
                            needEndHandShake = false;
                            result = ppg.RunPagerWrite(PagerProgram.PP_OperateCode.FirmwareUpdate_G1_All, FsFileData, abTempFirstPackIndex,
                                                   abTempPackLength, bootloaderStart, atLength, needStartHandShake, needEndHandShake);

                            if (result)
                            {
                                needStartHandShake = false;
                                needEndHandShake = true;
                                result = ppg.RunPagerWrite(PagerProgram.PP_OperateCode.FirmwareUpdate_G1_All, FsFileData, abTempFirstPackIndex,
                                                   abTempPackLength, 0, bootloaderStart, needStartHandShake, needEndHandShake);
                            }
                            break;

                        case (int)Type.G1_MainProgram:
                            // Writes segments 0 up to bootloaderStart with both handshakes;
                            // totalPacket counts only those packets for the percentage.
                            totalPacket = totalMainProgramPacket;
                            needStartHandShake = true;
                            needEndHandShake = true;
                            result = ppg.RunPagerWrite(PagerProgram.PP_OperateCode.FirmwareUpdate_G1_MainProgram, FsFileData, abTempFirstPackIndex,
                                                   abTempPackLength, 0, bootloaderStart, needStartHandShake, needEndHandShake);
                            break;


                        case (int)Type.G1_Bootloader:
                            // Writes segments from bootloaderStart through the last one, with both
                            // handshakes.
                            totalPacket = totalBootloaderPacket;
                            needStartHandShake = true;
                            needEndHandShake = true;
                            result = ppg.RunPagerWrite(PagerProgram.PP_OperateCode.FirmwareUpdate_G1_Bootloader, FsFileData, abTempFirstPackIndex,
                                                   abTempPackLength, bootloaderStart, atLength, needStartHandShake, needEndHandShake);
                            break;

                        default:
                            Errorcode = (int)ErrorCode.UpdateModeError;
                            return false;
                    }
                    if (!result)
                    {
                        Errorcode = ppg.GetErrorcode();
                    }
                    return result;

                }
                else
                {
                    // Set when all switching attempts failed.
                    Errorcode=(int)ErrorCode.CPSSwitchBITError;
                    return result;
                }

            }
            catch (Exception ex)
            {//Exception
                ErrorMessage = ex.Message;
                Errorcode = (int)ErrorCode.WritePagerException;
                return false;
            }
            finally
            {                
                // Closes the port on every exit from the try, including the early UpdateModeError
                // return.
                if (sp.IsOpen)
                {
                    sp.Close();
                }
            }

        }
		
        /// <summary>
        ///計算mot檔案的checksum,L
        /// </summary>
        public int CalculateMotChecksum(string _motFileName)
        {
            // Parses the image only to record its three checksum strings. Returns 1 on success,
            // the parser's code (also stored in Errorcode) on a parse failure, or 2 on an
            // exception, which sets ErrorMessage but not Errorcode.
            try
            {
                MotParser motParser = new MotParser();
                int ret = 1;
                ret = motParser.ParseMot(_motFileName);
                if (1 != ret)
                {
                    Errorcode = ret;
                    return Errorcode;
                }
                MainProgramChecksumStep16 = motParser.GetMainProgramChecksumStep16();
                MainProgramChecksumStep1 = motParser.GetMainProgramChecksumStep1();
                BootloaderChecksumStep1 = motParser.GetBootloaderChecksumStep1();
                return 1;
            }
            catch (Exception ex)
            {//Exception
                ErrorMessage = ex.Message;
                return 2;
            }
            finally
            {               
            }
        }
        /// <summary>
        ///取得mot檔案的checksum,L
        /// </summary>
        public string GetMainProgramChecksumStep16()
        {
            // Values from the last successful CalculateMotChecksum; null before that, and a later
            // failed parse leaves them unchanged.
            return MainProgramChecksumStep16;
        }

        public string GetMainProgramChecksumStep1()
        {
            return MainProgramChecksumStep1;
        }

        public string GetBootloaderChecksumStep1()
        {
            return BootloaderChecksumStep1;
        }
		
        /// <summary>
        ///取得BootloaderVersion
        /// </summary>		
        public string GetBootloaderVersion(ref SerialPort _sp)
        {
            // Returns the version and checksum joined by a space. If any step throws, the result
            // is an empty string, because it is assembled only after both reads. The caller's port
            // is closed afterwards.
            string sRetuenString = "";
            string sVersion = "";
            string sChecksum = "";
            try
            {                
                _sp = SetSerialPort(_sp);
                Thread.Sleep(500);
                sVersion = ppg.ReadBootloaderVersion();
                Thread.Sleep(1000);
                sChecksum = ppg.ReadBootloaderChecksum();
                sRetuenString = sVersion + " " + sChecksum;
            }
            catch (Exception ex)
            {//Exception
                ErrorMessage = ex.Message;
            }
            finally
            {               
                _sp.Close();
            }
            return sRetuenString;
        }
        /// <summary>
        ///取得G1及Bootloader的Version與Checksum
        /// </summary>		
        public string GetG1AndBootloader_VersionAndChecksum(ref SerialPort _sp)
        {
            // Deletes any Data.txt in the current directory before reading. This happens outside
            // the try, so a file error reaches the caller instead of ErrorMessage.
            if (File.Exists("Data.txt"))
                File.Delete("Data.txt");
            string sRetuenString = "";
            string sVersion = "";
            string sChecksum = "";
            try
            {                
                _sp = SetSerialPort(_sp);
                sVersion = ppg.ReadG1AndBootloaderVersion();
                Thread.Sleep(1000);
                sChecksum = ppg.ReadG1AndBootloaderChecksum();
                Thread.Sleep(500);
                sRetuenString = sVersion + " " + sChecksum;
            }
            catch (Exception ex)
            {//Exception
                ErrorMessage = ex.Message;
            }
            finally
            {               
                _sp.Close();
            }
            return sRetuenString;
        }
        /// <summary>
        ///取得GSMVersion
        /// </summary>		
        public string GetG1GSM_Version(ref SerialPort _sp)
        {
            // Returns an empty string when opening the port or the read throws; the port is closed
            // in either case.
            string sRetuenString = "";            
            try
            {                
                _sp = SetSerialPort(_sp);
                sRetuenString = ppg.ReadGSMVersion();
            }
            catch (Exception ex)
            {//Exception
                ErrorMessage = ex.Message;
            }
            finally
            {               
                _sp.Close();
            }
            return sRetuenString;
        }
        /// <summary>
        ///取得ReadBlueToothVersion
        /// </summary>		
        public string GetG1BTVersion(ref SerialPort _sp)
        {
            string sRetuenString = "";            
            try
            {                
                _sp = SetSerialPort(_sp);
                sRetuenString = ppg.ReadBlueToothVersion();
            }
            catch (Exception ex)
            {//Exception
                ErrorMessage = ex.Message;
            }
            finally
            {               
                _sp.Close();
            }
            return sRetuenString;
        }      
		/// <summary>
        ///設定SerialPort通訊事件
        /// </summary>		
        private SerialPort SetSerialPort(SerialPort _sp)
        {
            // Closes an already open port and reopens it, so every operation starts on a freshly
            // opened port and ppg gets the same object. Errors are recorded in ErrorMessage and
            // rethrown so each caller maps them to its own error code.
            try
            {
                
                if (_sp.IsOpen)
                {
                    _sp.Close();
                }
                _sp.Open();
                ppg.SetSerialPort(ref _sp);
            }
            catch (Exception ex)
            {//Exception
                ErrorMessage = ex.Message;
                throw;
            }
            return _sp;
        }
		
		/// <summary>
        ///切換Bootloader
        /// </summary>	
        public int SwitchBootloader(ref SerialPort _sp, bool isOPCodeSwitch2BLD)
        {
            //判斷切換有無成功的依據
            bool result = false;
            // Unlike WritePager, this does not check for bootloader mode first and tries exactly
            // one method, chosen by the flag, which is also kept for later updates. Returns 1 on
            // success and 2 on failure, including any exception.
            try
            {
                _sp = SetSerialPort(_sp);
                usingOPCodeSwitch2BLD = isOPCodeSwitch2BLD;
                if (usingOPCodeSwitch2BLD)
                    result = ppg.Switch2Bootloader();
                else
                    result = ppg.CPSSwitchBIT();
            }
            catch (Exception ex)
            {//Exception
                ErrorMessage = ex.Message;
            }
            finally
            {                
                _sp.Close();
            }
            if (result)
            {
                return 1;//有成功
            }
            else
            {
                return 2;// 無成功
            }
        }

        /// <summary>
        ///取得FW Update百分比
        /// </summary>		
        public int GetUpdatePercent()
        {   
            //Failed and Over write pack make divided by 0.
            if (totalPacket == 0)
            { 
                // A zero total means no update has been counted yet; returning 0 avoids the
                // division by zero below.
                return 0;
            }

            int count  = ppg.GetWritePacketCount();

            // Integer percentage, truncated. Example: 37 packets written of 250 gives 3700 / 250 =
            // 14.
            return (count * 100) / totalPacket;
        }
        /// <summary>
        ///重設FW Update百分比
        /// </summary>		
        public void ResetUpdatePercent()
        {
            // Clears the static totals that WritePager adds to and ppg's written-packet count;
            // call it before each update so progress starts from zero.
            totalPacket = 0;
            totalMainProgramPacket = 0;
            totalBootloaderPacket = 0;
            ppg.ResetWritePacketCount();
        }
		
        /// <summary>
        ///是否執行到Bootloader寫入
        /// </summary>		
        public bool isUpdateOverBootloader()
        {
            // Main-program-only updates never write the bootloader, so they report true at once.
            // For other types the result turns true once ppg's written count exceeds
            // totalBootloaderPacket. Because the full update writes the bootloader range first,
            // with 300 bootloader packets the 301st written packet marks that range as done.
            if (updateType == (int)Type.G1_MainProgram)
            {
                return true;
            }
            else if (ppg.GetWritePacketCount() > totalBootloaderPacket)
            {
                return true;
            }
            return false;
        }
    }
}
