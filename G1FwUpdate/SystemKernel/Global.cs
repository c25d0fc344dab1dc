/*
 * Static helpers for handling firmware data: converting between hex text and bytes, a bitwise CRC
 * over a byte range using the reflected polynomial 0x8408, a one's-complement byte sum, comparing
 * and joining byte arrays, creating a file's directory on demand, and an import of shell32's
 * ShellExecute. The methods share no state. For the CRC, the checksum and the compare, the range
 * overloads do the work and the whole-array overloads pass start 0 and the full length.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace SystemKernel
{
    public class Global
    {
        /// <summary>
        /// Binds ShellExecute from shell32; the last argument is the window show command.
        /// </summary>
        [DllImport("shell32.dll")]
        //SW_HIDE 不显示 SW_NORMAL 显示
        public static extern int ShellExecute(IntPtr hwnd, StringBuilder lpszOp, StringBuilder lpszFile, StringBuilder lpszParams, StringBuilder lpszDir, int FsShowCmd);

        /// <summary>
        /// 十六进制字符串转byte数组
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] HexStringToByteArray(string hexString)
        {
            byte[] bBytes = null;
            try
            {
                // Each pair of characters becomes one byte, so "0A1B" gives {0x0A, 0x1B}; an odd
                // length makes the last Substring throw, and any exception is logged and rethrown.
                int iNumberChars = hexString.Length;
                bBytes = new byte[iNumberChars / 2];
                for (int i = 0; i < iNumberChars; i += 2)
                {
                    bBytes[i / 2] = Convert.ToByte(hexString.Substring(i, 2), 16);
                }
            }
            catch (Exception e)
            {
                Debug.Write(e.Message);
                throw;
            }

            return bBytes;
        }

        /// <summary>
        /// byte数组转十六进制无空格字符串
        /// </summary>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public static string ByteArrayToHexString(byte[] byteArray)
        {
            string hexString = string.Empty;
            // A null array gives an empty string; each byte is written as two uppercase hex
            // digits.
            if (byteArray != null)
            {
                StringBuilder strB = new StringBuilder();
                for (int i = 0; i < byteArray.Length; i++)
                {
                    strB.Append(byteArray[i].ToString("X2"));
                }
                hexString = strB.ToString();
            }
            return hexString;
        }

        /// <summary>
        /// byte数组转十六进制空格隔开字符串
        /// </summary>
        /// <param name="byteArray">操作byte数组</param>
        /// <returns></returns>
        public static string ByteArrayToHexStringSpace(byte[] byteArray)
        {
            string hexString = string.Empty;
            if (byteArray != null)
            {
                StringBuilder strB = new StringBuilder();
                for (int i = 0; i < byteArray.Length; i++)
                {
                    strB.Append(byteArray[i].ToString("X2"));
                    // A space follows every byte, the last one included: {0x0A, 0xFF} gives "0A FF
                    // ".
                    strB.Append(" ");
                }
                hexString = strB.ToString();
            }
            return hexString;
        }

        /// <summary>
        /// One byte step of a reflected CRC-16: the byte (now) is XORed into the running value
        /// (last), followed by eight right shifts, with 0x8408 XORed in whenever the bit shifted
        /// out was 1.
        /// </summary>
        public static int CRCCheck(int now, int last)
        {
            now = last ^ now;
            for (int i = 1; i <= 8; i++)
            {
                if ((now & 0x1) == 0x1)
                {
                    now = now >> 1;
                    now = now ^ 0x8408;
                }
                else
                {
                    now = now >> 1;
                }
            }
            return now;
        }

        public static short ByteArrayCRC(byte[] data)
        {
            return ByteArrayCRC(data, 0, data.Length);
        }

        /// <summary>
        /// 计算指定byte数组中从start位置，长度为length的CRC
        /// </summary>
        /// <param name="data">byte数组</param>
        /// <param name="start">起始位置</param>
        /// <param name="length">长度</param>
        /// <returns></returns>
        public static short ByteArrayCRC(byte[] data, int start, int length)
        {
            // Starts from 0; the result is cast to short, so values above 0x7FFF come back
            // negative.
            int crc = 0;
            for (int i = start; i < start + length; i++)
            {
                crc = CRCCheck(data[i], crc);
            }
            return (short)crc;
        }

        /// <summary>
        /// 合并byte数组
        /// </summary>
        /// <param name="array1"></param>
        /// <param name="array2"></param>
        /// <returns></returns>
        public static byte[] AppendByteArrays(byte[] array1, byte[] array2)
        {
            byte[] bReturn = new byte[array1.Length + array2.Length];
            Buffer.BlockCopy(array1, 0, bReturn, 0, array1.Length);
            Buffer.BlockCopy(array2, 0, bReturn, array1.Length, array2.Length);
            return bReturn;
        }

        /// <summary>
        /// 比较两个字节数组内容是否相同
        /// </summary>
        /// <param name="b1">字节数组1</param>
        /// <param name="b2">字节数组2</param>
        /// <returns></returns>
        public static bool ByteArraysCompare(byte[] b1, byte[] b2)
        {
            return ByteArraysCompare(b1, b2, 0, b1.Length);
        }

        /// <summary>
        /// 比较两个字节数组内容是否相同
        /// </summary>
        /// <param name="b1">字节数组1</param>
        /// <param name="b2">字节数组2</param>
        /// <param name="index">从指定index开始比对</param>
        /// <param name="length">比对长度</param>
        /// <returns></returns>
        public static bool ByteArraysCompare(byte[] b1, byte[] b2, int index, int length)
        {
            // The same reference, including both null, counts as equal; arrays of different
            // lengths are unequal even when only a sub-range is compared.
            if (b1 == b2) return true;
            if (b1 == null || b2 == null) return false;
            if (b1.Length != b2.Length) return false;
            for (int i = index; i < index + length; i++)
            {
                if (b1[i] != b2[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 校验和计算
        /// </summary>
        /// <param name="buff">byte数据缓冲区</param>
        /// <returns>校验和:0xFF-Sum 并取低8位</returns>
        public static byte CheckSum(byte[] buff)
        {
            return CheckSum(buff, 0, buff.Length);
        }

        /// <summary>
        /// 校验和计算
        /// </summary>
        /// <param name="buff">byte数据缓冲区</param>
        /// <returns>校验和:0xFF-Sum 并取低8位</returns>
        public static byte CheckSum(byte[] buff, int start, int length)
        {
            int sum = 0;
            for (int i = start; i < start + length; i++)
            {
                sum += buff[i];
            }
            // Returns the inverted low 8 bits of the sum, i.e. 0xFF minus the low byte: a sum of
            // 0x1234 gives 0xFF - 0x34 = 0xCB.
            return (byte)~sum;
        }

        /// <summary>
        /// 设置文件路径，如果文件路径目录不存在，新建
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns>返回处理后的路径，如果路径为空，返回空字符串</returns>
        public static string SetWorkFolder(string fullName)
        {
            // Returns empty for null or empty input, or when the directory cannot be created;
            // otherwise returns the input path unchanged.
            if (string.IsNullOrEmpty(fullName))
            {
                return string.Empty;
            }

            string strDir = Path.GetDirectoryName(fullName);
            if (!string.IsNullOrEmpty(strDir))
            {
                if (!Directory.Exists(strDir))
                {
                    try
                    {
                        Directory.CreateDirectory(strDir);
                    }
                    catch (Exception)
                    {
                        return string.Empty;
                    }
                }
            }

            return fullName;
        }

        public static string HexString2Ascii(string hexString)
        {
            StringBuilder strReturn = new StringBuilder();
            // Each hex pair becomes one character, so "4142" gives "AB"; a trailing odd character
            // is ignored because the loop stops at Length - 2.
            for (int i = 0; i <= hexString.Length - 2; i += 2)
            {
                strReturn.Append(Convert.ToString(Convert.ToChar(Int32.Parse(hexString.Substring(i, 2), System.Globalization.NumberStyles.HexNumber))));
            }
            return strReturn.ToString();
        }
    }
}
