/*
 * Base for device plugins. Derived classes supply device insertion. Import extracts a chosen .mde
 * zip into the customer's temp folder and turns the extracted XML into a DeviceProject that must
 * contain devices. InstallProduct records statistics only after a successful install.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using System.IO.Compression;

namespace BelviLix.Plugins.Application.Device
{
    public abstract class DevicePluginApplication : BasePluginApplication
    {
        public DevicePluginApplication(string pluginName) : base(pluginName)
        {
        }

        public abstract Models.Device.DeviceProject CommandInsertDevice(ref bool validateSystems, Models.CustomerData.CustomerData customerData);

        public virtual Models.Device.DeviceProject CommandImportDevice(Models.CustomerData.CustomerData customerData, List<Type> knownTypes)
        {
            Models.Device.DeviceProject DevProject = null;

            //Get file name
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "BelviLix Device File (*.mde)|*.mde" };
            // A cancelled dialog returns null before anything is extracted.
            if (dialog.ShowDialog() == false) return null;

            //Create project path
            string temp = customerData.GetApplicationTempFilePath("");
            // Holds the path of the last .xml entry extracted; each later one replaces it.
            string mddFile = string.Empty;

            foreach (string file in dialog.FileNames)
            {
                //Check if file exists
                if (File.Exists(file))
                {
                    using (var f = ZipFile.Open(file, ZipArchiveMode.Read))
                    {
                        foreach (var entry in f.Entries)
                        {
                            // An entry whose resolved path would leave the temp folder gets null
                            // and is skipped.
                            string targetPath = GetExtractPath(temp, entry.FullName);
                            if (targetPath == null)
                                continue;
                            if (entry.FullName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                                mddFile = targetPath;
                            // Existing files are overwritten, so a repeated import replaces
                            // earlier extractions.
                            entry.ExtractToFile(targetPath, true);
                        }
                    }
                }
            }

            DevProject = Models.Device.DeviceProject.ConvertXmlToProject(mddFile, null, knownTypes, customerData);

            // Callers therefore get a populated project, null on cancel, or an exception.
            if (DevProject == null || DevProject.Devices == null || DevProject.Devices.Count == 0)
            {
                throw new Exception("Selected file didn't contain any device.");
            }
            return DevProject;
        }

        /// <summary>
        /// Accepts the entry only if its full path stays under the base folder. The appended
        /// separator stops a sibling such as temp2 from matching temp. For example, with base C:\T,
        /// the entry ..\x.xml resolves to C:\x.xml and returns null.
        /// </summary>
        private static string GetExtractPath(string baseFolder, string entryName)
        {
            string basePath = Path.GetFullPath(Path.Combine(baseFolder ?? string.Empty, "."));
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            string targetPath = Path.GetFullPath(Path.Combine(baseFolder ?? string.Empty, entryName));
            return targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) ? targetPath : null;
        }

        public bool InstallProduct(Models.Device.PluginDevice product)
        {
            bool installed = product.Install();
            if (installed)
            {
                AddStatistics(this, Statistics.Action.BasePluginDevice, product.ProductCode, product.ProductCode, product.StatisticsProductClass(), product.StatisticsCustomClass());
            }
            return installed;
        }
    }
}
