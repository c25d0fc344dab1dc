/*
 * Provides one shared object, obtained through GetInstance, that passes read and write commands to
 * a PagerProgram bound at construction to the public SerialDevice port. EnterPagerRead runs a read
 * command and returns the PagerProgram's ReadData only when the run reports success, otherwise
 * null. EnterPagerWrite returns the write run's success flag unchanged. Nothing here opens
 * SerialDevice, so callers must configure and open it themselves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;

namespace SystemKernel.Pelbenor.Library.Protocol
{
    public class GeneralProtocol
    {
        public enum TransferException : int
        {
            OutSide = -1,
            /// <summary>
            /// 成功
            /// </summary>
            Success = 0,
            /// <summary>
            /// 數據錯誤
            /// </summary>
            DataFail = 1,
            /// <summary>
            /// 等待回應超時
            /// </summary>
            NoResponse = 2,
            /// <summary>
            /// 設備回的失敗代碼  StatusFail
            /// </summary>
            DeviceFail = 3,
            /// <summary>
            /// 等待回應超時
            /// </summary>
            TimeOut = 4,
            /// <summary>
            /// 超過最大等待回應次數
            /// </summary>
            OverMaxRequest = 5,
            /// <summary>
            /// 呼叫的函式不對
            /// </summary>
            NoProcess = 6
        }
        /// <summary>
        /// 通訊物件
        /// </summary>
        public SerialPort SerialDevice = new SerialPort();
        /// <summary>
        /// TimeOut計數物件
        /// </summary>
        private Stopwatch timeout = new Stopwatch();

        #region Slow Read Protocol
        /// <summary>
        /// Created by the field initializer, so it already exists when the constructor hands it the
        /// port.
        /// </summary>
        private readonly PagerProgram pp = new PagerProgram();

        #endregion
        #region Slow Write Protocol
        private List<byte> bBuffer = new List<byte>();

        #endregion
        /// <summary>
        /// 建構式
        /// 建立初始值設定
        /// 建立連線
        /// </summary>
        private GeneralProtocol()
        {
            //建立PagerProgram的連線
            pp.SetSerialPort(ref SerialDevice);				
        }
   
        /// <summary>
        /// 透過傳入的指令，讀取設備的內容
        /// </summary>
        /// <param name="cmd">讀取指令</param>
        /// <returns>讀取回來的數值 byte[]</returns>
        public byte[] EnterPagerRead(PagerProgram.PP_OperateCode cmd)
        {				
            Boolean result = false;
            // ReadData is returned only when the run succeeds; on failure the caller gets null and
            // never sees the buffer.
            result = pp.RunPagerRead(cmd);
            //讀取動作
            if (result)
                return pp.ReadData;
            else
                return null;
        } 
       
        /// <summary>
        /// 透過傳入的指令，將資料寫入設備
        /// </summary>
        /// <param name="cmd">寫入指令</param>
        /// <param name="data">寫入的資料</param>
        /// <returns>是否寫入成功</returns>
        public Boolean EnterPagerWrite(PagerProgram.PP_OperateCode cmd,byte[] data)
        {				
            Boolean result = false;
            result = pp.RunPagerWrite(cmd, data);
            if (result)
            {

            }
            return result;
        } 
      


        #region 單一實例
        /// <summary>
        /// Built during type initialization, so the private constructor runs once and binds pp to
        /// SerialDevice before GetInstance can return the instance.
        /// </summary>
        private static readonly GeneralProtocol classInstance =
            new GeneralProtocol();

        public static GeneralProtocol GetInstance()
        {
            return classInstance;
        }
        #endregion
    }
}
