/*
 * Builds, from an embedded text resource, the list of device versions an upgrade may start from
 * and the checksums that mark a device as already upgraded. Each line has the form key=value, and
 * a 9-character version is taken from index 12 of the value. V, S and L lines each add one
 * version, L also adds the 8-character checksum at index 22, and a B line followed by an E line
 * adds a numbered range.
 */
using System;
using System.Collections;
using System.Reflection;
using System.IO;

namespace FW_Update_ServicePack
{
    public class VersionControl
    {
        Assembly _assembly;
        public ArrayList LegalVersion = new ArrayList();
        public ArrayList LastVersionChecksum = new ArrayList();
        StreamReader _textStreamReader;
        /// <summary>
        /// Holds the error text after a failed read and stays empty otherwise.
        /// </summary>
        public string result = "";


        public void ReadLegalVersion()
        {
            try
            {
                _assembly = Assembly.GetExecutingAssembly();
                _textStreamReader =
                    new StreamReader(_assembly.GetManifestResourceStream(@"FW_Update_ServicePack.OldVersionsCanUpdate.txt"));

                string inputLine;
                string beginVer = "";
                string endVer = "";
                string verPrefix = "";
                string verAffix = "";
                int verBeginNum = 0;
                int verEndNum = 0;
                bool verBeginIn = false;
                bool verEndIn = false;

                while (_textStreamReader.Peek() >= 0)
                {
                    inputLine = _textStreamReader.ReadLine();

                    string[] sublines = inputLine.Split('=');

                    if (sublines[0] == "V")
                    {
                        // Each V line also overwrites Config._oldVersion, so the last V line sets
                        // the old-version name used for the first backup file.
                        Config._oldVersion = sublines[1].Substring(12, 9);
                        LegalVersion.Add(Config._oldVersion);
                    }
                    else if (sublines[0] == "B")
                    {
                        beginVer = sublines[1].Substring(12, 9);
                        // The begin version splits into a 3-character prefix, a 4-digit number and
                        // a 2-character affix, and the end version must share the same prefix and
                        // affix.
                        verBeginNum = Convert.ToInt32(beginVer.Substring(3, 4));
                        verPrefix = beginVer.Substring(0, 3);
                        verAffix = beginVer.Substring(7, 2);
                        verBeginIn = true;
                    }
                    else if (sublines[0] == "E")
                    {
                        if (verBeginIn)
                        {
                            endVer = sublines[1].Substring(12, 9);
                            if (endVer.Substring(0, 3) != verPrefix)
                            {
                                throw new Exception("啟始跟結束的版本字首不一樣");
                            }
                            else if (endVer.Substring(7, 2) != verAffix)
                            {
                                throw new Exception("啟始跟結束的版本字尾不一樣");
                            }
                            else
                            {
                                verEndNum = Convert.ToInt32(endVer.Substring(3, 4));
                                verEndIn = true;

                                if (verBeginIn && verEndIn)
                                {
                                    // Expands the range inclusively with zero-padded numbers:
                                    // begin AVV0100EN and end AVV0103EN add AVV0100EN through
                                    // AVV0103EN, four entries. An end number below the begin adds
                                    // nothing, and verBeginIn stays set, so a later E line reuses
                                    // the last B.
                                    for (int i = verBeginNum; i <= verEndNum; i++)
                                    {
                                        string vers = verPrefix + i.ToString("D4") + verAffix;
                                        LegalVersion.Add(vers);
                                    }
                                }
                            }
                        }
                        else
                        {
                            throw new Exception("沒有啟始就有結束");
                        }
                    }
                    else if (sublines[0] == "S")
                    {
                        LegalVersion.Add(sublines[1].Substring(12, 9));
                    }
                    else if (sublines[0] == "L")
                    {
                        LastVersionChecksum.Add(sublines[1].Substring(22, 8));
                        LegalVersion.Add(sublines[1].Substring(12, 9));
                    }
                    else
                    {
                        // Any other key, including one from a blank line, throws, and the catch
                        // turns that into an empty LegalVersion.
                        throw new Exception("版本的類型不合法");
                    }
                }
                _textStreamReader.Close();
            }
            catch (Exception ex)
            {
                // Any failure empties LegalVersion, which VerifyG1Version reports as error 51.
                result = "Error Accessing Legal Version List! " + ex.Message;
                LegalVersion.Clear();
            }
        }
    }
}
