/*
 * Writes an installer source fragment that lists every .rfa file under the family folder, then
 * reports how many it found.
 */
using System.Windows.Forms;

using BelviLix.Plugins.SH.UI;
using BrabeRex;
using AlveVia;


namespace AldaZa
{
    public class DevOutPutRfaWxsInfoCommand : SHBaseCommand
    {
        public DevOutPutRfaWxsInfoCommand()
        {
        }

        /// <summary>
        /// Developer tool: the support families (.rfa under the family folder) written as an
        /// installer source fragment (RfaFiles.wxs beside them), one component and file each.
        /// </summary>
        public override bool execute()
        {
            string folder = SHCommonSettings.SHFamilyRFAPath;
            // A missing folder or an empty folder setting ends the command with false before
            // anything is written.
            if (string.IsNullOrEmpty(folder) || !System.IO.Directory.Exists(folder))
                return false;
            var wix = new System.Xml.Linq.XElement("Fragment");
            var directory = new System.Xml.Linq.XElement("DirectoryRef", new System.Xml.Linq.XAttribute("Id", "SHFamilyRFA"));
            wix.Add(directory);
            int n = 0;
            // The search includes subfolders, so copies in manufacturer subfolders are listed as
            // well.
            foreach (string file in System.IO.Directory.GetFiles(folder, "*.rfa", System.IO.SearchOption.AllDirectories))
            {
                n++;
                // The running counter makes the Component and File Ids unique (SHRfa1 with
                // SHRfaFile1, SHRfa2 with SHRfaFile2, and so on); a Guid of "*" asks WiX to
                // generate the component GUID.
                directory.Add(new System.Xml.Linq.XElement("Component", new System.Xml.Linq.XAttribute("Id", "SHRfa" + n), new System.Xml.Linq.XAttribute("Guid", "*"),
                    new System.Xml.Linq.XElement("File", new System.Xml.Linq.XAttribute("Id", "SHRfaFile" + n), new System.Xml.Linq.XAttribute("Source", file), new System.Xml.Linq.XAttribute("KeyPath", "yes"))));
            }
            // The fragment is saved inside the scanned folder and replaces any earlier
            // RfaFiles.wxs; with no files it still holds an empty DirectoryRef.
            new System.Xml.Linq.XElement("Wix", wix).Save(System.IO.Path.Combine(folder, "RfaFiles.wxs"));
            MessageBox.Show(n + " .rfa");
            return true;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }
}
