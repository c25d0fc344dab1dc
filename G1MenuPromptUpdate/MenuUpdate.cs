using System.IO.Ports;
using System.IO;


using System;
using TestMenuPromptUpdate;
namespace G1MenuPromptUpdate
{
    // G1 task:project-535 - add for menu update
    public class UpdateMenuPrompt
    {
        /// <summary>
        /// Static, so all UpdateMenuPrompt instances share one code and message. A successful call
        /// does not clear them, so they describe the last failure only.
        /// </summary>
        private static int Errorcode = 0;
        private static string ErrorMessage = "";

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

        private string COMPort = "";//used for store the que com
        /// <summary>
        /// This function is for updating menu and prompt
        /// </summary>
        /// <param name="mpFileName">g1.mp file path</param>
        /// <returns>if success, return true; else return false!</returns>
        public bool OpenCpUpdateMenuPrompt(string COM,string mpFileName)
        {
            // The port name must be stored before the worker runs, because the worker opens the
            // port from this field and not from a parameter.
            COMPort = COM;
            
            if (!ReadCodeplugFile(mpFileName))
            {
                
                return false;
            }
            else
            {                
                return true;
            }
        }
        /// <summary>
        /// This function is for updating menu and prompt by stream
        /// </summary>
        /// <param name="fileName">g1.mp file stream</param>
        /// <returns>if success, return true; else return false!</returns>
        public bool UpdateMenuPromptByStream(string COM, Stream fileName)
        {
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
            // The file is read completely before the port is opened, so a missing or empty file
            // fails with 101 or 102 without touching the serial port. The data is then sent with
            // WriteMenuPromptFlash. Codes are 103 for open, 104 for write and 105 for close.
            CodeplugManager cm = new CodeplugManager();
            try
            {
                //reads copelug file
                try
                {
                    tmpdata = cm.ReadFromFile(fileName);
                }
                catch
                {
                    Errorcode = 101;
                    ErrorMessage = "Reads the " + fileName + " failed";
                    return false;
                }
                // An empty file is rejected here. If ReadFromFile returned null, reading Length
                // throws and the outer catch returns false without setting a code.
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
                        // Open throws if the name is invalid or the port is already in use. Either
                        // case is reported as 103.
                        comport = new SerialPort(COMPort, 115200, System.IO.Ports.Parity.None, 8, StopBits.One);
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
                    // G1 task:project-535 - add for menu update
                    if (!pm.PerformPagerWrite(PagerProgramming.PP_OperateCode.WriteMenuPromptFlash, tmpdata, 1))
                    {
                        throw new Exception("Write CodePlug failed");
                    }
                }
                catch
                {
                    Errorcode = 104;
                    ErrorMessage = "Write CodePlug failed";
                    // The port is closed before returning so the next update can open it again. If
                    // this Close throws, the outer catch returns false with 104 still set.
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
                // The path-based worker sets no code here, so Errorcode keeps whatever the last
                // failure left. The stream-based worker sets 106 instead.
                return false;
            }
        }
        /// <summary>
        /// this function is for open mp file and update to radio by stream
        /// </summary>
        /// <param name="fileName">g1.mp file stream</param>
        /// <returns>if success, return true; else return false></returns>
        private bool ReadCodeplugFile(Stream fileName)
        {
            CodeplugManager cm = new CodeplugManager();
            
            try
            {
                //reads copelug file stream
                try
                {
                    // The whole stream is read into tmpdata before any serial traffic, the same as
                    // the path version.
                    tmpdata = cm.ReadFromFile(fileName);
                }
                catch
                {
                    Errorcode = 101;
                    // For a Stream, ToString gives the type name unless the stream type overrides
                    // it, so this message names the stream type rather than a file.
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
 
                        comport = new SerialPort(COMPort, 115200, System.IO.Ports.Parity.None, 8, StopBits.One);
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
                    // G1 task:project-535 - add for menu update
                    if (!pm.PerformPagerWrite(PagerProgramming.PP_OperateCode.WriteMenuPromptFlash, tmpdata, 1))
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
                // This catch is reached when a failure-path Close throws or tmpdata is null. It
                // overwrites 104 with 106 but keeps the earlier message.
                Errorcode = 106;
                return false;
            }
        }
    }
    // G1 task:project-535 - add for menu update
    public class UpdatePrompt
    {
        /// <summary>
        /// Static, so these are shared by all UpdatePrompt instances and not cleared on success.
        /// </summary>
        private static int Errorcode = 0;
        private static string ErrorMessage = "";
        private string COMPort = "";//used for store the que com

        private byte[] tmpdata;
 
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
        /// this function is used for geting menu update error code
        /// </summary>
        /// <returns></returns>
        public int GetErrorcode()
        {
            return Errorcode;
        }

        /// <summary>
        /// This function is for updating menu and prompt
        /// </summary>
        /// <param name="mpFileName">g1.mp file path</param>
        /// <returns>if success, return true; else return false!</returns>
        public bool OpenCpUpdateMenuPrompt(string COM, string mpFileName)
        {
            // The path-based update writes with WriteMenuPromptFlash, the same op code that
            // UpdateMenuPrompt uses.
            COMPort = COM;
            
            if (!ReadCodeplugFile(mpFileName))
            {
                
                return false;
            }
            else
            {                
                return true;
            }
        }
        /// <summary>
        /// This function is for updating prompt by stream
        /// </summary>
        /// <param name="fileName">g1.mp file stream</param>
        /// <returns>if success, return true; else return false!</returns>
        public bool UpdatePromptTableByStream(string COM, Stream fileName)
        {
            // The prompt table and the prompt data are separate transfers with their own op codes.
            // Each one opens and closes the port by itself.
            COMPort = COM;
            
            if (!UpdatePromptTableFile(fileName))
            {
                
                return false;
            }
            else
            {                
                return true;
            }
        }
        public bool UpdatePromptDataByStream(string COM, Stream fileName)
        {
            COMPort = COM;
            
            if (!UpdatePromptDataFile(fileName))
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
                //reads copelug file
                try
                {
                    tmpdata = cm.ReadFromFile(fileName);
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
                    bool result = false;
                    // G1 task:project-535 - add for menu update
                    result = pm.PerformPagerWrite(PagerProgramming.PP_OperateCode.WriteMenuPromptFlash, tmpdata, 1);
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
                    // G1 task:project-535 - add for menu update
                    if (!pm.PerformPagerWrite(PagerProgramming.PP_OperateCode.WriteMusicAlertFlash, tmpdata, 1))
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
                Errorcode = 106;
                return false;
            }
        }
        /// <summary>
        /// this function is for open prompt table file stream and update to radio
        /// </summary>
        /// <param name="fileName">prompt table file stream</param>
        /// <returns>if success, return true; else return false></returns>
        private bool UpdatePromptTableFile(Stream fileName)
        {            
            // This is the same sequence as the other stream workers, but the data is sent with
            // WritePromptTable. Codes are 101 to 105 for each step and 106 for anything else.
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
                    // G1 task:project-535 - add for menu update
                    if (!pm.PerformPagerWrite(PagerProgramming.PP_OperateCode.WritePromptTable, tmpdata, 1))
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
                Errorcode = 106;
                return false;
            }
        }

        /// <summary>
        /// this function is for open prompt data file stream and update to radio
        /// </summary>
        /// <param name="fileName">prompt data file stream</param>
        /// <returns>if success, return true; else return false></returns>
        private bool UpdatePromptDataFile(Stream fileName)
        {
            // result starts false, so a path that never gets a value from the write returns false.
            bool result = false;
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
                    // Unlike the other workers, a false result is not turned into code 104. The
                    // port is still closed, and false is returned with Errorcode and ErrorMessage
                    // unchanged.
                    result = pm.PerformPagerWrite(PagerProgramming.PP_OperateCode.WritePromptData, tmpdata, 1);
                  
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
                // true only when the write itself reported success and the close did not throw.
                return result;
            }
            catch
            {
                Errorcode = 106;
                return false;
            }
        }
    }
    // G1 task:project-535 - add for menu update
    public class UpdateMusicAlert
    {
        /// <summary>
        /// Static, so these are shared by all UpdateMusicAlert instances and not cleared on
        /// success.
        /// </summary>
        private static int Errorcode = 0;
        private static string ErrorMessage = "";
        private byte[] tmpdata;
        private string COMPort = "";//used for store the que com
 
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
        /// This function is for updating audio alert
        /// </summary>
        /// <param name="mpFileName">g1.mp file path</param>
        /// <returns>if success, return true; else return false!</returns>
        public bool OpenCpUpdateMenuPrompt(string COM, string mpFileName)
        {
            // Both the path and stream entry points send the file with WriteMusicAlertFlash.
            COMPort = COM;
            if (!ReadCodeplugFile(mpFileName))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// This function is for updating audio alert by stream
        /// </summary>
        /// <param name="fileName">g1.mp file stream</param>
        /// <returns>if success, return true; else return false!</returns>
        public bool UpdateMusicAlertByStream(string COM, Stream fileName)
        {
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
            // The file is read and checked for data before the port is opened. Codes are 101 read,
            // 102 empty, 103 open, 104 write and 105 close.
            CodeplugManager cm = new CodeplugManager();
            try
            {
                //reads copelug file
                try
                {
                    tmpdata = cm.ReadFromFile(fileName);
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
                    bool result = false;
                    // G1 task:project-535 - add for menu update
                    result = pm.PerformPagerWrite(PagerProgramming.PP_OperateCode.WriteMusicAlertFlash, tmpdata, 1);
                    if (!result)
                    {
                        throw new Exception("Write CodePlug failed");
                    }
                }
                catch
                {
                    Errorcode = 104;
                    ErrorMessage = "Write CodePlug failed";
                    // The port is closed before returning so it is not held open for the next
                    // call. If this Close throws, the outer catch returns false with 104 still
                    // set.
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
                // The path-based worker sets no code here, while the stream-based one sets 106.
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
            CodeplugManager cm = new CodeplugManager();

            try
            {
                //reads copelug file stream
                try
                {
                    // The stream is read completely before the serial port is opened.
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
                    // G1 task:project-535 - add for menu update
                    if (!pm.PerformPagerWrite(PagerProgramming.PP_OperateCode.WriteMusicAlertFlash, tmpdata, 1))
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
                // This is reached when a failure-path Close throws or tmpdata is null. 106
                // replaces any earlier code, but ErrorMessage is not changed.
                Errorcode = 106;
                return false;
            }
        }
    }

}
