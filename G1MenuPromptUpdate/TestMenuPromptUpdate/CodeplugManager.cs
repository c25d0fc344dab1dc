using System.IO.Ports;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace TestMenuPromptUpdate
{
    /// <summary>
    /// Converts between a flat codeplug byte image and text S-record files. Every public call first
    /// resets ErrorCode to Success, so read ErrorCode straight after the call it describes.
    /// </summary>
    public class CodeplugManager
    {
        #region private declaration

        private ProtocolManager pm = new ProtocolManager();

        /// <summary>
        /// Process status
        /// </summary>
        public enum ProcessStatus
        {
            Success = 0,
            WriteFaild = 1,

            ReadFaildByLength = 2,
            ReadFaildByFormat = 3,
            ReadFaildByCheckSum = 4,
            ReadFaild = 5,
            ReadFormatFailedBySource = 6,
        }

        /// <summary>
        /// Error code
        /// </summary>
        /// <remarks>
        /// Indicates the reason of reading or writing failed.
        /// 0   Success.
        /// 1   Write data to the file failed.
        /// 2   Read data from the file failed by the data length error.
        /// 3   Read data from the file failed by the data format error. such as S2 was not matched.
        /// 4   Read data from the file failed by the data check sum error.
        /// 5   Read data from the file failed by unknown issue.
        /// 6   Read data from the file failed by the memory or device file was not matched.
        /// </remarks>
        private int errorCode = (int)ProcessStatus.Success;
        /// <summary>
        /// A ProcessStatus value stored as an int. It is only meaningful for the most recent Read
        /// or Write call, because each call resets it.
        /// </summary>
        public int ErrorCode
        {
            get { return errorCode; }
        }

        /// <summary>
        /// Read data from the stream
        /// </summary>
        /// <remarks>
        /// If read faild, this method will return null and
        /// indicate the reason by "ErrorCode" property.
        /// </remarks>
        /// <param name="streamFileName">The stream holding the file content.</param>
        /// <returns>Data read from the stream.</returns>
        public byte[] ReadFromFile(Stream streamFileName)
        {
            List<Byte> readList = new List<Byte>();

            bool blnResult = true;

            // Reset before reading, so that a failure left over from an earlier call is never
            // reported for this one.
            errorCode = (int)ProcessStatus.Success;

            try
            {
                /// Do not change the "Encoding.ASCII", it's very important.
                StreamReader readHandle = new StreamReader(streamFileName, Encoding.ASCII);
                // An empty stream skips the loop and returns an empty array, not null, with
                // Success.
                while (!readHandle.EndOfStream)
                {
                    /// read an S2 record string
                    string rowString = readHandle.ReadLine();
                    // Only S2 records are accepted. Any other line, including S0 header and S9 or
                    // S8 terminator lines, stops reading with ReadFaildByFormat. A line shorter
                    // than two characters throws, and the catch reports that as ReadFaild.
                    if (rowString.Substring(0, 2).Equals("S2"))
                    {
                        string strLength = rowString.Substring(2, 2);
                        string strAddress = rowString.Substring(4, 6);
                        int rowStringLength = rowString.Length;
                        byte intLength = Convert.ToByte(strLength, 16);

                        // The count field covers the 3 address bytes, the data bytes and the
                        // checksum byte, and the line adds 4 characters for "S2" and the count.
                        // With 16 data bytes the count is 20 (0x14) and the line has 44
                        // characters: 44 / 2 - 2 = 20.
                        if (intLength == (rowStringLength / 2 - 2))
                        {
                            // fixed all bytes for data.
                            string strData = rowString.Substring(10, 32);

                            // Takes intLength bytes starting at the count field: the count, the
                            // address and the data, but not the trailing checksum byte. For count
                            // 0x14 that is 1 + 3 + 16 = 20 bytes.
                            byte[] bytData = Global.HexStringToByteArray(rowString.Substring(2, intLength * 2));
                            // Padding lets a sum below 0x10 match the two-character field: for
                            // example, 0x5 becomes "05". Both sides are upper-cased, so the hex
                            // case in the file does not matter.
                            string strSum = System.Convert.ToString(Global.CheckSum(bytData), 16).PadLeft(2, '0');
                            string strCheckSum = rowString.Substring(rowStringLength - 2, 2);

                            if (strSum.ToUpper().Equals(strCheckSum.ToUpper()))
                            {
                                readList.AddRange(Global.HexStringToByteArray(strData));
                            }
                            else
                            {
                                LogManager.SendDebug("Reads the codeplug check sum failed", this.GetType());
                                LogManager.SendDebug(string.Format("[Sum1]:{0}, [Sum2]:{1}",
                                    strSum.ToUpper(), strCheckSum.ToUpper()), this.GetType());

                                errorCode = (int)ProcessStatus.ReadFaildByCheckSum;
                                blnResult = false;
                                break;
                            }
                        }
                        else
                        {
                            errorCode = (int)ProcessStatus.ReadFaildByLength;
                            blnResult = false;
                            break;
                        }
                    }
                    else
                    {
                        errorCode = (int)ProcessStatus.ReadFaildByFormat;
                        blnResult = false;
                        break;
                    }
                }

                // Closing the reader also closes the stream the caller passed in, so the caller
                // cannot reuse it afterwards.
                readHandle.Close();
                readHandle.Dispose();
                readHandle = null;
            }
            catch
            {
                blnResult = false;

                // Only replaces Success, so a more specific code set before the exception is kept.
                if (errorCode == (int)ProcessStatus.Success)
                {
                    errorCode = (int)ProcessStatus.ReadFaild;
                }
            }

            if (blnResult)
            {
                byte[] readData = new byte[readList.Count];
                readList.CopyTo(readData);
                return readData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Read data from the file
        /// </summary>
        /// <remarks>
        /// If the file was not existed or read faild, this method will return null and
        /// indicate the reason by "ErrorCode" property.
        /// </remarks>
        /// <param name="fileName">The location of path and name of file.</param>
        /// <returns>Data read from the file.</returns>
        public byte[] ReadFromFile(string fileName)
        {
            List<Byte> readList = new List<Byte>();

            bool blnResult = true;

            errorCode = (int)ProcessStatus.Success;

            FileStream fileForRead = null;
            try
            {
                // FileMode.Open throws if the file does not exist, and that is reported as
                // ReadFaild.
                fileForRead = new FileStream(fileName, FileMode.Open);

                /// Do not change the "Encoding.ASCII", it's very important.
                StreamReader readHandle = new StreamReader(fileForRead, Encoding.ASCII);
                while (!readHandle.EndOfStream)
                {
                    /// read an S2 record string
                    string rowString = readHandle.ReadLine();
                    if (rowString.Substring(0, 2).Equals("S2"))
                    {
                        // The first byte of the 24-bit address must be 08 on every record, or
                        // reading stops with ReadFormatFailedBySource. This overload is the only
                        // place that sets that code.
                        if (rowString.Substring(4, 2) != "08")
                        {
                            errorCode = (int)ProcessStatus.ReadFormatFailedBySource;
                            blnResult = false;
                            break;
                        }
                        string strLength = rowString.Substring(2, 2);
                        string strAddress = rowString.Substring(4, 6);
                        int rowStringLength = rowString.Length;
                        byte intLength = Convert.ToByte(strLength, 16);

                        if (intLength == (rowStringLength / 2 - 2))
                        {
                            // fixed all bytes for data.
                            string strData = rowString.Substring(10, 32);

                            // A fixed 40 characters (20 bytes) is used here. It matches the count
                            // only when the count is 0x14, which the length check above makes a
                            // rule for every record.
                            byte[] bytData = Global.HexStringToByteArray(rowString.Substring(2, 40));
                            string strSum = System.Convert.ToString(Global.CheckSum(bytData), 16).PadLeft(2, '0');
                            string strCheckSum = rowString.Substring(rowStringLength - 2, 2);

                            if (strSum.ToUpper().Equals(strCheckSum.ToUpper()))
                            {
                                readList.AddRange(Global.HexStringToByteArray(strData));
                            }
                            else
                            {
                                LogManager.SendDebug("Reads the codeplug check sum failed", this.GetType());
                                LogManager.SendDebug(string.Format("[Sum1]:{0}, [Sum2]:{1}",
                                    strSum.ToUpper(), strCheckSum.ToUpper()), this.GetType());

                                errorCode = (int)ProcessStatus.ReadFaildByCheckSum;
                                blnResult = false;
                                break;
                            }
                        }
                        else
                        {
                            errorCode = (int)ProcessStatus.ReadFaildByLength;
                            blnResult = false;
                            break;
                        }
                    }
                    else
                    {
                        errorCode = (int)ProcessStatus.ReadFaildByFormat;
                        blnResult = false;
                        break;
                    }
                }

                readHandle.Close();
                readHandle.Dispose();
                readHandle = null;

                // The file stream was already closed together with the reader, so closing it again
                // has no further effect.
                fileForRead.Close();
                fileForRead.Dispose();
                fileForRead = null;
            }
            catch
            {
                blnResult = false;

                // On this path only the file stream is closed; the reader is left to the garbage
                // collector.
                if (fileForRead != null)
                {
                    fileForRead.Close();
                }

                if (errorCode == (int)ProcessStatus.Success)
                {
                    errorCode = (int)ProcessStatus.ReadFaild;
                }
            }

            if (blnResult)
            {
                byte[] readData = new byte[readList.Count];
                readList.CopyTo(readData);
                return readData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Read codeplug data from the device
        /// </summary>
        /// <returns></returns>
        public bool ReadFromDevice()
        {
            /// In this context do not operate the hardware device directly.
            errorCode = (int)ProcessStatus.Success;

            /// Finally TRUE is return to indicate the process is successful.
            return true;
        }

        /// <summary>
        /// Write the data to the file.
        /// </summary>
        /// <param name="fileName">The path and name of file which will be operated.</param>
        /// <param name="writeData">The data which will be writed to the file.</param>
        /// <returns>TRUE - Write the file success. FALSE - Failed.</returns>
        public bool WriteToFile(string fileName, byte[] writeData)
        {
            FileStream createFile = null;
            StreamWriter writeHandle = null;

            long i = 0;   // MaxLength of data
            int intLength = 0;
            byte[] Adata = null;
            string strType = string.Empty;
            string strLength = string.Empty;
            string strAddress = string.Empty;
            string strData = string.Empty;
            byte CheckSum = 0x00;
            string strChSum = string.Empty;
            bool blnResult = true;

            errorCode = (int)ProcessStatus.Success;

            try
            {
                /// Create the file with FileMode.Create to write.
                createFile = new FileStream(fileName, FileMode.Create);


                /// Do not change the "Encoding.ASCII", it's very important.
                writeHandle = new StreamWriter(createFile, Encoding.ASCII);

                // Empty input writes an empty file and returns true. Null input throws here and is
                // reported as WriteFaild.
                while (i < writeData.Length)
                {
                    intLength = 0;
                    Adata = null;
                    strType = string.Empty;
                    strLength = string.Empty;
                    strAddress = string.Empty;
                    strData = string.Empty;
                    CheckSum = 0x00;
                    strChSum = string.Empty;

                    // Data is cut into 16-byte records, and the tail record takes what is left.
                    // For example, 40 bytes give 16, 16 and 8. Because i is always a multiple of
                    // 16, Length % 16 equals the bytes remaining.
                    if (!((i + 16) > writeData.Length))
                    {
                        intLength = 16;
                    }
                    else
                    {
                        intLength = writeData.Length % 16;
                    }

                    strType = "S1";
                    // The S1 count is the data bytes plus 2 address bytes plus 1 checksum byte.
                    // With 16 data bytes it is 19, written as "13".
                    strLength = System.Convert.ToString(intLength + 3, 16).PadLeft(2, '0');
                    // The address is the byte offset into writeData. It fits the four-digit S1
                    // address only while the offset is below 0x10000.
                    strAddress = System.Convert.ToString(i, 16).PadLeft(4, '0');
                    Adata = new byte[intLength];
                    Array.Copy(writeData, i, Adata, 0, intLength);
                    // The checksum covers the count, address and data bytes, but not the "S1" type
                    // characters.
                    CheckSum = Global.CheckSum(Global.HexStringToByteArray(strLength + strAddress + Global.ByteArrayToHexString(Adata)));
                    strChSum = System.Convert.ToString(CheckSum, 16).PadLeft(2, '0');
                    writeHandle.WriteLine(strType + strLength + strAddress + Global.ByteArrayToHexString(Adata) + strChSum);
                    // Each record is pushed to the file as soon as it is formatted, so the records
                    // written before a failure stay on disk.
                    writeHandle.Flush();
                    createFile.Flush();

                    
                    i = i + intLength;
                }
            }
            catch
            {
                blnResult = false;

                if (errorCode == (int)ProcessStatus.Success)
                {
                    errorCode = (int)ProcessStatus.WriteFaild;
                }
            }

            // The writer is disposed before the file stream, so anything still buffered in the
            // writer reaches the stream before the stream closes.
            if (writeHandle != null)
            {
                writeHandle.Dispose();
                writeHandle = null;
            }

            if (createFile != null)
            {
                createFile.Dispose();
                createFile = null;
            }

            return blnResult;
        }

        /// <summary>
        /// Write a block of codeplug data to the Device.
        /// </summary>
        /// <returns></returns>
        private bool WriteToDevice()
        {
            /// In this context do not operate the hardware device directly.
            errorCode = (int)ProcessStatus.Success;

            /// Finally TRUE is return to indicate the process is successful.
            return true;
        }

        #endregion

        public CodeplugManager()
        {
        }

        public void Dispose()
        {
        }
    }
}
