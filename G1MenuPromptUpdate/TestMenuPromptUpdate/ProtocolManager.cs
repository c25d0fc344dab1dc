/*
 * Exposes the pager exchange through a settable serial port and three entry points that forward to
 * RunPagerRead, RunPagerWrite and RunPagerRTCUpdate. PerformPagerRead returns the joined payload
 * on success and null on failure.
 */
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
            if (RunPagerRead(cmd, BussinessCode))
            {
                return ReadData;
            }
            else
                return null;
        }

        public bool PerformPagerWrite(PP_OperateCode cmd, byte[] data, int BussinessCode)
        {
            return RunPagerWrite(cmd, data, BussinessCode);
        }

        public bool PreformPagerRTCUpdate(PP_OperateCode cmd, byte[] data, int BussinessCode)
        {
            return RunPagerRTCUpdate(cmd, data, BussinessCode);
        }

        /// <summary>
        /// Holds no resources of its own; the serial port is not closed here.
        /// </summary>
        public void Dispose()
        {
        }

    }
}
