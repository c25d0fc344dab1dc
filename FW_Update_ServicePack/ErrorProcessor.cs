/*
 * Keeps one global error record that each SetErrorInformation call overwrites; GetErrorInformation
 * formats it, giving "Error 0: " before any error is set.
 */
namespace FW_Update_ServicePack
{
    /// <summary>
    /// 記錄升級過程的錯誤代碼與訊息，顯示在狀態列
    /// </summary>
    public static class ErrorProcessor
    {
        public static bool HasError = false;
        private static string _errorCode = "0";
        private static string _errorMessage = "";

        public static void SetErrorInformation(bool hasError, string code, string message)
        {
            HasError = hasError;
            _errorCode = code;
            _errorMessage = message;
        }

        public static string GetErrorInformation()
        {
            return "Error " + _errorCode + ": " + _errorMessage;
        }
    }
}
