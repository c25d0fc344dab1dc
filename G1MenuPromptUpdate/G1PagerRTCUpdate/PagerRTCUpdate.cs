using System;
using TestMenuPromptUpdate;
using System.IO.Ports;
using System.IO;
namespace G1PagerRTCUpdate
{
    /// <summary>
    /// UpdatePagerRTC, writes the PC's current time to the pager's RTC.
    /// </summary>
    public class UpdatePagerRTC
    {
        /// <summary>
        /// Static, so every instance shares these. A successful update does not reset them, so they
        /// only describe the last failure.
        /// </summary>
        private static int Errorcode = 0;
        private static string ErrorMessage = "";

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
        /// Nine bytes: four single-digit year bytes, then month, day, hour, minute and second as
        /// one byte each.
        /// </summary>
        private byte[] tmpdata = new byte[9];
        private string COMPort = "";//used for store the que com

        /// <summary>
        /// this function is for updating Pager RTC
        /// </summary>
        /// <returns></returns>
        public bool UpdatePagerRTCByStream(string COM)
        {
            // COMPort must be set before the write, because the worker opens the port by this
            // name.
            COMPort = COM;
            if (!WriteCurrentTimeToPager())
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// this function is for writing the current time to the pager RTC
        /// </summary>
        /// <returns>if success, return true; else return false></returns>
        private bool WriteCurrentTimeToPager()
        {
            // This uses the same open, write, close sequence and codes as the file writers: 103
            // for open, 104 for building or sending the time, 105 for close.
            try
            {               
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
                    int i;

                    // This is the PC's local time, not UTC. The fixed-width format puts each field
                    // at a known offset: year 0-3, month 4-5, day 6-7, hour 8-9, minute 10-11,
                    // second 12-13.
                    string strNow = DateTime.Now.ToString("yyyyMMddHHmmss");

                    // Each year digit becomes its own byte with a value from 0 to 9, so a
                    // four-digit year fills bytes 0 to 3.
                    for (i = 0; i < 4; i++)
                    {
                        tmpdata[i] = Convert.ToByte(strNow.Substring(i,1));
                    }

                    // i is 4 here and reaches 9 after the last line, which fills the nine-byte
                    // array exactly. Each two-digit field is parsed as a plain decimal number, so
                    // a minute of "07" becomes 7 and "45" becomes 45.
                    tmpdata[i++] = Convert.ToByte(strNow.Substring(4, 2));
                    tmpdata[i++] = Convert.ToByte(strNow.Substring(6, 2));
                    tmpdata[i++] = Convert.ToByte(strNow.Substring(8, 2));
                    tmpdata[i++] = Convert.ToByte(strNow.Substring(10, 2));
                    tmpdata[i++] = Convert.ToByte(strNow.Substring(12, 2));


                    bool result = pm.PreformPagerRTCUpdate(PagerProgramming.PP_OperateCode.WritePagerRTCUpdate, tmpdata, 1);
                    if (!result)
                    {
                        throw new Exception("Write CodePlug failed");
                    }
                }
                catch
                {
                    Errorcode = 104;
                    ErrorMessage = "Write CodePlug failed";
                    // The port is closed before returning so a later call can reopen it.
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
                // This is reached only if Close in the failure path above throws. Errorcode then
                // still holds 104.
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
                    bool result = pm.PerformPagerWrite(PagerProgramming.PP_OperateCode.WriteMenuPromptFlash, tmpdata, 1);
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
                Errorcode = 106;
                return false;
            }
        }
        
    }
}
