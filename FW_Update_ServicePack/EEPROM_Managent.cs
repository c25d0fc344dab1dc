/*
 * Reads the embedded text resource line by line into parallel lists, so EEAddress[i] and EEData[i]
 * come from the same line and stay strings; DataCount counts the lines, and each call appends to
 * what earlier calls read.
 */
using System;
using System.Collections;
using System.Reflection;
using System.IO;

namespace FW_Update_ServicePack
{
    /// <summary>
    /// 讀取內嵌的 EEPROM.txt (ADDRESS=DATA) 要寫入 EEPROM 的位址與資料
    /// </summary>
    public class EEPROM_Managent
    {
        public ArrayList EEAddress = new ArrayList();
        public ArrayList EEData = new ArrayList();
        public int DataCount = 0;

        public void ReadAddressAndData()
        {
            Assembly _assembly = Assembly.GetExecutingAssembly();
            StreamReader _textStreamReader =
                new StreamReader(_assembly.GetManifestResourceStream(@"FW_Update_ServicePack.EEPROM.txt"));

            while (_textStreamReader.Peek() >= 0)
            {
                // A line without '=' throws IndexOutOfRangeException at sublines[1]; with two '='
                // the rest is dropped, e.g. "10=AB=CD" stores "10" and "AB".
                string[] sublines = _textStreamReader.ReadLine().Split('=');
                EEAddress.Add(sublines[0]);
                EEData.Add(sublines[1]);
                DataCount++;
            }
            _textStreamReader.Close();
        }
    }
}
