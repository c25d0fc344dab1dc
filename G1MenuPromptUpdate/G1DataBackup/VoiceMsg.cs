/*
 * Reads a pager's EEPROM over a serial port, and separately turns a stream of S2 records into a
 * byte image that it writes to the pager's music alert flash. Both paths open the port named by
 * COMPort at 115200 baud, 8 data bits, no parity, one stop bit, and drive it through a
 * ProtocolManager. They then close the port and report the outcome as a bool. Failures are
 * recorded in the static Errorcode and ErrorMessage. Data read or parsed is kept in tmpdata.
 */
using System;
using System.IO.Ports;
using System.IO;
using TestMenuPromptUpdate;


namespace G1DataBackup
{
    public class VoiceMsg
    {
        #region 公共类

        /// <summary>
        /// Errorcode and ErrorMessage are static, so all instances share them. No success path
        /// resets them, so read them only after a call has returned false.
        /// </summary>
        public int GetErrorcode()
        {
            return Errorcode;
        }
        public string GetErrorMessage()
        {
            return ErrorMessage;
        }

       
        /// <summary>
        /// 获取DLL版本信息
        /// </summary>
        /// <returns></returns>
        public string GetDLLVersion()
        {
            // Reports the version of the assembly that contains this class.
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        #endregion

        #region 改变菜单提示音
        /// <summary>
        /// Set by each public entry point before ReadCodeplugFile runs, because that method opens
        /// the port named here.
        /// </summary>
        string COMPort = "";
        static int Errorcode = 0;
        static string ErrorMessage = "";

        public bool OpenCpUpdateMenuPrompt(string COM)
        {
            COMPort = COM;
            if (!ReadCodeplugFile()) return false;
            else return true;                      
        }
	    /// <summary>
	    /// Takes a port name, not a stream, and does the same EEPROM read as
	    /// OpenCpUpdateMenuPrompt.
	    /// </summary>
	    public  bool ReadByStream(string COM)
        {
            COMPort = COM;
            if (!ReadCodeplugFile()) return false;
            else return true;            
        }


        /// <summary>
        /// Holds the bytes from the last EEPROM read or the last parsed stream.
        /// </summary>
        byte[] tmpdata;
        /// <summary>
        /// Codes are 103 when the port cannot be opened, 104 when the read fails (the port is
        /// closed first), and 105 when closing fails.
        /// </summary>
        private bool ReadCodeplugFile()
		{
			CodeplugManager cm = new CodeplugManager();
			try
			{
                System.IO.Ports.SerialPort _serialPort;
                TestMenuPromptUpdate.ProtocolManager pm;
                try
                {
                    _serialPort = new System.IO.Ports.SerialPort(COMPort, 115200, Parity.None, 8, StopBits.One);
                    _serialPort.Open();

                    pm = new TestMenuPromptUpdate.ProtocolManager(ref _serialPort);
                }
                catch
                {
                    Errorcode = 103;
                    ErrorMessage = "Open COM failed";
                    return false;
                }

                try
                {
                    // A null result is turned into an exception so one catch handles both thrown
                    // errors and an empty reply.
                    tmpdata = pm.PerformPagerRead(PagerProgramming.PP_OperateCode.ReadEEPROMByAddress, 1);
                    if (tmpdata == null)
                    {
                        throw new Exception("Read EEPROM failed");
                    }
                }
                catch
                {
                    Errorcode = 104;
                    ErrorMessage = "Write CodePlug failed";
                    _serialPort.Close();
                    return false;
                }

                try
                {
                    _serialPort.Close();
                }
                catch
                {
                    Errorcode = 105;
                    ErrorMessage = "Close COM failed";
                    return false;
                }

                return true;
			}
			catch
			{
				return false;
			}
		}
        #endregion


        /// <summary>
        /// Code 101 means ReadFromFile threw and 102 means it returned no bytes. A null result
        /// throws at the length check and ends in the outer catch with code 106.
        /// </summary>
        private bool ReadCodeplugFile(Stream fileName)
		{
			CodeplugManager cm = new CodeplugManager();
			try
			{
				try
				{
                    tmpdata = cm.ReadFromFile(fileName);
				}
				catch
				{
                    Errorcode = 101;
                    ErrorMessage = "Reads the " + fileName.ToString() + " failed";
					return false;
				}
				if (0 == tmpdata.Length)
				{
                    Errorcode = 102;
                    ErrorMessage = "Reads the " + fileName.ToString() + " failed";
					return false;
				}

                System.IO.Ports.SerialPort _serialPort;
                TestMenuPromptUpdate.ProtocolManager pm;
                try
                {
                    _serialPort = new System.IO.Ports.SerialPort(COMPort, 115200, Parity.None, 8, StopBits.One);
                    _serialPort.Open();

                    pm = new TestMenuPromptUpdate.ProtocolManager(ref _serialPort);
                }
                catch
                {
                    Errorcode = 103;
                    ErrorMessage = "Open COM failed";
                    return false;
                }

                try
                {
                    // Sends the whole parsed image in one WriteMusicAlertFlash operation, and a
                    // false reply is treated like an exception.
                    bool blnState = pm.PerformPagerWrite(PagerProgramming.PP_OperateCode.WriteMusicAlertFlash, tmpdata, 1);
                    if (!blnState)
                    {
                        throw new Exception("Write CodePlug failed");
                    }
                }
                catch
                {
                    Errorcode = 104;
                    ErrorMessage = "Write CodePlug failed";
                    _serialPort.Close();
                    return false;
                }

                try
                {
                    _serialPort.Close();
                }
                catch
                {
                    Errorcode = 105;
                    ErrorMessage = "Close COM failed";
                    return false;
                }

                return true;
			}
			catch
			{
                // Only the code is set here, so ErrorMessage keeps whatever text an earlier
                // failure left.
                Errorcode = 106;
				return false;
			}
		}
    }
}
