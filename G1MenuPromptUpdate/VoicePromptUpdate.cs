using System;
using TestMenuPromptUpdate;
using System.IO.Ports;
using System.IO;

namespace G1MenuPromptUpdate
{
    /// <summary>
    /// UpdateVoicePrompt, writes voice prompt data to the pager.
    /// </summary>
    public class UpdateVoicePrompt
    {
        /// <summary>
        /// Static, so shared by all instances and never cleared on success; read it only right
        /// after a failed call. 101 read failed, 102 empty data, 103 port open failed, 104 write
        /// failed, 105 close failed, 106 any other exception in the stream path.
        /// </summary>
        private static int Errorcode = 0;
        private static string ErrorMessage = "";
        private string COMPort = "";
        /// <summary>
        /// Keeps the last data read, across calls.
        /// </summary>
        private byte[] tmpdata;

        /// <summary>
        /// this function is used for geting menu update error code
        /// </summary>
        /// <returns></returns>
        public int GetErrorcode()
        {
            return Errorcode;
        }
        /// <summary>
        /// this fucntion is used for getting menu update error message
        /// </summary>
        /// <returns></returns>
        public string GetErrorMessage()
        {
            return ErrorMessage;
        }

        /// <summary>
        /// this function is for getting this dll version
        /// </summary>
        /// <returns></returns>
        public string GetDLLVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// This function only stores the com port and returns true
        /// </summary>
        /// <param name="mpFileName">g1.mp file path</param>
        /// <returns>always true</returns>
        public bool OpenCpUpdateMenuPrompt(string COM, string mpFileName)
        {
            // mpFileName is not used.
            COMPort = COM;
            return true;
        }

        /// <summary>
        /// this function is for updating voice prompt and alert
        /// </summary>
        /// <returns></returns>
        public bool UpdateVoicePromptByStream(string COM, Stream fileName)
        {
            // Replaces any port stored by OpenCpUpdateMenuPrompt.
            COMPort = COM;            
            if (!ReadCodeplugFile(fileName))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// this function is for open mp file and update to radio
        /// </summary>
        /// <param name="fileName">g1.mp file path</param>
        /// <returns>if success, return true; else return false></returns>
        private bool ReadCodeplugFile(string fileName)
        {
            CodeplugManager cm = new CodeplugManager();

            try
            {
                try
                {
                }
                catch
                {
                    Errorcode = 101;
                    ErrorMessage = "Reads the " + fileName + " failed";
                    return false;
                }
                if (0 == tmpdata.Length)
                {
                    Errorcode = 102;
                    ErrorMessage = "Reads the " + fileName.ToString() + " failed";
                    return false;
                }

                //Opens the com and initalize protocol
                SerialPort comport;
                ProtocolManager pm;
                try
                {
                    comport = new SerialPort(COMPort, 115200, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
                    comport.Open();
                    pm = new ProtocolManager(ref comport);
                }
                catch
                {
                    Errorcode = 103;
                    ErrorMessage = "Open COM failed";
                    return false;
                }

                //Performs a write transaction
                try
                {
                    bool result = pm.PerformPagerWrite(PagerProgramming.PP_OperateCode.WriteVoicePromptFlash, tmpdata, 1);
                    if (!result)
                    {
                        throw new Exception("Write CodePlug failed");
                    }
                }
                catch
                {
                    Errorcode = 104;
                    ErrorMessage = "Write CodePlug failed";
                    comport.Close();
                    return false;
                }

                //Done, now clean up.
                try
                {
                    comport.Close();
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

        /// <summary>
        /// this function is for open mp file stream and update to radio
        /// </summary>
        /// <param name="fileName">g1.mp file stream</param>
        /// <returns>if success, return true; else return false></returns>
        private bool ReadCodeplugFile(Stream fileName)
        {
            // Steps run in order: read, reject empty data, open the port, write, close. Each
            // failure sets its own code and returns, so the later steps are skipped.
            CodeplugManager cm = new CodeplugManager();

            try
            {
                //reads copelug file stream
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

                //Opens the com and initalize protocol
                SerialPort comport;

                ProtocolManager pm;
                try
                {
                    // 115200 baud, no parity, 8 data bits, one stop bit.
                    comport = new SerialPort(COMPort, 115200, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
                    comport.Open();

                    pm = new ProtocolManager(ref comport);
                }
                catch
                {
                    Errorcode = 103;
                    ErrorMessage = "Open COM failed";
                    return false;
                }

                //Performs a write transaction
                try
                {
                    // Business code 1. A false result is turned into an exception so it shares
                    // code 104 with thrown errors. The port is closed before returning.
                    bool result = pm.PerformPagerWrite(PagerProgramming.PP_OperateCode.WriteVoicePromptFlash, tmpdata, 1);
                    if (!result)
                    {
                        throw new Exception("Write CodePlug failed");
                    }
                }
                catch
                {
                    Errorcode = 104;
                    ErrorMessage = "Write CodePlug failed";
                    comport.Close();
                    return false;
                }

                //Done, now clean up.
                try
                {
                    comport.Close();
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
                // Only the code is set here. ErrorMessage keeps whatever an earlier failure left.
                Errorcode = 106;
                return false;
            }
        }
        
    }
}
