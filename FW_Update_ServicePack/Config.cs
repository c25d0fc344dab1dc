/*
 * Process-wide settings held in public static fields that any code can read or overwrite; until
 * assigned, strings are empty, flags are false and _updateRange is 1.
 */
namespace FW_Update_ServicePack
{
    /// <summary>
    /// Configuration.txt 及 OldVersionsCanUpdate.txt 讀出的設定
    /// </summary>
    public static class Config
    {
        public static string _newVersion = "";
        public static string _oldVersion = "";
        public static int _updateRange = 1;
        public static bool isTestVersion = false;

        public static bool isUpdateMenuPrompt = false;
        public static string _menuPrompt = "";
        public static bool isUpdatePrompt = false;
        public static string _PromptTable = "";
        public static string _PromptData = "";

        public static bool isReadEEProm = false;
        public static bool isWriteEEProm = false;
        public static bool isEnableBTModuleBit = false;
    }
}
