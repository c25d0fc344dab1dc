/*
 * Writes a small XML file to a fresh temporary directory, loads it through
 * Global.PPSusermanual.Ini_PPSusermanual and checks that Read_PPSusermanual returns an element's
 * text attribute by element name. The lookup must find an element nested in another element and
 * skip a comment. It must give an empty string for an unknown name, and for every name once a
 * missing file has been loaded.
 */
using System.IO;
using TestMenuPromptUpdate;
using Xunit;

namespace G1ServicePack.Tests
{
    public class PPSusermanualTests
    {
        [Fact]
        public void TextIsReadByElementName()
        {
            // A random directory name keeps this file apart from other runs; the finally deletes
            // the directory with its contents.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                string file = Path.Combine(dir, "usermanual.xml");
                File.WriteAllText(file,
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
                    "<Manual>\n  <!-- help texts -->\n  <Port text=\"Choose the COM port\" />\n" +
                    "  <Group><Update text=\"Do not unplug the pager\"></Update></Group>\n</Manual>\n");

                Global.PPSusermanual.Ini_PPSusermanual(file);
                Assert.Equal("Choose the COM port", Global.PPSusermanual.Read_PPSusermanual("Port"));
                Assert.Equal("Do not unplug the pager", Global.PPSusermanual.Read_PPSusermanual("Update"));
                Assert.Equal("", Global.PPSusermanual.Read_PPSusermanual("Missing"));

                // Loading a missing path must discard the texts of the earlier load, so Port,
                // found just above, now reads as empty.
                Global.PPSusermanual.Ini_PPSusermanual(Path.Combine(dir, "none.xml"));
                Assert.Equal("", Global.PPSusermanual.Read_PPSusermanual("Port"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
