/*
 * Static helpers that convert between byte arrays, hex text and ASCII, pack integers into
 * fixed-width byte fields, and compute a CRC-16 and an 8-bit complement checksum. PackingSRecord
 * uses some of these to build S1 record lines. Other members check numeric or hex input with
 * regular expressions, hash a trimmed password with MD5, create a file's folder on demand, and
 * play a 16-step tone pattern through Kernel32 Beep. The methods keep no state of their own and
 * only call each other, as PackingSRecord calls HexStringToByteArray and CheckSum, and
 * HexStringToASCII reads the spaced format that ByteArrayToHexStringSpace writes.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Text.RegularExpressions;

namespace TestMenuPromptUpdate
{
    public partial class Global
    {

        #region ShellExecute
        /// <summary>
        /// Declared for the shell32 API; the text arguments are passed as StringBuilder instances,
        /// and FsShowCmd is the window show command.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int ShellExecute(IntPtr hwnd, StringBuilder lpszOp, StringBuilder lpszFile, StringBuilder lpszParams, StringBuilder lpszDir, int FsShowCmd);
        #endregion

        #region beep定義
        // Generates a simple tone on the speaker
        [DllImport("Kernel32.dll")]
        private static extern bool Beep(int dwFreq, int dwDuration);
        #endregion

        #region 字串轉Byte[]
        /// <summary>
        /// Reads two hex digits per byte, so "0AFF" gives {0x0A, 0xFF}. With an odd length the last
        /// Substring runs past the end, and that, a non-hex digit or a null string is caught and
        /// makes the whole result null rather than a partial array.
        /// </summary>
        public static byte[] HexStringToByteArray(string hexString)
        {
            byte[] byteArray = null;
            try
            {
                int length = hexString.Length;

                byteArray = new byte[length / 2];
                for (int i = 0; i < length; i = i + 2)
                {
                    //Convert.ToByte(string , base),base只能為2、8、10、16,扣除0x,10進位數字最大255
                    byteArray[i / 2] = Convert.ToByte(hexString.Substring(i, 2), 16);
                }
            }
            catch
            {
                byteArray = null;
            }
            return byteArray;
        }

        /// <summary>
        /// Works like the overload above but reads len characters starting at offset; a range
        /// beyond the string or a bad digit also yields null.
        /// </summary>
        public static byte[] HexStringToByteArray(string hexString, int offset, int len)
        {
            byte[] byteArray = null;
            try
            {
                int length = len;

                byteArray = new byte[length / 2];
                for (int i = 0; i < length; i = i + 2)
                {
                    //Convert.ToByte(string , base),base只能為2、8、10、16,扣除0x,10進位數字最大255
                    byteArray[i / 2] = Convert.ToByte(hexString.Substring(offset + i, 2), 16);
                }
            }
            catch
            {
                byteArray = null;
            }
            return byteArray;
        }
        #endregion

        #region Byte[]轉字串
        /// <summary>
        /// Writes each byte as two uppercase hex digits with no separator, so {0x0A, 0xFF} gives
        /// "0AFF"; null input yields an empty string.
        /// </summary>
        public static string ByteArrayToHexString(byte[] byteArray)
        {
            string hexString = string.Empty;
            if (byteArray != null)
            {
                StringBuilder strB = new System.Text.StringBuilder();
                for (int i = 0; i < byteArray.Length; i++)
                {
                    //ToString("X2") return Hexdecimal
                    strB.Append(byteArray[i].ToString("X2"));
                }
                hexString = strB.ToString();
            }
            return hexString;
        }

        /// <summary>
        /// Covers only bytes start to start+len-1; there is no bounds check, so a range past the
        /// array end throws.
        /// </summary>
        public static string ByteArrayToHexString(byte[] byteArray, int start, int len)
        {
            string hexString = string.Empty;
            int end = start + len;
            if (byteArray != null)
            {
                StringBuilder strB = new System.Text.StringBuilder();
                for (int i = start; i < end; i++)
                {
                    //ToString("X2") return Hexdecimal
                    strB.Append(byteArray[i].ToString("X2"));
                }
                hexString = strB.ToString();
            }
            return hexString;
        }

        /// <summary>
        /// Gives lowercase digits padded to two, e.g. 0x0A → "0a", unlike the uppercase X2 format
        /// used by the other converters.
        /// </summary>
        public static string ByteToHexString(byte byteone)
        {
            return Convert.ToString(byteone, 16).PadLeft(2, '0');
        }

        /// <summary>
        /// Keeps only the low four bits and gives one lowercase digit, e.g. 0x3C → "c".
        /// </summary>
        public static string NibbleByteToHexString(byte byteone)
        {
            return Convert.ToString((byte)(byteone & 0x0f), 16);
        }

        /// <summary>
        /// A space follows every byte, including the last: {0x41, 0x42} → "41 42 ".
        /// HexStringToASCII splits this format back into characters.
        /// </summary>
        public static string ByteArrayToHexStringSpace(byte[] byteArray)
        {
            string hexString = string.Empty;
            if (byteArray != null)
            {
                StringBuilder strB = new System.Text.StringBuilder();
                for (int i = 0; i < byteArray.Length; i++)
                {
                    //ToString("X2") return Hexdecimal
                    strB.Append(byteArray[i].ToString("X2"));
                    strB.Append(" ");
                }
                hexString = strB.ToString();
            }

            return hexString;
        }
        #endregion

        #region CRC
        /// <summary>
        /// One byte step of a CRC-16. The byte is XORed into the running value, which is then
        /// shifted right eight times, with 0x8408 (the bit-reflected CCITT polynomial 0x1021) XORed
        /// in whenever the bit shifted out was 1. Passing the previous result as last chains the
        /// bytes together.
        /// </summary>
        public static int CRCCheck(int now, int last)
        {
            int i;
            now = last ^ now;
            for (i = 1; i <= 8; i++)
            {
                if ((now & 0x01) == 0x01)
                {
                    now = now >> 1;
                    now ^= 0x8408;
                }
                else
                    now = now >> 1;
            }
            return now;
        }

        public static short ByteArrayCRC(byte[] data)
        {
            // Runs over the whole array, so a null array throws here.
            return ByteArrayCRC(data, 0, data.Length);
        }

        public static short ByteArrayCRC(byte[] data, int start, int length)
        {
            // Starts from 0 and feeds each byte through CRCCheck. The result fits in 16 bits but
            // is returned as a short, so values of 0x8000 or more come out negative.
            int crc = 0x00;
            int end = start + length;

            for (int i = start; i < end; i++)
            {
                crc = CRCCheck(data[i], crc);
            }
            return (short)crc;
        }
        #endregion

        #region Data to int or int data type

        /// <summary>
        /// Reads a 320-byte table at offset 0x500 as 64 five-byte entries, so data needs at least
        /// 0x640 bytes. Bytes 3 and 4 of each entry are taken as a big-endian 16-bit length, and
        /// the lengths are summed. Example: an entry whose bytes 3 and 4 are 0x01 0x02 is reversed
        /// to 0x02 0x01, which ToInt reads as 258.
        /// </summary>
        public static int GetVoicePromptDataLength(byte[] data)
        {
            byte[] voicetempdata = new byte[320];

            System.Array.Copy(data, 0x500, voicetempdata, 0x000, voicetempdata.Length);

            int voicedatalength = 0;

            for (int i = 0; i < 64; i++)
            {
                byte[] tempdata = new byte[2];

                System.Array.Copy(voicetempdata, i * 5 + 3, tempdata, 0x000, tempdata.Length);

                System.Array.Reverse(tempdata);
                voicedatalength = voicedatalength + ToInt(tempdata);
            }
            return voicedatalength;
        }

        /// <summary>
        /// Copies at most the first four bytes into a zeroed 4-byte buffer, so shorter input is
        /// zero-extended. The buffer is then read in the machine's byte order (little-endian on
        /// common hardware): {0x02, 0x01} → 258.
        /// </summary>
        public static int ToInt(byte[] value)
        {
            byte[] intbyte = new byte[4];

            Array.Copy(value, intbyte, (value.Length > 4 ? 4 : value.Length));

            return BitConverter.ToInt32(intbyte, 0);
        }

        /// <summary>
        /// Truncates or pads as the overload below does, then reverses the bytes when hFront is set
        /// so the high byte comes first: 0x1234 with two bytes → {0x12, 0x34}.
        /// </summary>
        public static byte[] ToBytes(int value, int byteCount, bool hFront)
        {
            byte[] bytes = ToBytes(value, byteCount);

            if (hFront) { Array.Reverse(bytes); }

            return bytes;
        }

        public static byte[] ToBytes(int value, int byteCount)
        {
            // BitConverter gives four bytes, low byte first on little-endian hardware. A byteCount
            // of zero or less returns all four, a smaller count keeps only the low bytes, and a
            // larger count pads with zeros.
            byte[] bytes = BitConverter.GetBytes(value);

            if (byteCount <= 0)
            {
                return bytes;
            }
            else
            {
                byte[] bytesCount = new byte[byteCount];

                Array.Copy(bytes, bytesCount, (bytes.Length > byteCount ? byteCount : bytes.Length));

                return bytesCount;
            }
        }
        #endregion

        #region Append 兩個 byte Array
        public static byte[] AppendByteArrays(byte[] array1, byte[] array2)
        {
            //Getting lenth of both buyte Array
            byte[] outputList = new byte[array1.Length + array2.Length];

            Buffer.BlockCopy(array1, 0, outputList, 0, array1.Length);
            Buffer.BlockCopy(array2, 0, outputList, array1.Length, array2.Length);

            return outputList;
        }
        #endregion

        #region 比較兩個Byte Array是否相等
        public static bool ByteArraysCompare(byte[] b1, byte[] b2)
        {
            // Compares the full length of b1, so b1 must not be null here.
            return ByteArraysCompare(b1, b2, 0, b1.Length);
        }

        public static bool ByteArraysCompare(byte[] b1, byte[] b2, int index, int length)
        {
            if (b1 == b2) return true;//先比參考，加快速度
            if (b1 == null || b2 == null) return false;

            // Arrays of different total length are never equal, even when the index..index+length
            // range matches. Otherwise only that range is compared, and a range past the end
            // throws.
            if (b1.Length != b2.Length) return false;
            for (int i = index; i < index + length; i++)
            {
                if (b1[i] != b2[i]) return false;
            }
            return true;
        }
        #endregion

        #region CheckSum
        /// <summary>
        /// 計算 Check Sum
        /// </summary>
        /// <param name="buff"></param>
        /// <returns></returns>
        public static byte CheckSum(byte[] buff)
        {
            return CheckSum(buff, 0, buff.Length);
        }

        public static byte CheckSum(byte[] buff, int start, int length)
        {
            // Adds the bytes in an int, complements the sum and keeps the low eight bits: {0x01,
            // 0x02} → sum 3 → 0xFC. PackingSRecord uses this as the record checksum.
            int chk = 0x0000;
            int end = start + length;

            for (int i = start; i < end; i++)
            {
                chk += buff[i];
            }
            return (byte)(~chk);
        }
        #endregion

        #region 檢查是否存在路徑,不存在則會建立新的路徑
        /// <summary>
        /// Returns fullName once its folder exists, creating the folder if needed. A null or empty
        /// name, or a failed CreateDirectory, gives an empty string, so callers must test for that.
        /// A bare file name with no folder part is returned unchanged.
        /// </summary>
        public static string SetWorkFolder(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
            {
                return string.Empty;
            }
            else
            {
                string fileDir = Path.GetDirectoryName(fullName);
                if (!string.IsNullOrEmpty(fileDir))
                {
                    if (!Directory.Exists(fileDir))
                    {
                        try
                        {
                            System.IO.Directory.CreateDirectory(fileDir);
                        }
                        catch
                        {
                            return string.Empty;
                        }
                    }
                }
                return fullName;
            }
        }
        #endregion

        #region Byte[] to string ,string to Byte[]
        public static string ByteToString(byte[] byteArray, int startbyte, int length)
        {
            byte[] newbyte = new byte[length];
            // Copies length bytes from startbyte and decodes them as ASCII, so bytes above 0x7F
            // become '?'.
            Buffer.BlockCopy(byteArray, startbyte, newbyte, 0x000, length);

            return System.Text.Encoding.ASCII.GetString(newbyte);
        }

        public static byte[] StringToByteArray(string text_string, int length)
        {
            // Produces exactly length bytes. Each char is cast to a byte, keeping its low eight
            // bits; longer text is cut and shorter text is padded with 0x00.
            byte[] byteArray = new byte[length];
            for (int i = 0; i < length; i++)
            {
                if (text_string.Length > i)
                    byteArray[i] = (byte)text_string[i];
                else
                    byteArray[i] = 0x00;
            }
            return byteArray;
        }

        /// <summary>
        /// 空格隔開的十六進制字串 (ByteArrayToHexStringSpace) 轉為文字
        /// </summary>
        public static string HexStringToASCII(string hexStringSpace)
        {
            StringBuilder strB = new StringBuilder();
            // RemoveEmptyEntries drops the trailing and doubled spaces. Each remaining token must
            // be hex that fits in one byte, or Convert.ToByte throws.
            foreach (string hex in hexStringSpace.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                strB.Append((char)Convert.ToByte(hex, 16));
            }
            return strB.ToString();
        }
        #endregion

        #region SRecord
        /// <summary>
        /// 一行 S1 record: 長度, 位址, 資料, CheckSum (同 CodeplugManager.WriteToFile)
        /// </summary>
        public static string PackingSRecord(string hexData, int address)
        {
            // The length counts the data bytes plus two address bytes and one checksum byte.
            // Example: hexData "0102" at address 0x10 gives length "05" and address "0010", and
            // the checksum over 05 00 10 01 02 (sum 0x18) is 0xE7, so the line is
            // "S10500100102e7". Hex letters come out lowercase, and PadLeft never truncates, so
            // the address must fit in four digits.
            string strLength = System.Convert.ToString(hexData.Length / 2 + 3, 16).PadLeft(2, '0');
            string strAddress = System.Convert.ToString(address, 16).PadLeft(4, '0');
            byte sum = CheckSum(HexStringToByteArray(strLength + strAddress + hexData));
            return "S1" + strLength + strAddress + hexData + System.Convert.ToString(sum, 16).PadLeft(2, '0');
        }
        #endregion

        #region 密碼加密
        public static string GetMD5(string PW)
        {
            // Trims the text, encodes it with Encoding.Default and returns the MD5 digest as 32
            // uppercase hex digits. Empty or all-space text gives "", and null throws.
            if (PW.ToString().Trim() != "")
            {
                byte[] byteToPW = System.Text.Encoding.Default.GetBytes(PW.ToString().Trim());
                System.Security.Cryptography.MD5 MyMD5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] PWBuffer = MyMD5.ComputeHash(byteToPW);
                return BitConverter.ToString(PWBuffer).Replace("-", "");
            }
            else
            {
                return "";
            }
        }
        #endregion

        #region SwapByte
        public static byte SwapByte(byte buff)
        {
            // Swaps the two nibbles: 0x3A << 4 is 0x3A0, OR-ing in 0x03 gives 0x3A3, and the byte
            // cast keeps 0xA3.
            return (byte)((buff << 4) | (buff >> 4));
        }
        #endregion

        #region NULL轉換空字串
        public static string delNULL(string inString)
        {
            // Replaces each NUL character with a space and keeps the length; null or empty input
            // gives "".
            if (inString == "" || inString == null)
            {
                return "";
            }
            else
            {
                char[] charinString;
                charinString = inString.ToCharArray();

                for (int i = 0; i < inString.Length; i++)
                {
                    if (charinString[i] == 0) charinString[i] = ' ';
                }
                return new string(charinString);
            }

        } 
        #endregion

        #region 檢查是否為數字
        /// <summary>
        /// 檢查是否為數字
        /// </summary>
        /// <param name="Expression"></param>
        /// <returns></returns>
        public static bool IsNumeric(object Expression)
        {
            double retNum;

            // Uses the invariant culture with NumberStyles.Any, so signs, thousands separators,
            // currency symbols and exponents are accepted. Null becomes an empty string and fails.
            return Double.TryParse(Convert.ToString(Expression), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out retNum);
        } 
        #endregion

        #region 檢查是否為數字(是否為某長度)
        public static bool IsUInt(object Expression, int? iMin, int? iMax)
        {
            //iMin and iMax are optional you can pass in: e.g. 8, null | 5, 10 | 10, null
            Regex _isNumber;

            string iMinTxt = "1";
            string iMaxTxt = "";

            if (iMin != null) { iMinTxt = iMin.ToString(); }
            if (iMax != null) { iMaxTxt = iMax.ToString(); }

            // Builds ^[0-9]{min,max}$ from the bounds. A null iMin means at least one digit and a
            // null iMax means no upper limit, so (5, 10) accepts 5 to 10 digits; signs and
            // separators never match.
            _isNumber = new Regex("^[0-9]{" + iMinTxt + "," + iMaxTxt + "}$");
            return _isNumber.IsMatch(Convert.ToString(Expression));
        }

        public static bool IsHex(string strNumber, int? iMin, int? iMax)
        {
            //iMin and iMax are optional you can pass in: e.g. 8, null | 5, 10 | 10, null
            string iMinTxt = "1";
            string iMaxTxt = "";
            if (iMin != null) { iMinTxt = iMin.ToString(); }
            if (iMax != null) { iMaxTxt = iMax.ToString(); }
            // Uses the same bound rules as IsUInt over hex digits of either case; a null strNumber
            // throws in IsMatch.
            Regex _isString = new Regex("^[A-Fa-f0-9]{" + iMinTxt + "," + iMaxTxt + "}$");
            return _isString.IsMatch(strNumber);
        }
        #endregion

        #region 聲音警示
        /// <summary>
        /// 聲音警示
        /// </summary>
        /// <param name="Pattem"></param>
        public static void PlayAlert(byte[] Pattem)
        {
            // Plays 16 tones of 62 ms each, so Pattem needs at least 16 entries and each must be a
            // valid index into GlobalValue.AlertFreq. Beep blocks, so the call lasts about a
            // second.
            for (int i = 0; i < 16; i++)
            {
                Beep(GlobalValue.AlertFreq[Pattem[i]], 62);
            }
        }
        #endregion
    }
}
