/*
 * Runs a pager firmware upgrade over a serial port, handing every device operation by name to
 * methods run through the shared _ldfs object. BeginUpgrade first test-opens the COM port in
 * SetSerialPort. VerifyG1Version then reads the device version and checksum and compares them with
 * the list VersionControl loads from an embedded text file, and only if both checks pass does it
 * start startUpdate on a new thread. That thread optionally backs up the codeplug to S-record
 * files, then writes EEPROM values, menu prompts, the firmware image, prompt tables and pager RTC,
 * stopping at the first failure. Results reach the caller through ErrorProcessor and
 * Form_Main.finish, and isInBootloader, set during verification, decides whether the pre-firmware
 * steps run.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using TestMenuPromptUpdate;

namespace FW_Update_ServicePack
{
    class UpgradeProcedure
    {
        /// <summary>
        /// Only SetSerialPort configures and test-opens this port, and it closes it again before
        /// the version queries receive it; the upgrade thread passes the port name _comPort
        /// instead.
        /// </summary>
        private SerialPort sp = new SerialPort();
        /// <summary>
        /// ReadLegalVersion is called on this object during each VerifyG1Version, which fills its
        /// LegalVersion and LastVersionChecksum lists.
        /// </summary>
        private VersionControl VerCtrl = new VersionControl();

        /// <summary>
        /// GetVersionOfG1InProgrammer fills this with the 9-character version read from the device.
        /// It stays empty when the device answers only as bootloader, and VerifyG1Version takes
        /// that as a bootloader upgrade.
        /// </summary>
        public string _versionInG1 = "";
        /// <summary>
        /// Eight hex characters taken from the device reply with the byte pairs in reverse order,
        /// compared with the checksums from the L lines of VersionControl.
        /// </summary>
        public string _checksumInG1 = "";

        private ldfs _ldfs;
        private Thread UpgradeThread;
        
        private string _newVersion = "";
        private string _comPort = "";
        /// <summary>
        /// Fixed serial settings read only by SetSerialPort; a parity or stop-bits string that
        /// matches no case leaves the port's existing setting in place.
        /// </summary>
        private int baudRate = 115200;
        private string parity = "NONE";
        private string stopBits = "1";
        /// <summary>
        /// Passed unchanged to the UpdateFirmware call.
        /// </summary>
        private int _updateRange = 2;
        //true : use resource file
        //false : use path file
        private bool _isMotUseResource = true;
        /// <summary>
        /// Stays empty unless the constructor is told not to use the embedded firmware resource.
        /// </summary>
        private string _motPath = "";
        //　是否在Bootloader 升級
        private bool isInBootloader = false;

        //default constructor function
        public UpgradeProcedure()
        {

        }

        //constructor with parameter
        public UpgradeProcedure(string newVersion,string COMPort, int updateRange, ref ldfs ldfs,bool isMotUseResource,string motPath)
        {
            _newVersion = newVersion;
            _comPort = COMPort;
            _updateRange = updateRange;
            // The parameter is taken by ref, but only the object reference is stored, so later
            // Invoke calls go to the caller's ldfs object.
            _ldfs = ldfs;
            _isMotUseResource = isMotUseResource;
            if (!isMotUseResource)
            {
                _motPath = motPath;
            }
        }

        /// <summary>
        /// 函數說明：開始升級 Firmware
        /// </summary>
        public int BeginUpgrade()
        {
            //Verify com port
            if (-1 == SetSerialPort())
            {
                return -1;
            }
            else //check VersionInG1 and ldVersion
            {
                // A return of 0 only means the worker thread was started, not that the upgrade
                // succeeded; -1 means the port or version check failed and has already recorded
                // its error.
                if (VerifyG1Version())
                {
                    ParameterizedThreadStart pts = new ParameterizedThreadStart(startUpdate);
                    UpgradeThread = new Thread(pts);
                    UpgradeThread.Start();
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
        }

        //升級作業執行緒
        private void startUpdate(object o)
        {
            // Each step below stops the thread at its first failure by recording an error code
            // with ErrorProcessor and returning, so later steps and the finish flag are skipped.
            // The firmware DLL reports success as "0", while the prompt DLL reports failure as
            // "False".
            try
            {                
                System.Threading.Thread.Sleep(200);
                //return value of ExecuteCommand function.
                string result = "";
                //serial port return value.
                byte[] resultEEPROM = null;
                //read codeplug exist?
                string sFilename = "";
                // Both file names stay empty unless Config.isReadEEProm is set, and both saves run
                // under that same flag, so neither is written with an empty name.
                string sFilename2 = "";

                //確認是否在 Bootloader 升級
                //如果不在 Bootloader 升級則可以做 Backup EEPROM 和欲刪除 Code Plug 的動作
                if (!isInBootloader)
                {
                    //check eeprom exist?
                    if (Config.isReadEEProm)
                    {
                        // -------  ------ Backup Codeplug ------------- -------
                        //read eeprom
                        string eAddress = "3FD2";
                        // Reads the block at address 3FD2 with length string 001A; it is turned
                        // into text with null characters removed to form the ESN prefix of both
                        // backup file names.
                        string eDataLength = "001A";

                        resultEEPROM = (byte[])_ldfs.Invoke("G1FwUpdate.dll", "G1FwUpdate", "UpdateProgramKernel", "ReadThenReturnEEPROM", _comPort, eAddress, eDataLength);
                        if (null == resultEEPROM)
                        {
                            ErrorProcessor.SetErrorInformation(true, "151", "Read Codeplug Failed");
                            return;
                        }

                        string ESN = Global.HexStringToASCII(Global.ByteArrayToHexStringSpace(resultEEPROM)).Replace("\0", "");
                        // nV is the 9 characters from index 12 of the new version name. oV is
                        // Config._oldVersion, which ReadLegalVersion sets from V lines, so the
                        // first backup carries the old version and the second the new one.
                        string nV = Config._newVersion.Substring(12, 9);
                        string oV = Config._oldVersion;
                        //cp1名稱 :   ESN + old version + "_1.cp"   ; 
                        sFilename = Path.Combine(Form_Main.ExePath, ESN + "_" + oV + "_1.cp");
                        //cp2名稱 :   ESN + new version + "_2.cp"   ;
                        sFilename2 = Path.Combine(Form_Main.ExePath, ESN + "_" + nV + "_2.cp");

                        string cAddress = "0000";
                        string cDataLength = "8000";
                        // The full codeplug is read from address 0000 before anything is written,
                        // so the _1.cp file holds the device state from before the upgrade.
                        resultEEPROM = (byte[])_ldfs.Invoke("G1FwUpdate.dll", "G1FwUpdate", "UpdateProgramKernel", "ReadThenReturnEEPROM", _comPort, cAddress, cDataLength);
                        if (null == resultEEPROM)
                        {
                            ErrorProcessor.SetErrorInformation(true, "151", "Read Codeplug Failed");
                            return;
                        }
                        //存檔成 SRecord 格式
                        SaveCpFile(resultEEPROM, sFilename, cAddress);
                    }

                    //check eeprom need be write?
                    if (Config.isWriteEEProm)
                    {
                        // ReadAddressAndData fills the EEAddress and EEData lists, and entry i of
                        // each is written as one pair.
                        EEPROM_Managent eeprom = new EEPROM_Managent();
                        eeprom.ReadAddressAndData();
            
                        //write eeprom
                        for (int i = 0; i < eeprom.DataCount; i++)
                        {
                            byte[] eepromData = Global.HexStringToByteArray(eeprom.EEData.ToArray()[i].ToString());
                            string eepromAddress = eeprom.EEAddress.ToArray()[i].ToString();
                            // The byte count comes from the hex text length and is sent as two hex
                            // digits, e.g. data "A1B2C3" gives 6 / 2 = 3, sent as "03".
                            string eepromDataCount = (eeprom.EEData.ToArray()[i].ToString().Length / 2).ToString("X2");
                            result = _ldfs.Invoke("G1FwUpdate.dll", "G1FwUpdate", "UpdateProgramKernel", "WriteEEPROM", _comPort, eepromData, eepromAddress, eepromDataCount).ToString();

                            if (result != "0")
                            {
                                ErrorProcessor.SetErrorInformation(true, "152", "Write EEEPROM Failed");
                                return;
                            }
                        }
                    }

                    //check GSM Bit Exist
                    if (Config.isEnableBTModuleBit)
                    {
                        // Reads one byte at 4150 and one at 4018; a read that does not return
                        // exactly one byte stops the thread with code 154 or 155.
                        string rbtAddress = "4150";
                        string rbtDataLength = "1";
                        resultEEPROM = (byte[])_ldfs.Invoke("G1FwUpdate.dll", "G1FwUpdate", "UpdateProgramKernel", "ReadThenReturnEEPROM", _comPort, rbtAddress, rbtDataLength);
                        if (null != resultEEPROM && resultEEPROM.Length == 1)
                        {
                            string rGBAddress = "4018";
                            string rGBDataLength = "1";
                            string gsmBTBit = "";
                            byte[] resultGsmEEPROM = (byte[])_ldfs.Invoke("G1FwUpdate.dll", "G1FwUpdate", "UpdateProgramKernel", "ReadThenReturnEEPROM", _comPort, rGBAddress, rGBDataLength);
                            if (null != resultGsmEEPROM && resultGsmEEPROM.Length == 1)
                            {
                                // Builds the byte written back to 4018 from the top bits of both
                                // reads: the top bit of the 4150 byte becomes 0x40 and the top bit
                                // of the 4018 byte stays 0x80. Reads 0x90 and 0x05 give "40", and
                                // 0xFF and 0x80 give "C0"; every other bit of the 4018 byte is
                                // written as zero.
                                if (resultEEPROM[0] >= 128)
                                {
                                    if (resultGsmEEPROM[0] >= 128)
                                    {
                                        gsmBTBit = "C0";
                                    }
                                    else
                                    {
                                        gsmBTBit = "40";
                                    }
                                }
                                else
                                {
                                    if (resultGsmEEPROM[0] >= 128)
                                    {
                                        gsmBTBit = "80";
                                    }
                                    else
                                    {
                                        gsmBTBit = "00";
                                    }
                                }
                                byte[] eepromData = Global.HexStringToByteArray(gsmBTBit);
                                result = _ldfs.Invoke("G1FwUpdate.dll", "G1FwUpdate", "UpdateProgramKernel", "WriteEEPROM", _comPort, eepromData, rGBAddress, rGBDataLength).ToString();
                                if (result != "0")
                                {
                                    ErrorProcessor.SetErrorInformation(true, "152", "Write EEEPROM Failed");
                                    return;
                                }
                            }
                            else
                            {
                                ErrorProcessor.SetErrorInformation(true, "155", "Read GSM Module EEEPROM Failed");
                                return;
                            }
                        }
                        else
                        {
                            ErrorProcessor.SetErrorInformation(true, "154", "Read BT Menu EEEPROM Failed");
                            return;
                        }
                    }

                    //check menu prompt exist?
                    if (Config.isUpdateMenuPrompt)
                    {
                        // Resource names are manifest names in the executing assembly with the
                        // FW_Update_ServicePack. prefix, and the stream goes directly to the menu
                        // prompt DLL.
                        string menuPrompt = "FW_Update_ServicePack." + Config._menuPrompt;
                        Stream ioStream = GetExecuteAssemblyManifestResourceStream(menuPrompt);
                        result = _ldfs.Invoke("G1MenuPromptUpdate.dll", "G1MenuPromptUpdate", "UpdateMenuPrompt", "UpdateMenuPromptByStream", _comPort, ioStream).ToString();
                        if ("False" == result)
                        {
                            ErrorProcessor.SetErrorInformation(true, "153", "Menu Prompt Update Failed");
                            return;
                        }
                    }

                    //write eeprom
                    //建立 Codeplug 8K 檔案 Name:P25IDCW0000000_R01.04.00_EN_3.cp;
                    if (Config.isReadEEProm)
                    {
                        // The second full codeplug read is taken after the EEPROM writes and the
                        // menu prompt update, and it is saved as the _2.cp file under the new
                        // version name.
                        string cAddress = "0000";
                        string cDataLength = "8000";
                        resultEEPROM = (byte[])_ldfs.Invoke("G1FwUpdate.dll", "G1FwUpdate", "UpdateProgramKernel", "ReadThenReturnEEPROM", _comPort, cAddress, cDataLength);
                        if (null == resultEEPROM)
                        {
                            ErrorProcessor.SetErrorInformation(true, "151", "Read Codeplug Failed");
                            return;
                        }
                        SaveCpFile(resultEEPROM, sFilename2, cAddress);
                    }
                }//end of : if (!isInBootloader)
        
                //update percent counts the firmware packets only
                _ldfs.Invoke("G1FwUpdate.dll", "G1FwUpdate", "UpdateProgramKernel", "ResetUpdatePercent");
                //check if uses mot path
                if (!_isMotUseResource)
                {
                    // The image comes either from the file at _motPath or from an embedded
                    // resource named after _newVersion, and both go to UpdateFirmware with
                    // _updateRange. The percent counter is reset just before this call, so
                    // progress counts only the firmware packets.
                    result = _ldfs.Invoke("G1FwUpdate.dll", "G1FwUpdate", "UpdateProgramKernel", "UpdateFirmware", _comPort, _motPath, _updateRange).ToString();
                }
                else
                {
                    string motResource = "FW_Update_ServicePack." + _newVersion;
                    Stream motStream = GetExecuteAssemblyManifestResourceStream(motResource);
                    result = _ldfs.Invoke("G1FwUpdate.dll", "G1FwUpdate", "UpdateProgramKernel", "UpdateFirmware", _comPort, motStream, _updateRange).ToString();
                }

                // Any result other than "0" becomes the error code itself.
                if ("0" != result)
                {
                    ErrorProcessor.SetErrorInformation(true, result, "Update Failed");
                    return;
                }

                //check if update prompted
                Thread.Sleep(1000);
                // The prompt table is written before the prompt data, and both only after a
                // further 4 s wait on top of the 1 s pause after the firmware.
                if (Config.isUpdatePrompt)
                {
                    Thread.Sleep(4000);
                    string promptTableResource = "FW_Update_ServicePack." + Config._PromptTable;
                    Stream ioStream = GetExecuteAssemblyManifestResourceStream(promptTableResource);
                    result = _ldfs.Invoke("G1MenuPromptUpdate.dll","G1MenuPromptUpdate","UpdatePrompt","UpdatePromptTableByStream",_comPort,ioStream).ToString();
                    if ("False" == result)
                    {
                        ErrorProcessor.SetErrorInformation(true, "153", "Prompt Table Update Failed");
                        return;
                    }

                    string promptDataResource = "FW_Update_ServicePack." + Config._PromptData;
                    ioStream = GetExecuteAssemblyManifestResourceStream(promptDataResource);
                    result = _ldfs.Invoke("G1MenuPromptUpdate.dll", "G1MenuPromptUpdate", "UpdatePrompt", "UpdatePromptDataByStream", _comPort, ioStream).ToString();
                    if ("False" == result)
                    {
                        ErrorProcessor.SetErrorInformation(true, "153", "Prompt Data Update Failed");
                        return;
                    }
                }

                // The pager RTC update runs on every upgrade, with no Config flag, including
                // bootloader upgrades.
                result = _ldfs.Invoke("G1MenuPromptUpdate.dll", "G1PagerRTCUpdate", "UpdatePagerRTC", "UpdatePagerRTCByStream", _comPort).ToString();
                if ("False" == result)
                {
                    ErrorProcessor.SetErrorInformation(true, "153", "Pager RTC Update Failed");
                    return;
                }

                //update finished
                Form_Main.finish = true;
                // Form_Main.finish is the only success signal, and this is the only path that
                // clears isInBootloader.
                isInBootloader = false;
            }
            catch (Exception ex)
            {
                // Any unexpected exception sets ErrorProcessor.HasError and shows its message in a
                // box from this worker thread; finish stays unset.
                ErrorProcessor.HasError = true;
                MessageBox.Show(ex.Message, "錯誤", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
                

        //函數說明：依據 SRecord 格式 OutPut 為 CodeplugFile
        private static void SaveCpFile(byte[] resultEEPROM, string sfilename, string startAdd)
        {
            // Splits the hex text into items and groups them 16 at a time into S-record lines
            // through Global.PackingSRecord, whose address is the record index times 16 plus
            // startAdd.
            string total = Global.ByteArrayToHexStringSpace(resultEEPROM).Trim();
            string[] ori = total.Split(' ');
            int len = 0;

            // len counts the records needed: for 26 items, (26 - 1) % 16 = 9 > 0, so len = 25 / 16
            // + 1 = 2.
            if ((ori.Length - 1) % 16 > 0)
            {
                len = (ori.Length - 1) / 16 + 1;
            }
            else
            {
                len = (ori.Length - 1) / 16;
            }

            string[] str = new string[len];
            string lineHex = "";
            int k = 0;
            foreach (string item in ori)
            {
                lineHex += item;

                // A record closes once 32 characters have been gathered, which is 16 items of two
                // characters each; with startAdd "0000", record k gets address k * 16.
                if (lineHex.Length == 32)
                {
                    str[k] = Global.PackingSRecord(lineHex, k * 16 + Convert.ToInt32(startAdd));
                    lineHex = "";
                    k++;
                }
            }

            // Trace for 26 items: the loop fills str[0] and leaves 10 items in lineHex with k = 1,
            // and since 1 == len - 1 they become the short final record str[1]. With 32 items, len
            // = 2 and the loop ends with k = 2, so nothing more is written.
            if (k == len - 1)
            {
                str[k] = Global.PackingSRecord(lineHex, k * 16 + Convert.ToInt32(startAdd));
            }
            // File.WriteAllLines replaces any existing file of the same name.
            File.WriteAllLines(sfilename, str);
        }

        //函數說明：依 resource 檔名，取得 Resource Stream
        private static Stream GetExecuteAssemblyManifestResourceStream(string resourceName)
        {
            // GetManifestResourceStream returns null when no resource has that name.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
        }

        /// <summary>
        /// 函數說明：驗證G1是否有連線，和版本是否相同
        /// </summary>
        /// <returns></returns>
        private bool VerifyG1Version()
        {
            //get version in pager
            if (GetVersionOfG1InProgrammer())
            {

                // ReadLegalVersion also sets Config._oldVersion, which the upgrade thread uses in
                // the first backup file name, so it must run before startUpdate.
                VerCtrl.ReadLegalVersion();
                if (VerCtrl.LegalVersion.Count != 0)
                {
                    bool isUpdateButNoReboot = false;
                    foreach (object v in VerCtrl.LegalVersion)
                    {
                        // A version found in the legal list is accepted unless the device checksum
                        // also matches a checksum from an L line; then the pager counts as already
                        // updated, error 55 is recorded and a message box is shown.
                        if (_versionInG1 == v.ToString())
                        {
                            foreach (object versionChecksum in VerCtrl.LastVersionChecksum)
                            {
                                if (_checksumInG1 == versionChecksum.ToString())
                                {
                                    ErrorProcessor.SetErrorInformation(true, "55", "The Pager have been updated.");
                                    MessageBox.Show("The Pager have been updated.", "Confirm window");
                                    return false;
                                }
                            }

                            return true;
                        }
                    }

                    if (!isUpdateButNoReboot)
                    {
                        // An empty _versionInG1 means the device was found only through the
                        // bootloader query. The upgrade then runs in bootloader mode and skips the
                        // codeplug, EEPROM and menu prompt steps before the firmware.
                        if ("" != _versionInG1)
                        {
                            ErrorProcessor.SetErrorInformation(true, "50", "Version is not match");
                        }
                        else
                        {
                            //check if it is in bootloader
                            //在Bootloader 升級里的 Flag
                            isInBootloader = true;
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // The list is also empty when ReadLegalVersion catches an error and clears it.
                    ErrorProcessor.SetErrorInformation(true, "51", "Ger version in resource error");
                }
            }
            else
            {
                ErrorProcessor.SetErrorInformation(true, "52", "Can't get G1 version or identify");
            }
            return false;
        }

        /// <summary>
        /// 函數說明：Get Version in LDF file
        /// </summary>
        private static bool GerVersionInResource(ref string resourceOldVersion)
        {
            // Needs at least 22 characters, and accepts only when characters 12-14 are "AVV" and
            // 19-20 are "EN". It then returns the 9 characters from index 12, laid out as AVV,
            // four digits, EN.
            if (Config._oldVersion.Length > 21)
            {
                if (("AVV" == Config._oldVersion.Substring(12, 3)) && ("EN" == Config._oldVersion.Substring(19, 2)))
                {
                    resourceOldVersion = Config._oldVersion.Substring(12, 9);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 函數說明: Get Version of pager in programmer mode
        /// </summary>
        private bool GetVersionOfG1InProgrammer()
        {
            string versionInG1infor = _ldfs.Invoke("G1FwUpdate.dll", "G1FwUpdate", "UpdateProgramKernel",
                                            "GetG1AndBootloader_VersionAndChecksum", sp).ToString();
            // The exact reply "Error Error" means the combined query failed. The device then
            // counts as found only if the bootloader version reply is exactly 61 characters, and
            // _versionInG1 is left unchanged.
            if ("Error Error" == versionInG1infor)
            {
                string bootloaderVersionResult = _ldfs.Invoke("G1FwUpdate.dll", "G1FwUpdate", "UpdateProgramKernel","GetBootloaderVersion", sp).ToString();
                if (61 == bootloaderVersionResult.Length)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (versionInG1infor.Length > 18)
            {
                // Accepts replies with "AVV" or "RVV" at index 9 and "EN" at index 16; the version
                // is the 9 characters starting at index 9.
                if ((("AVV" == versionInG1infor.Substring(9, 3)) && ("EN" == versionInG1infor.Substring(16, 2))) ||
                    (("RVV" == versionInG1infor.Substring(9, 3)) && ("EN" == versionInG1infor.Substring(16, 2))))
                {

                    _versionInG1 = versionInG1infor.Substring(9, 9);
                    // The checksum reverses the order of the four hex byte pairs at indices 53-60:
                    // if those characters are "11223344", the result is "44332211".
                    _checksumInG1 = versionInG1infor.Substring(59, 2) + versionInG1infor.Substring(57, 2) +
                                    versionInG1infor.Substring(55, 2) + versionInG1infor.Substring(53, 2);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// check if COM is alived
        /// </summary>
        private int SetSerialPort()
        {
            //check if port object is exist or opened
            if (sp != null && (!sp.IsOpen))
            { //get result from cbb_com
                // This branch is reached only when the port is closed; a port that is already open
                // falls through to return -1 with no error recorded.
                if ("" == _comPort)
                {
                    ErrorProcessor.SetErrorInformation(true, "53", "Please select COM");
                    return -1;
                }
                //update serialport object info
                sp.PortName = _comPort;
                sp.BaudRate = baudRate;
                switch (parity.ToUpper())
                {
                    case "EVEN":
                        sp.Parity = Parity.Even;
                        break;
                    case "MARK":
                        sp.Parity = Parity.Mark;
                        break;
                    case "NONE":
                        sp.Parity = Parity.None;
                        break;
                    case "ODD":
                        sp.Parity = Parity.Odd;
                        break;
                    case "SPACE":
                        sp.Parity = Parity.Space;
                        break;
                }
                sp.DataBits = 8;
                switch (stopBits)
                {
                    case "1":
                        sp.StopBits = StopBits.One;
                        break;
                    case "1.5":
                        sp.StopBits = StopBits.OnePointFive;
                        break;
                    case "2":
                        sp.StopBits = StopBits.Two;
                        break;
                }

                try
                {
                    // The port is opened only to prove it can be used, then closed right away;
                    // later DLL calls receive either sp or the port name.
                    sp.Open();
                }
                catch (Exception)
                {
                    ErrorProcessor.SetErrorInformation(true, "54", "Serial port exception, please check COM");
                    return -1;
                }

                sp.Close();
                // 1 means success, and BeginUpgrade checks only for -1.
                return 1;
            }
            return -1;
        }      
    }
}
