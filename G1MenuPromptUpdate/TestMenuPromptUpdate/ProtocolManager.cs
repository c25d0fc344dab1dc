using System;
using System.IO.Ports;

namespace TestMenuPromptUpdate
{
    public class ProtocolManager : PagerProgramming, IDisposable
    {
        public ProtocolManager()
            : base()
        {
        }

        public ProtocolManager(ref SerialPort sp)
            : base()
        {
            SetSerialPort(ref sp);
        }

        public SerialPort SerialDevice
        {
            get { return serialDevice; }
            set { serialDevice = value; }
        }

        public byte[] PerformPagerRead(PP_OperateCode cmd, int BussinessCode)
        {            
            bool returnValue = false;

            returnValue = RunPagerRead(cmd, BussinessCode);
            if (returnValue == true)
            {
                return ReadData;
            }
            else
                return null;
        }

        public bool PerformPagerWrite(PP_OperateCode cmd, byte[] data, int BussinessCode)
        {
            bool returnValue = false;
            returnValue = RunPagerWrite(cmd, data, BussinessCode);

            return returnValue;
        }

        public bool PreformPagerRTCUpdate(PP_OperateCode cmd, byte[] data, int BussinessCode)
        {
            return RunPagerRTCUpdate(cmd, data, BussinessCode);
        }

        public void Dispose()
        {
        }

    }
}
