/*
 * Copies each manufacturer's family files into a subfolder of the shared family folder. It first
 * lists the names of the .rfa files lying directly in SHCommonSettings.SHFamilyRFAPath. It then
 * walks every manufacturer code in ManuCodeToManufacturerData and loads that manufacturer's family
 * list. Each file named after a family ID is copied into a folder named after the manufacturer's
 * FileName.
 */
using System;
using System.IO;
using System.Collections.Generic;

using System.Windows.Forms;

using BelviLix.Plugins.SH.UI;
using BrabeRex;
using AlveVia;
using ZalveZo;

namespace AldaZa
{
    public class DevGroupRFAByManufactureCommand : SHBaseCommand
    {
        public DevGroupRFAByManufactureCommand()
        {
        }

        public override Boolean execute()
        {
            var rfaFolderPath = SHCommonSettings.SHFamilyRFAPath;
            DirectoryInfo RFAFolderInfo = new DirectoryInfo(rfaFolderPath);
            List<string> rfaFileNames = new List<string>();
            // GetFiles without a search option reads only the top level, so files already copied
            // into manufacturer subfolders are not picked up as sources.
            FileInfo[] rfaFiles = RFAFolderInfo.GetFiles("*.rfa");
            for (int i = 0; i < rfaFiles.Length; ++i) 
            {
                FileInfo file = rfaFiles[i];
                rfaFileNames.Add(file.Name);
            }
            string destFileName;
            string sourceFileName;
            string destFolderPath;
            SHFamilyList shFamilyList = null;
            foreach (var shData in SHCommonSettings.ManuCodeToManufacturerData)
            {
                // Reset before each lookup because the list is filled through a ref parameter.
                shFamilyList = null;
                //1.1 get the family data (xml)
                if (SHCommonLogic.getAllFamilyByManuCode(shData.Key, ref shFamilyList))
                {
                    // Paths are joined by plain concatenation, so SHFamilyRFAPath must end in a
                    // backslash; for "C:\Fam\" and FileName "M1" this gives "C:\Fam\M1\".
                    destFolderPath = rfaFolderPath + shData.Value.FileName + "\\";
                    if (!Directory.Exists(destFolderPath))
                    {
                        Directory.CreateDirectory(destFolderPath);
                    }
                    //1.2 get RFA path
                    foreach(var shFamily in shFamilyList)
                    {
                        destFileName = shFamily.FamilyData.ID + ".rfa";
                        // List.Contains compares names case-sensitively, so an ID that differs in
                        // case from the file name is not copied; families without a matching file
                        // are skipped without notice.
                        if (rfaFileNames.Contains(destFileName))
                        {
                            sourceFileName = rfaFolderPath + destFileName;
                            // File.Copy overwrites an existing target, so a second run replaces
                            // the already copied files; there is no catch here.
                            File.Copy(sourceFileName, destFolderPath+destFileName, true);

                        }
                    }
                }
            }
            MessageBox.Show("Finished!");
            return true;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }
}
