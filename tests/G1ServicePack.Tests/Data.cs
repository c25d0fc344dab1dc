/*
 * Finds the source tree root by walking up from the test binaries' directory to the folder that
 * holds G1ServicePack.slnx.
 */
using System;
using System.IO;

namespace G1ServicePack.Tests
{
    /// <summary>The program's own data files, from the source tree.</summary>
    static class Data
    {
        public static readonly string Root = Find();
        public static string Resources { get { return Path.Combine(Root, "FW_Update_ServicePack", "Resources"); } }
        public static string Mot { get { return Path.Combine(Resources, "G1_Firmware_AVV0347EN.mot"); } }

        static string Find()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "G1ServicePack.slnx")))
            {
                // Trimming the trailing separator makes GetDirectoryName go up one level. At the
                // root it gives null, and the next Path.Combine throws.
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }
    }
}
