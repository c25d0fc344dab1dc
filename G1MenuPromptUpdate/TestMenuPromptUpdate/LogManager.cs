using System;
using System.Diagnostics;


namespace TestMenuPromptUpdate
{
    /// <summary>
    /// Only static members are exposed, and the private constructor prevents creating instances.
    /// </summary>
    public class LogManager
    {
        /// <summary>
        /// 輸出日誌等級
        /// </summary>
        public enum LogLevel
        {
            /// <summary>
            /// The declaration order fixes the numeric values, with DEBUG as 0 and FATAL as 4, so
            /// inserting a level renumbers the ones after it.
            /// </summary>
            DEBUG,
            INFO,
            WARN,
            ERROR,
            FATAL
        }

        /// <summary>
        /// 紀錄DEBUG等級
        /// </summary>
        /// <param name="log"></param>
        /// <param name="type"></param>
        public static void SendDebug(string log, Type type)
        {
            Send(log, LogLevel.DEBUG, type);
        }

        /// <summary>
        /// 紀錄INFO等級
        /// </summary>
        /// <param name="log"></param>
        /// <param name="type"></param>
        public static void SendInfo(string log, Type type)
        {
            Send(log, LogLevel.INFO, type);
        }

        /// <summary>
        /// 紀錄WARN等級
        /// </summary>
        /// <param name="log"></param>
        /// <param name="type"></param>
        public static void SendWarn(string log, Type type)
        {
            Send(log, LogLevel.WARN, type);
        }

        /// <summary>
        /// 紀錄ERROR等級
        /// </summary>
        /// <param name="log"></param>
        /// <param name="type"></param>
        public static void SendError(string log, Type type)
        {
            Send(log, LogLevel.ERROR, type);
        }

        /// <summary>
        /// 紀錄FATAL等級
        /// </summary>
        /// <param name="log"></param>
        /// <param name="type"></param>
        public static void SendFatal(string log, Type type)
        {
            Send(log, LogLevel.FATAL, type);
        }

        /// <summary>
        /// Private so that logging always goes through the static Send methods.
        /// </summary>
        private LogManager()
        {
        }

        /// <summary>
        /// 發送日誌
        /// </summary>
        /// <param name="log"></param>
        /// <param name="level"></param>
        /// <param name="type"></param>
        public static void Send(string log, LogLevel level, Type type)
        {
            // Only DEBUG and INFO produce output, and WARN, ERROR and FATAL return without writing
            // anything. Debug.WriteLine calls are removed when DEBUG is undefined, together with
            // their argument evaluation. A null type therefore throws only in builds where DEBUG
            // is defined.
            switch (level)
            {
                case LogLevel.DEBUG:
                    // The level and type make one header line, and the message follows on its own
                    // line.
                    Debug.WriteLine("[DEBUG] " + type.ToString());
                    Debug.WriteLine(log);
                    break;

                case LogLevel.INFO:
                    Debug.WriteLine("[INFO] " + type.ToString());
                    Debug.WriteLine(log);
                    break;

                case LogLevel.WARN:
                    break;

                case LogLevel.ERROR:
                    break;

                case LogLevel.FATAL:
                    break;
            }
        }

    }

}
