/*
 * Reads a Motorola S-record (.mot/S19) firmware image, rebuilds it as a flat byte image, checks
 * the checksums stored inside it, and splits it into contiguous blocks of non-empty 128-byte rows.
 * ParseMot, from a path or from a stream, walks the S2 records in order and fills address gaps and
 * the tail of flash with 0xFF. Every byte goes both into a main-program or bootloader list, split
 * at 0xF0000, and into the fixed 4096×128 ALLData grid through AddDataToALLDataArray. Once input
 * ends it recomputes two main-program sums (all bytes, and every 16th byte) and a bootloader sum,
 * then compares them with the values read from the file. Only when all three match does it build
 * ContinueData, FirstPackIndex and PackLength, so those members are meaningful only after ParseMot
 * returns 1.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using SystemKernel;

namespace G1FwUpdate
{
    /// <summary>
    /// 解析S19、mot文件
    /// </summary>
    public class MotParser
    {
        #region 全域變數
        /// <summary>
        /// Carries over between calls to AddDataToALLDataArray: any byte other than 0xFF clears it,
        /// and it is set back to true each time a 128-byte row is completed.
        /// </summary>
        private bool bAllFF = true; // 用來判斷該行的資料是否全為0xFF
        /// <summary>
        /// One flag per row of ALLData, written when the row's last column is filled;
        /// ParseBlocksStartAddressAndSize reads these flags to find where non-empty blocks start
        /// and end.
        /// </summary>
        private bool[] bAllDataRowHasFF = new bool[4096]; // 儲存每一行的資料是否全為FF
        /// <summary>
        /// Set to 1 by ParseMot once all three checksums match; it is static, so every MotParser
        /// instance shares it.
        /// </summary>
        private static ushort FireInFlag = 0; // 解出來的dat是否成功
        /// <summary>
        /// Flat image in rows of 128 bytes; 4096 rows hold 524288 bytes (0x80000), and a byte
        /// beyond that makes AddDataToALLDataArray throw, which the calling loop's catch turns into
        /// an error code.
        /// </summary>
        private byte[,] ALLData = new byte[4096, 128]; // 儲存每一筆資料，用來將資料丟給DLL進行腳位修改

        // 錯誤代碼
        public enum Mot_ErrorIndex : int
        {
            /// <summary>
            /// ParseMot returns these as int values from the step named; success is returned as 1,
            /// which is not a member of this enum.
            /// </summary>
            fileStream_NewException = 29,
            CalculateChecksumByBinaryDataError = 30,
            MainProgram_ChecksumStep16_Error = 31,
            MainProgram_ChecksumStep1_Error = 32,
            Bootloader_ChecksumStep1_Error = 33,
            MotFormat_Error = 34,
            CreateFlashData_Error = 35,
            EditFlashData_Error = 36,
            EditFlashDataWriteFF_Error = 37,
            ParseMotException = 38,
        };

        // 記錄checksum
        private string stMot_MainProgram_ChecksumStep_1 = "";
        /// <summary>
        /// Each of these three holds the 8 hex characters copied from the file at the matching
        /// checksum address, or stays empty if no S2 record covers that address.
        /// </summary>
        private string stMot_MainProgram_ChecksumStep_16 = "";
        private string stMot_Bootloader_ChecksumStep_1 = "";

        #region 地址相關變數
        /// <summary>
        /// Zero means the start address has not been taken yet; ParseMot compares against it to
        /// recognise the first S2 record.
        /// </summary>
        private uint Start_Address_Non_Setting = 0; // mot中讀取到的起始地址 - 還未被稱式設定時
        private uint Start_Address_Charger = 0x8000; // Charger的起始地址 Hex
        private uint Start_Address_G1 = 0x80000; // G1的起始地址 Hex
        /// <summary>
        /// Taken from the first S2 record and used as the base for the tail padding and for the
        /// length of the main-program sum.
        /// </summary>
        private uint uiMot_StartAddress = 0; // mot檔案第一行的起始address - Dec

        /// <summary>
        /// Tail padding runs up to the start address plus this size, e.g. 0x80000 + 0x80000 =
        /// 0x100000 for a G1 image.
        /// </summary>
        private uint Total_Flash_RAM_G1 = 0x80000; // G1的Flash RAM Size Hex
        private uint Total_Flash_RAM_Charger = 0x8000; // Charger的Flash RAM Size Hex

        private uint AddressStep_1 = 1;
        // 1:8bit ; 16:8bit*4

        private uint uiMot_DataCount_CalaulateChecksum = 0; // 要算checksum的Data長度
        /// <summary>
        /// CheckSumToString adds each emitted checksum byte to this value; ParseMot does not reset
        /// it.
        /// </summary>
        private uint uiMot_Sum_checksum = 0; // checksum的累加值
        /// <summary>
        /// Subtracted from the bootloader checksum address to turn it into an index into
        /// FlashData_Bootloader: 1028096 - 0xF0000 = 45056.
        /// </summary>
        private uint BootLoaderStartAddressHex_G1 = 0xF0000; // Boot greloader在Flash中的起始Hex
        private uint BootLoaderStartAddressDec_Charger = 61440; // 小充的BootLoader start address DEC
        /// <summary>
        /// Routing boundary: bytes of records whose address is below 983040 (0xF0000) go to
        /// FlashData_MainProgram, all others to FlashData_Bootloader.
        /// </summary>
        private uint BootLoaderStartAddressDec_G1 = 983040; // G1的BootLoader start address DEC

        /// <summary>
        /// Last address in the main-program sum; the count of bytes summed is this value minus the
        /// image start plus 1, e.g. 983031 - 0x80000 + 1 = 458744.
        /// </summary>
        private uint CheckSumRange_EndAddress_MainProgram = 983031; // checksum 計算到的最後一筆資料
        private uint CheckSumRange_EndAddress_Bootloader = 1048575; // 00FFFFFF - checksum 計算到的最後一筆資料
        /// <summary>
        /// The stored main-program checksums come right after the summed range, 4 bytes each: the
        /// every-16th-byte sum at 983032..983035 and the all-bytes sum at 983036..983039.
        /// </summary>
        private uint CheckSumWrite_StartAddressDec_MainProgram_Step16 = 983032; // 讀取MainProgram checksum address
        private uint CheckSumWrite_StartAddressDec_MainProgram_Step1 = 983036; // 讀取MainProgram checksum address
        /// <summary>
        /// Address of the stored bootloader checksum; its 4 bytes are left out of the bootloader
        /// sum.
        /// </summary>
        private uint CheckSumWrite_StartAddressDec_Bootloader = 1028096; // 寫bootloader checksum address

        private uint CheckSumWrite_StartAddress_MainProgram_Step16 = 983032; // 寫MainProgram checksum address
        private uint CheckSumWrite_StartAddress_MainProgram_Step1 = 983036; // 寫MainProgram checksum address
        /// <summary>
        /// CalculateBootloaderChecksumByBinaryData uses this field, not the Dec one above, to
        /// locate the 4 bytes it skips.
        /// </summary>
        private uint CheckSumWrite_StartAddress_Bootloader = 1028096; // 寫bootloader checksum address
        #endregion

        // 找出Step16-每一筆順序資料的第一筆
        private ArrayList firstPackIndex = new ArrayList();
        // 找出Step16-每一筆順序資料，緊臨的Data長度
        private ArrayList packLength = new ArrayList();
        // Main Program的Flash資料
        private List<byte> FlashData_MainProgram = new List<byte>();
        // Bootloader的Flash資料
        private List<byte> FlashData_Bootloader = new List<byte>();
        // 新增資料到ContinueData
        private byte[][] continueData;
        #endregion
        /// <summary>
        /// One byte array per contiguous run of rows that are not all 0xFF, each a multiple of 128
        /// bytes long; null until the first successful ParseMot, and a failed parse leaves it
        /// unchanged.
        /// </summary>
        public byte[][] ContinueData
        {
            get
            {
                return continueData;
            }
        }

        /// <summary>
        /// Row indexes into the 128-byte grid where each block begins; every ParseMot clears this
        /// list and refills it only on success.
        /// </summary>
        public ArrayList FirstPackIndex
        {
            get
            {
                return firstPackIndex;
            }
        }

        /// <summary>
        /// Block lengths in rows, paired by position with FirstPackIndex.
        /// </summary>
        public ArrayList PackLength
        {
            get
            {
                return packLength;
            }
        }

        /// <summary>
        /// 解析motFile
        /// error code: 1(OK) 29 30 31 32 33 34
        /// </summary>
        /// <param name="stPath_OriginalMot">mot檔的路徑</param>
        /// <returns>成功回傳1，失敗回傳錯誤代碼意義參考enum Mot_ErrorIndex</returns>
        public int ParseMot(string stPath_OriginalMot)
        {
            #region 區域變數
            // Row and column cursors into ALLData, which only AddDataToALLDataArray advances;
            // because they start at 0, each parse writes ALLData again from row 0.
            int iRow_ALLData = 0; // 儲存順序資料bAllDataRowHasFF的index 
            int iCount_ALLData = 0; // 儲存順序資料byte[,]的index

            // Resets the per-parse state so that a repeated call starts from empty lists and no
            // stored checksums.
            stMot_MainProgram_ChecksumStep_1 = "";
            stMot_MainProgram_ChecksumStep_16 = "";
            stMot_Bootloader_ChecksumStep_1 = "";
            uiMot_StartAddress = Start_Address_Non_Setting;
            firstPackIndex.Clear();
            packLength.Clear();
            FlashData_MainProgram.Clear();
            FlashData_Bootloader.Clear();
            FileStream fStream = null;
            uint uiMot_AddressNow = 0; // mot檔案一行資料的起始address
            uint uiMot_StartAddress_pre = 0; // mot前一行的Start Address
            uint uiMot_DaCntPre = 0; // mot前一行的資料碼位數
            uint uiMot_DaCntNow = 0; // mot現在行的資料碼位數
            uint uiLongCnt = 0; // 不連續處後續需要給00或FF的長度

            // Keeps the G1 size when the first address matches neither known start address.
            uint uiFlashRamSize_setting = Total_Flash_RAM_G1;
            int iIndex = 0;
            byte ucData = 0; // 該行解析出的資料
            byte ucFF = 0xff;

            bool bMain_ChecksumStep16_Check = false;
            bool bMain_ChecksumStep1_Check = false;
            bool bBootloader_ChecksumStep1_Check = false;
            #endregion 區域變數

            #region Catch探索
            try
            {
                #region error code 29:開啟file stream時發生錯誤
                // A failure to open the file is reported as code 29 before anything is read.
                try
                {
                    fStream = new FileStream(stPath_OriginalMot, FileMode.Open, FileAccess.Read);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return (int)Mot_ErrorIndex.fileStream_NewException;
                }
                #endregion

                StreamReader sr = new StreamReader(fStream);

                // The first line is read and never examined, because the loop reads the next line
                // before looking at it, so record parsing starts at line two.
                string st_read_aline = sr.ReadLine();

                // The test runs before the next read, so the loop stops right after the line equal
                // to the S8 termination record has been handled, or when input ends; nothing after
                // that record is read.
                while (st_read_aline != "S804000000FB" && !sr.EndOfStream)
                {
                    st_read_aline = sr.ReadLine();

                    // A blank line makes the index throw, and the outer catch reports it as
                    // ParseMotException (38).
                    if (st_read_aline[0] == 'S' && st_read_aline[1] == '2')
                    {
                        // S2 layout is "S2", 2 count digits, 6 address digits, the data, then 2
                        // record-checksum digits. The count covers the 3 address bytes, the data
                        // and the 1 checksum byte, so "S214..." gives 0x14 - 4 = 16 data bytes
                        // starting at character 10.
                        uiMot_DaCntNow = (Convert.ToUInt32(st_read_aline.Substring(2, 2), 16) - 4); // 該行的Data Count
                        string st_Mot_now_StartAddress_his = st_read_aline.Substring(4, 6); // 該行的Start Address hix
                        uint Mot_now_StartAddress_dec = Convert.ToUInt32(st_Mot_now_StartAddress_his.ToUpper(), 16); // 該行的Start Address
                        // Exclusive end, one past the last data byte, hence the strict > tests
                        // below.
                        uint uiMotTemp_EndAddress_dec = Mot_now_StartAddress_dec + uiMot_DaCntNow; // 該行的End Address
                        #region 讀取mainprogram step1, step16, bootloader的checksum
                        // 32 bit 的 checksum, Little-endian的資料格式
                        if (uiMotTemp_EndAddress_dec > CheckSumWrite_StartAddressDec_MainProgram_Step16 && Mot_now_StartAddress_dec <= CheckSumWrite_StartAddressDec_MainProgram_Step16)
                        {
                            // Offset of the checksum address inside this record; the 4 bytes are
                            // taken as 8 hex characters from this same line, e.g. a record
                            // starting at 983024 gives offset 8, i.e. characters 26..33.
                            uint unMot_now_ChecksumStep16 = CheckSumWrite_StartAddressDec_MainProgram_Step16 - Mot_now_StartAddress_dec; // Checksum Read Address在該筆資料中的index
                            stMot_MainProgram_ChecksumStep_16 = st_read_aline.Substring(10 + Convert.ToInt32(unMot_now_ChecksumStep16) * 2, 4 * 2);
                        }

                        if (uiMotTemp_EndAddress_dec > CheckSumWrite_StartAddressDec_MainProgram_Step1 && Mot_now_StartAddress_dec <= CheckSumWrite_StartAddressDec_MainProgram_Step1)
                        {
                            uint unMot_now_ChecksumStep1 = CheckSumWrite_StartAddressDec_MainProgram_Step1 - Mot_now_StartAddress_dec; // Checksum Read Address在該筆資料中的index
                            stMot_MainProgram_ChecksumStep_1 = st_read_aline.Substring(10 + Convert.ToInt32(unMot_now_ChecksumStep1) * 2, 4 * 2);
                        }

                        if (uiMotTemp_EndAddress_dec > CheckSumWrite_StartAddressDec_Bootloader && Mot_now_StartAddress_dec <= CheckSumWrite_StartAddressDec_Bootloader)
                        {
                            uint unMot_now_ChecksumBootloaderStep1 = CheckSumWrite_StartAddressDec_Bootloader - Mot_now_StartAddress_dec; // Checksum Read Address在該筆資料中的index
                            stMot_Bootloader_ChecksumStep_1 = st_read_aline.Substring(10 + Convert.ToInt32(unMot_now_ChecksumBootloaderStep1) * 2, 4 * 2);
                        }
                        #endregion

                        #region 設定計算checksum的起始地址
                        // Matches only on the first S2 record, because uiMot_StartAddress holds
                        // that record's address from then on.
                        if (Start_Address_Non_Setting == uiMot_StartAddress)
                        {
                            uiMot_StartAddress = Mot_now_StartAddress_dec;

                            if (Start_Address_Charger == uiMot_StartAddress)
                            {
                                uiFlashRamSize_setting = Total_Flash_RAM_Charger; // 這個型號的Flash size
                            }
                            else if (Start_Address_G1 == uiMot_StartAddress)
                            {
                                uiFlashRamSize_setting = Total_Flash_RAM_G1; // 這個型號的Flash size
                            }
                            else
                            {
                                // 應該不可能會執行到
                            }
                            // Number of leading FlashData_MainProgram bytes that
                            // CalculateMainProgramChecksumByBinaryData sums, 458744 for a G1 image
                            // at 0x80000; the bootloader calculation later overwrites this field.
                            uiMot_DataCount_CalaulateChecksum = CheckSumRange_EndAddress_MainProgram - uiMot_StartAddress + 1;
                        }
                        #endregion

                        // 該行的Start Address dec, 轉成10進制
                        uiMot_AddressNow = Convert.ToUInt32(st_Mot_now_StartAddress_his, 16);

                        #region 前後兩筆資料位數不同，補0xFF至gap的地方直到位數和前面的資料一樣後，再接上新的資料
                        // The first record is skipped here because no record comes before it.
                        if (uiMot_AddressNow != uiMot_StartAddress)
                        {
                            // Distance from the previous record's start. If it equals that
                            // record's byte count the two are contiguous and nothing is added;
                            // otherwise the excess is filled, e.g. previous at 0x80000 with 16
                            // bytes and this one at 0x80030 gives 0x30 - 16 = 32 bytes of 0xFF.
                            uiLongCnt = uiMot_AddressNow - uiMot_StartAddress_pre; // 不連續時，gap的長度
                            if (uiLongCnt != uiMot_DaCntPre)
                            {
                                uiLongCnt -= uiMot_DaCntPre; // gap長度需扣掉前一列的資料
                                try
                                {
                                    for (iIndex = 0; iIndex < uiLongCnt; iIndex++)
                                    {
                                        // Fill bytes go to the list chosen by this record's
                                        // address, not by the address being filled.
                                        if (uiMot_AddressNow < BootLoaderStartAddressDec_G1)
                                        {
                                            FlashData_MainProgram.Add(ucFF);
                                        }
                                        else
                                        {
                                            FlashData_Bootloader.Add(ucFF);
                                        }
                                        // Every byte, fill or data, also goes into ALLData in the
                                        // same order, so the grid follows the padded image from
                                        // its start address.
                                        AddDataToALLDataArray(ref iRow_ALLData, ref iCount_ALLData, ucFF);
                                    }

                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine("Write to flash data error, " + e.Message);
                                    return (int)Mot_ErrorIndex.CreateFlashData_Error;
                                }
                            }
                        }
                        #endregion
                        #region 當除了header與EOF外，把每一行的Data都加進dataList
                        try
                        {
                            for (iIndex = 0; iIndex < uiMot_DaCntNow; iIndex++)
                            {
                                // Data byte i sits at characters 10 + 2i; the loop stops after the
                                // count, so the trailing record checksum is never read.
                                ucData = Convert.ToByte(Convert.ToInt32(st_read_aline.Substring(10 + iIndex * 2, 2), 16));
                                if (uiMot_AddressNow < BootLoaderStartAddressDec_G1)
                                {
                                    FlashData_MainProgram.Add(ucData);
                                }
                                else
                                {
                                    FlashData_Bootloader.Add(ucData);
                                }
                                AddDataToALLDataArray(ref iRow_ALLData, ref iCount_ALLData, ucData);
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Data Count HextoDec Error, " + e.Message);
                            return (int)Mot_ErrorIndex.EditFlashData_Error;
                        }
                        #endregion 對Flash ROM - Data 進行修改
                    }
                    else
                    {
                        // Other records starting with 'S', such as the header and termination
                        // records, are passed over; any other line stops the parse with
                        // MotFormat_Error (34).
                        if (st_read_aline[0] == 'S')
                        {
                            // 先不做甚麼，可能是S0 or S8
                        }
                        else
                        {
                            return (int)Mot_ErrorIndex.MotFormat_Error;
                        }
                    }
                    // S0 and S8 records leave uiMot_DaCntNow and uiMot_AddressNow unchanged, so
                    // after the loop these still describe the last S2 record.
                    uiMot_DaCntPre = uiMot_DaCntNow;
                    uiMot_StartAddress_pre = uiMot_AddressNow;
                }
                #region 若該檔的檔尾有不足FLASH容量，需將剩餘的空間補滿
                // Fills from the end of the last S2 record up to start plus flash size; for G1 the
                // end is 0x100000, so a last record at 0xFFF00 with 16 bytes gives 0x100 - 16 =
                // 240 bytes of 0xFF.
                if (uiMot_StartAddress + uiFlashRamSize_setting > uiMot_StartAddress_pre)
                {
                    uiLongCnt = uiMot_StartAddress + uiFlashRamSize_setting - uiMot_StartAddress_pre;

                    if (uiLongCnt != uiMot_DaCntPre)
                    {
                        uiLongCnt -= uiMot_DaCntPre;
                        try
                        {
                            for (iIndex = 0; iIndex < uiLongCnt; iIndex++)
                            {
                                // Uses the last S2 record's address, so all tail fill goes to a
                                // single list.
                                if (uiMot_AddressNow < BootLoaderStartAddressDec_G1)
                                {
                                    FlashData_MainProgram.Add(ucFF);
                                }
                                else
                                {
                                    FlashData_Bootloader.Add(ucFF);
                                }

                                AddDataToALLDataArray(ref iRow_ALLData, ref iCount_ALLData, ucFF);
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Write FF error, " + e.Message);
                            return (int)Mot_ErrorIndex.EditFlashDataWriteFF_Error;
                        }
                    }
                }
                #endregion
                // Closing the reader also closes fStream.
                sr.Close();

                #region 計算Checksum
                // Main Program checksum, index0為step1，index1為step16
                string[] st_product_main = new string[2] { "", "" };
                // Bootloader的checksum
                string[] st_product_bootloader = new string[2] { "", "" };
                // The main sums must be computed first, because the bootloader calculation
                // overwrites uiMot_DataCount_CalaulateChecksum.
                st_product_main = CalculateMainProgramChecksumByBinaryData();
                st_product_bootloader = CalculateBootloaderChecksumByBinaryData();

                string stNew_checksum_ChecksumStep1 = st_product_main[0]; // Step1算出來的Main Program Checksum
                string stNew_checksum_ChecksumStep16 = st_product_main[1]; // Step16算出來的Main Program Checksum
                string stNew_Checksum_Bootloader = st_product_bootloader[0]; // 算出來的Bootloader Checksum
                // The main calculation leaves "Error" when it never reaches its byte count or
                // throws; in those cases the bootloader calculation returns an empty string
                // instead.
                if ("Error" == stNew_checksum_ChecksumStep1 || "Error" == stNew_checksum_ChecksumStep16 || "Error" == stNew_Checksum_Bootloader)
                {
                    return (int)Mot_ErrorIndex.CalculateChecksumByBinaryDataError;
                }
                // The computed values are printed; they are lowercase little-endian hex, which is
                // why both sides of each comparison below are upper-cased.
                Console.WriteLine(stNew_checksum_ChecksumStep1);
                Console.WriteLine(stNew_checksum_ChecksumStep16);
                Console.WriteLine(stNew_Checksum_Bootloader);

                // 比對Main Program要寫進Flash的Checksum和算出來的Checksum
                if (stMot_MainProgram_ChecksumStep_16.ToUpper() == stNew_checksum_ChecksumStep16.ToUpper())
                {
                    bMain_ChecksumStep16_Check = true;
                }
                else
                {
                    // The checks run in the order step16, step1, bootloader, and the first
                    // mismatch decides the code returned.
                    return (int)Mot_ErrorIndex.MainProgram_ChecksumStep16_Error;
                }
                if (stMot_MainProgram_ChecksumStep_1.ToUpper() == stNew_checksum_ChecksumStep1.ToUpper())
                {
                    bMain_ChecksumStep1_Check = true;
                }
                else
                {
                    return (int)Mot_ErrorIndex.MainProgram_ChecksumStep1_Error;
                }

                // 比對Bootloader要寫進Flash的Checksum和算出來的Checksum
                if (stMot_Bootloader_ChecksumStep_1.ToUpper() == stNew_Checksum_Bootloader.ToUpper())
                {
                    bBootloader_ChecksumStep1_Check = true;
                }
                else
                {
                    return (int)Mot_ErrorIndex.Bootloader_ChecksumStep1_Error;
                }
                #endregion
                // Reached only when all three stored checksums equal the computed ones.
                FireInFlag = 1;
            }
            catch (Exception)
            {
                // Catches anything the inner blocks do not, such as a bad hex digit in a record's
                // count or address field.
                return (int)Mot_ErrorIndex.ParseMotException;
            }
            finally
            {
                // Runs on every return path, including the early error returns inside the try.
                if (fStream != null)
                    fStream.Close();
            }
            #endregion

            // Called outside the try, so an exception while splitting into blocks reaches the
            // caller rather than becoming an error code.
            MotAllDataDivideToContinueData();
            return 1;
        }

        /// <summary>
        /// Same parse as the path overload, but reading the caller's stream from its current
        /// position; there is no open step, so code 29 never comes from here. On success sr.Close()
        /// also closes motStream; on an error return the stream stays open for the caller to close.
        /// </summary>
        public int ParseMot(Stream motStream)
        {
            #region 區域變數
            int iRow_ALLData = 0; // 儲存順序資料bAllDataRowHasFF的index 
            int iCount_ALLData = 0; // 儲存順序資料byte[,]的index

            stMot_MainProgram_ChecksumStep_1 = "";
            stMot_MainProgram_ChecksumStep_16 = "";
            stMot_Bootloader_ChecksumStep_1 = "";
            uiMot_StartAddress = Start_Address_Non_Setting;
            firstPackIndex.Clear();
            packLength.Clear();
            FlashData_MainProgram.Clear();
            FlashData_Bootloader.Clear();
            uint uiMot_AddressNow = 0; // mot檔案一行資料的起始address
            uint uiMot_StartAddress_pre = 0; // mot前一行的Start Address
            uint uiMot_DaCntPre = 0; // mot前一行的資料碼位數
            uint uiMot_DaCntNow = 0; // mot現在行的資料碼位數
            uint uiLongCnt = 0; // 不連續處後續需要給00或FF的長度

            uint uiFlashRamSize_setting = Total_Flash_RAM_G1;
            int iIndex = 0;
            byte ucData = 0; // 該行解析出的資料
            byte ucFF = 0xff;

            bool bMain_ChecksumStep16_Check = false;
            bool bMain_ChecksumStep1_Check = false;
            bool bBootloader_ChecksumStep1_Check = false;
            #endregion 區域變數

            #region Catch探索
            try
            {
                StreamReader sr = new StreamReader(motStream);

                string st_read_aline = sr.ReadLine();

                while (st_read_aline != "S804000000FB" && !sr.EndOfStream)
                {
                    st_read_aline = sr.ReadLine();

                    if (st_read_aline[0] == 'S' && st_read_aline[1] == '2')
                    {
                        uiMot_DaCntNow = (Convert.ToUInt32(st_read_aline.Substring(2, 2), 16) - 4); // 該行的Data Count
                        string st_Mot_now_StartAddress_his = st_read_aline.Substring(4, 6); // 該行的Start Address hix
                        uint Mot_now_StartAddress_dec = Convert.ToUInt32(st_Mot_now_StartAddress_his.ToUpper(), 16); // 該行的Start Address
                        uint uiMotTemp_EndAddress_dec = Mot_now_StartAddress_dec + uiMot_DaCntNow; // 該行的End Address
                        #region 讀取mainprogram step1, step16, bootloader的checksum
                        // 32 bit 的 checksum, Little-endian的資料格式
                        if (uiMotTemp_EndAddress_dec > CheckSumWrite_StartAddressDec_MainProgram_Step16 && Mot_now_StartAddress_dec <= CheckSumWrite_StartAddressDec_MainProgram_Step16)
                        {
                            uint unMot_now_ChecksumStep16 = CheckSumWrite_StartAddressDec_MainProgram_Step16 - Mot_now_StartAddress_dec; // Checksum Read Address在該筆資料中的index
                            stMot_MainProgram_ChecksumStep_16 = st_read_aline.Substring(10 + Convert.ToInt32(unMot_now_ChecksumStep16) * 2, 4 * 2);
                        }

                        if (uiMotTemp_EndAddress_dec > CheckSumWrite_StartAddressDec_MainProgram_Step1 && Mot_now_StartAddress_dec <= CheckSumWrite_StartAddressDec_MainProgram_Step1)
                        {
                            uint unMot_now_ChecksumStep1 = CheckSumWrite_StartAddressDec_MainProgram_Step1 - Mot_now_StartAddress_dec; // Checksum Read Address在該筆資料中的index
                            stMot_MainProgram_ChecksumStep_1 = st_read_aline.Substring(10 + Convert.ToInt32(unMot_now_ChecksumStep1) * 2, 4 * 2);
                        }

                        if (uiMotTemp_EndAddress_dec > CheckSumWrite_StartAddressDec_Bootloader && Mot_now_StartAddress_dec <= CheckSumWrite_StartAddressDec_Bootloader)
                        {
                            uint unMot_now_ChecksumBootloaderStep1 = CheckSumWrite_StartAddressDec_Bootloader - Mot_now_StartAddress_dec; // Checksum Read Address在該筆資料中的index
                            stMot_Bootloader_ChecksumStep_1 = st_read_aline.Substring(10 + Convert.ToInt32(unMot_now_ChecksumBootloaderStep1) * 2, 4 * 2);
                        }
                        #endregion

                        #region 設定計算checksum的起始地址
                        if (Start_Address_Non_Setting == uiMot_StartAddress)
                        {
                            uiMot_StartAddress = Mot_now_StartAddress_dec;

                            if (Start_Address_Charger == uiMot_StartAddress)
                            {
                                uiFlashRamSize_setting = Total_Flash_RAM_Charger; // 這個型號的Flash size
                            }
                            else if (Start_Address_G1 == uiMot_StartAddress)
                            {
                                uiFlashRamSize_setting = Total_Flash_RAM_G1; // 這個型號的Flash size
                            }
                            else
                            {
                                // 應該不可能會執行到
                            }
                            uiMot_DataCount_CalaulateChecksum = CheckSumRange_EndAddress_MainProgram - uiMot_StartAddress + 1;
                        }
                        #endregion

                        // 該行的Start Address dec, 轉成10進制
                        uiMot_AddressNow = Convert.ToUInt32(st_Mot_now_StartAddress_his, 16);

                        #region 前後兩筆資料位數不同，補0xFF至gap的地方直到位數和前面的資料一樣後，再接上新的資料
                        if (uiMot_AddressNow != uiMot_StartAddress)
                        {
                            uiLongCnt = uiMot_AddressNow - uiMot_StartAddress_pre; // 不連續時，gap的長度
                            if (uiLongCnt != uiMot_DaCntPre)
                            {
                                uiLongCnt -= uiMot_DaCntPre; // gap長度需扣掉前一列的資料
                                try
                                {
                                    for (iIndex = 0; iIndex < uiLongCnt; iIndex++)
                                    {
                                        if (uiMot_AddressNow < BootLoaderStartAddressDec_G1)
                                        {
                                            FlashData_MainProgram.Add(ucFF);
                                        }
                                        else
                                        {
                                            FlashData_Bootloader.Add(ucFF);
                                        }
                                        AddDataToALLDataArray(ref iRow_ALLData, ref iCount_ALLData, ucFF);
                                    }

                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine("Write to flash data error, " + e.Message);
                                    return (int)Mot_ErrorIndex.CreateFlashData_Error;
                                }
                            }
                        }
                        #endregion
                        #region 當除了header與EOF外，把每一行的Data都加進dataList
                        try
                        {
                            for (iIndex = 0; iIndex < uiMot_DaCntNow; iIndex++)
                            {
                                ucData = Convert.ToByte(Convert.ToInt32(st_read_aline.Substring(10 + iIndex * 2, 2), 16));
                                if (uiMot_AddressNow < BootLoaderStartAddressDec_G1)
                                {
                                    FlashData_MainProgram.Add(ucData);
                                }
                                else
                                {
                                    FlashData_Bootloader.Add(ucData);
                                }
                                AddDataToALLDataArray(ref iRow_ALLData, ref iCount_ALLData, ucData);
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Data Count HextoDec Error, " + e.Message);
                            return (int)Mot_ErrorIndex.EditFlashData_Error;
                        }
                        #endregion 對Flash ROM - Data 進行修改
                    }
                    else
                    {
                        if (st_read_aline[0] == 'S')
                        {
                            // 先不做甚麼，可能是S0 or S8
                        }
                        else
                        {
                            return (int)Mot_ErrorIndex.MotFormat_Error;
                        }
                    }
                    uiMot_DaCntPre = uiMot_DaCntNow;
                    uiMot_StartAddress_pre = uiMot_AddressNow;
                }
                #region 若該檔的檔尾有不足FLASH容量，需將剩餘的空間補滿
                if (uiMot_StartAddress + uiFlashRamSize_setting > uiMot_StartAddress_pre)
                {
                    uiLongCnt = uiMot_StartAddress + uiFlashRamSize_setting - uiMot_StartAddress_pre;

                    if (uiLongCnt != uiMot_DaCntPre)
                    {
                        uiLongCnt -= uiMot_DaCntPre;
                        try
                        {
                            for (iIndex = 0; iIndex < uiLongCnt; iIndex++)
                            {
                                if (uiMot_AddressNow < BootLoaderStartAddressDec_G1)
                                {
                                    FlashData_MainProgram.Add(ucFF);
                                }
                                else
                                {
                                    FlashData_Bootloader.Add(ucFF);
                                }

                                AddDataToALLDataArray(ref iRow_ALLData, ref iCount_ALLData, ucFF);
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Write FF error, " + e.Message);
                            return (int)Mot_ErrorIndex.EditFlashDataWriteFF_Error;
                        }
                    }
                }
                #endregion
                sr.Close();

                #region 計算Checksum
                // Main Program checksum, index0為step1，index1為step16
                string[] st_product_main = new string[2] { "", "" };
                // Bootloader的checksum
                string[] st_product_bootloader = new string[2] { "", "" };
                st_product_main = CalculateMainProgramChecksumByBinaryData();
                st_product_bootloader = CalculateBootloaderChecksumByBinaryData();

                string stNew_checksum_ChecksumStep1 = st_product_main[0]; // Step1算出來的Main Program Checksum
                string stNew_checksum_ChecksumStep16 = st_product_main[1]; // Step16算出來的Main Program Checksum
                string stNew_Checksum_Bootloader = st_product_bootloader[0]; // 算出來的Bootloader Checksum
                if ("Error" == stNew_checksum_ChecksumStep1 || "Error" == stNew_checksum_ChecksumStep16 || "Error" == stNew_Checksum_Bootloader)
                {
                    return (int)Mot_ErrorIndex.CalculateChecksumByBinaryDataError;
                }
                Console.WriteLine(stNew_checksum_ChecksumStep1);
                Console.WriteLine(stNew_checksum_ChecksumStep16);
                Console.WriteLine(stNew_Checksum_Bootloader);

                // 比對Main Program要寫進Flash的Checksum和算出來的Checksum
                if (stMot_MainProgram_ChecksumStep_16.ToUpper() == stNew_checksum_ChecksumStep16.ToUpper())
                {
                    bMain_ChecksumStep16_Check = true;
                }
                else
                {
                    return (int)Mot_ErrorIndex.MainProgram_ChecksumStep16_Error;
                }
                if (stMot_MainProgram_ChecksumStep_1.ToUpper() == stNew_checksum_ChecksumStep1.ToUpper())
                {
                    bMain_ChecksumStep1_Check = true;
                }
                else
                {
                    return (int)Mot_ErrorIndex.MainProgram_ChecksumStep1_Error;
                }

                // 比對Bootloader要寫進Flash的Checksum和算出來的Checksum
                if (stMot_Bootloader_ChecksumStep_1.ToUpper() == stNew_Checksum_Bootloader.ToUpper())
                {
                    bBootloader_ChecksumStep1_Check = true;
                }
                else
                {
                    return (int)Mot_ErrorIndex.Bootloader_ChecksumStep1_Error;
                }
                #endregion
                FireInFlag = 1;
            }
            catch (Exception)
            {
                return (int)Mot_ErrorIndex.ParseMotException;
            }
            #endregion

            // As in the path overload, blocks are built only after every checksum has matched.
            MotAllDataDivideToContinueData();
            return 1;
        }

        /// <summary>
        /// 計算checksum累加、轉字串方法
        /// </summary>
        /// <param name="_arrChecksumStep"></param>
        /// <param name="_uiCheckumStep"></param>
        /// <returns></returns>
        private string checksumToString(byte[] _arrChecksumStep, uint _uiCheckumStep)
        {
            string stChecksum_return = "";
            // Splits the sum into bytes with [0] as the most significant; the loop then emits [3]
            // down to [0], the little-endian order stored in the file, so 0x0012ABCD becomes
            // "cdab1200".
            _arrChecksumStep[3] = Convert.ToByte(_uiCheckumStep & 0xFF);
            _arrChecksumStep[2] = Convert.ToByte((_uiCheckumStep >> 8) & 0xFF);
            _arrChecksumStep[1] = Convert.ToByte((_uiCheckumStep >> 16) & 0xFF);
            _arrChecksumStep[0] = Convert.ToByte((_uiCheckumStep >> 24) & 0xFF);
            // Little-endian格式, arrChecksumStep[3]為LSB, 
            for (int j = 3; j >= 0; j--)
            {
                // Convert.ToString(b, 16) drops leading zeros and writes lowercase, so values
                // below 16 get a "0" prefix to keep exactly two characters per byte.
                if (_arrChecksumStep[j] < 16)
                {
                    stChecksum_return += "0" + Convert.ToString(_arrChecksumStep[j], 16);
                    uiMot_Sum_checksum += _arrChecksumStep[j];
                }
                else
                {
                    stChecksum_return += Convert.ToString(_arrChecksumStep[j], 16);
                    uiMot_Sum_checksum += _arrChecksumStep[j];
                }
            }
            return stChecksum_return;
        }
        /// <summary>
        /// 根據flashData計算MainProgram checksum
        /// </summary>
        /// <returns>新的MainProgram checksum，string[0]:Step1；string[1]:Step16</returns>
        private string[] CalculateMainProgramChecksumByBinaryData()
        {
            // Both slots stay "Error" unless the loop reaches byte number
            // uiMot_DataCount_CalaulateChecksum.
            string[] stChecksum_return = new string[2] { "Error", "Error" };
            byte[] arrChecksumStep1 = new byte[1];

            uint uiChecksumStep1 = 0;
            uint uiChecksumStep16 = 0;
            
            // Scratch buffers that checksumToString fills with the sum's bytes.
            byte[] arrChecksumStep16_Step1 = new byte[4];
            byte[] arrChecksumStep16 = new byte[4];

            try
            {
                byte[] temp = FlashData_MainProgram.ToArray();
                int length = FlashData_MainProgram.Count;
                for (int i = 0; i < length; i++)
                {
                    uiChecksumStep1 += temp[i];
                    // Step16 sums the bytes at indexes 0, 16, 32 and so on, the first byte of each
                    // 16-byte step; both sums wrap modulo 2^32.
                    if ((i % 16) == 0)
                    {
                        uiChecksumStep16 += temp[i];
                    }

                    // Ends on the last byte of the range, index 458743 for a G1 image, so the
                    // stored checksum bytes that follow are not summed.
                    if ((i + 1) == uiMot_DataCount_CalaulateChecksum)
                    {
                        stChecksum_return[0] = checksumToString(arrChecksumStep16_Step1, uiChecksumStep1);
                        stChecksum_return[1] = checksumToString(arrChecksumStep16, uiChecksumStep16);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Calculate new checksum error. " + e.Message);
            }
            return stChecksum_return;
        }
        /// <summary>
        /// 根據flashData計算Bootloader的checksum，flashData為Bootloader
        /// </summary>
        /// <returns>新的Bootloader checksum，回傳string[0]</returns>
        private string[] CalculateBootloaderChecksumByBinaryData()
        {
            string[] stChecksum_return = new string[1] { "" };
            byte[] arrChecksumStep1 = new byte[1];

            uint uiChecksumStep1 = 0;

            byte[] arrChecksumStep16_Step1 = new byte[4];

            try
            {
                // Index of the stored checksum inside FlashData_Bootloader, 1028096 - 983040 =
                // 45056, which lines up with the address only when that list starts at 0xF0000.
                uint uiChecksumBootloaderCalcIndex = CheckSumWrite_StartAddress_Bootloader - BootLoaderStartAddressHex_G1; // 記錄從哪一個index開始算checksum
                // Sums the first 65536 bytes of the bootloader list (0xF0000..0xFFFFF), leaving
                // out the 4 checksum bytes.
                uiMot_DataCount_CalaulateChecksum = 0x00010000;

                byte[] temp = FlashData_Bootloader.ToArray();
                int length = FlashData_Bootloader.Count;
                for (int i = 0; i < length; i++)
                {
                    if (i == uiChecksumBootloaderCalcIndex || i == (uiChecksumBootloaderCalcIndex + 1) || i == (uiChecksumBootloaderCalcIndex + 2) || i == (uiChecksumBootloaderCalcIndex + 3))
                    {
                        // 說明：這是要計算checksum的地方，因為此區塊是要寫入checksum的位置，因此會先為0xFF，我們計算時應該要跳過。
                        // 參考：G1 / BootLoader / frmMain / CheckSum_ByBinaryData()。
                    }
                    else
                    {
                        uiChecksumStep1 += temp[i];
                        // The end test sits in the else branch, so the run can only end on an
                        // index outside the four skipped bytes.
                        if ((i + 1) == uiMot_DataCount_CalaulateChecksum)
                        {
                            string strBootloaderCheckSumResult = checksumToString(arrChecksumStep16_Step1, uiChecksumStep1);
                            stChecksum_return[0] = strBootloaderCheckSumResult.PadLeft(8, '0');
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // If the loop throws or never reaches index 65535, the empty default is returned.
            return stChecksum_return;
        }

        /// <summary>
        /// 用來對ALLData[,]及bAllDataRowHasFF[]添加翻筆與該筆資料是否為全FF的判斷
        /// </summary>
        /// <param name="iRowIndex_ALLData"></param>
        /// <param name="iCountData"></param>
        /// <param name="ucData"></param>
        private void AddDataToALLDataArray(ref int iRowIndex_ALLData, ref int iCountData, byte ucData)
        {
            // Cursors belong to the caller; the column runs 0..127, and writing column 127 closes
            // the row.
            ALLData[iRowIndex_ALLData, iCountData] = ucData;
            if (255 != ucData)
                bAllFF = false;

            // Example: with the cursor at row 5, column 127, the row's FF flag is stored, the row
            // becomes 6, and the column ends at 0 after the increment below.
            if (iCountData == 127)
            {
                bAllDataRowHasFF[iRowIndex_ALLData] = bAllFF;
                iRowIndex_ALLData++;
                // Set to -1 so that the increment that always follows leaves it at 0.
                iCountData = -1;
                bAllFF = true;
            }
            iCountData++;
        }

        /// <summary>
        /// 將Mot中連續的Data切割為多筆連續Data(ContinueData)
        /// </summary>
        private void MotAllDataDivideToContinueData()
        {
            // 計算出連續的Start-Address和Size，存入firstPackIndex, packLength
            ParseBlocksStartAddressAndSize();
            // 依firstPackIndex, packLength將來源整理切割成實際的數據(連續Step16)
            DivideDataIntoBlocks();
        }
        /// <summary>
        /// 找出Step16-每一筆順序資料的第一筆和長度，儲存至firstPackIndex和packLength
        /// </summary>
        private void ParseBlocksStartAddressAndSize()
        {
            // Starting at true makes a non-FF row 0 open a block.
            bool bPre = true; // 前一個Block的Data是否為全FF
            int index1 = 0; // 記錄每個資料的Data開始
            int index2 = 0; // 記錄每個資料的Data結束

            #region 找出每個block的起始地址、與連續長度Size
            // 一定要有一個起始位置
            // 可能要記錄到資料尾
            for (index2 = 0; index2 < 4096; index2++)
            {
                bool bNow = bAllDataRowHasFF[index2]; // 記錄目前這列的Data
                // Row 3584 is offset 3584 × 128 = 0x70000, which for a G1 image starting at
                // 0x80000 is the bootloader start 0xF0000; the open block is closed here whatever
                // the transition, so the two areas do not share a block.
                if (3584 == index2)
                {
                    packLength.Add(index2 - index1);
                    // If the bootloader area starts with an all-FF row, the transition check is
                    // skipped and no block opens here; with bPre true, the next data row opens
                    // one.
                    if (bNow)
                    {
                        // 最後兩格還是FF
                        bPre = bNow;
                        // 該MainProgram的Data皆為0xFF，且已完全解讀完畢
                        continue;
                    }
                    else
                    {
                        // 最後兩格不全為FF
                        firstPackIndex.Add(index2);
                        index1 = index2;
                    }
                }

                // Away from row 3584, a block opens on a change from an FF row to a data row, and
                // closes, with its length in rows, on a change from data back to FF.
                if (bPre != bNow)
                {
                    if (bNow == false)
                    {
                        // 前一行全為FF，而現在不全為FF
                        firstPackIndex.Add(index2);
                        index1 = index2;
                    }
                    else
                    {
                        // 前一行不全為FF，而現在全為FF
                        packLength.Add(index2 - index1);
                        index1 = index2;
                    }
                }
                bPre = bNow;
            }

            // After the loop index2 is 4096, and a block still open at the last row is closed
            // here: if row 4094 was all FF the block is row 4095 alone; otherwise it runs from
            // index1 to 4095, e.g. 4095 - 3584 + 1 = 512 rows.
            if (false == bAllDataRowHasFF[index2 - 1])
            {
                // 最後一筆非全FF，有可能前倒數第二筆為全FF，需要特別處理
                if (true == bAllDataRowHasFF[index2 - 2])
                {
                    packLength.Add(1);
                }
                else
                {
                    packLength.Add((index2 - 1) - index1 + 1);
                }
            }
            #endregion
        }

        /// <summary>
        /// 根據firstPackIndex和packLength建立連續資料的陣列bloackCnt[x]，x為ContinueData陣列中的Data個數
        /// </summary>
        private void DivideDataIntoBlocks()
        {
            // 連續資料的個數 
            // 個數 - 連續資料中的第一行位置(起點) - 連續資料的長度(行數)
            int iContinueDataCount = firstPackIndex.ToArray().Length;
            // 儲存連續資料的Buffer，0: BootLoader，1: APP
            // 依每一塊資料的長度建立陣列bloackCnt[]
            continueData = new byte[iContinueDataCount][];

            // The block count comes from firstPackIndex, and packLength is read at the same
            // position, so each start needs a matching length.
            for (int i = 0; i < iContinueDataCount; i++)
            {
                int iFirstPackIndex = Convert.ToInt32(firstPackIndex.ToArray().GetValue(i)); // 連續資料中的第一行位置
                int iPackLength = Convert.ToInt32(packLength.ToArray().GetValue(i)); // 連續資料第幾行
                // Whole rows are copied, so each block is iPackLength × 128 bytes; 512 rows give
                // 65536 bytes.
                continueData[i] = new byte[iPackLength * 128]; // 建立連續資料的陣列，最後連續在一起形成一資料陣列
                int iContinueDataIndex = 0; // continueData的指標用index

                for (int row = iFirstPackIndex; row < iFirstPackIndex + iPackLength; row++)
                {
                    for (int col = 0; col < 128; col++)
                    {
                        continueData[i][iContinueDataIndex] = ALLData[row, col];
                        iContinueDataIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// These return the raw hex text read from the file at each checksum address, little-endian
        /// and in the file's case, or empty if no record covered it.
        /// </summary>
        public string GetMainProgramChecksumStep16()
        {
            return stMot_MainProgram_ChecksumStep_16;
        }
        public string GetMainProgramChecksumStep1()
        {
            return stMot_MainProgram_ChecksumStep_1;
        }
        public string GetBootloaderChecksumStep1()
        {
            return stMot_Bootloader_ChecksumStep_1;
        }
    }
}
