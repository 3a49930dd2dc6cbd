/*
 * Loads Revit add-in manifests from the machine-wide Addins folder of the running Revit version
 * into the live session, and sets the UI culture for the plugin manager. The constructor fills the
 * shared SettingsPluginMgr fields with the platform, the version and an empty BelviLix version. It
 * then searches settings keys for a UI language and applies that culture to the current thread.
 * LoadPlugin finds the Addins folder, gathers the most recently written files there, and asks
 * Revit to load each one that is not this manager and whose assembly is not already in the
 * process. The folder path is kept in a field between the two private steps, so GetAddinFolderPath
 * must run before GetAddinFile.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.PluginManager.PluginManagerWPF.Properties;
using BelviLix.PluginManager.PluginManagerWPF;
using BelviLix.PluginManager.PluginManagerWPF.Models;
using BelviLix.PluginManager.PluginManagerWPF.Utils;

namespace BelviLix.PluginManager.PluginManagerLoaderMcRevit
{
    public class RevitPluginLoader : PluginLoader
    {
        private UIApplication app = null;
        /// <summary>
        /// Full paths from the last GetAddinFile call; the list is cleared and refilled on each
        /// LoadPlugin.
        /// </summary>
        private List<string> addinFile;
        private string addinFolderPath = string.Empty;

        public RevitPluginLoader(UIApplication app)
        {
            this.app = app;
            addinFile = new List<string>();
            SettingsPluginMgr.Platform = BelviLix.PluginManager.PluginManagerWPF.Models.SettingsStorage.Platform.Revit;
            SettingsPluginMgr.Issue = BelviLix.PluginManager.PluginManagerWPF.Models.SettingsStorage.Issue.None;
            SettingsPluginMgr.BelviLixVersion = string.Empty;
            // The key lookups below convert this to an integer, so a version string that is not a
            // number would make the constructor throw.
            SettingsPluginMgr.PlatformVersion = this.app.Application.VersionNumber;
            SettingsStorage storage = new SettingsStorage();
            string registry = string.Empty;
            int language = -1;
            // BelviLixVersion is set to empty just above, so this branch always runs. The
            // candidate keys go from newest to oldest and stop at the first nonzero language. For
            // Revit 2022 they are 2025_r2022, 2024_r2022, 2023_r2022, then 2022_r2022.
            if (string.IsNullOrEmpty(SettingsPluginMgr.BelviLixVersion))
            {
                registry = "SOFTWARE\\Welvidor Oy\\BelviLix-RS\\" + string.Format("{0}", Convert.ToInt32(SettingsPluginMgr.PlatformVersion) + 3) + "_r" + SettingsPluginMgr.PlatformVersion + "\\";
                language = storage.GetUILanguage(registry);
                // A language of 0 counts as nothing found under that key, so the next older key is
                // tried; if all four return 0, language stays 0.
                if (language == 0)
                {
                    registry = "SOFTWARE\\Welvidor Oy\\BelviLix-RS\\" + string.Format("{0}", Convert.ToInt32(SettingsPluginMgr.PlatformVersion) + 2) + "_r" + SettingsPluginMgr.PlatformVersion + "\\";
                    language = storage.GetUILanguage(registry);
                    if (language == 0)
                    {
                        registry = "SOFTWARE\\Welvidor Oy\\BelviLix-RS\\" + string.Format("{0}", Convert.ToInt32(SettingsPluginMgr.PlatformVersion) + 1) + "_r" + SettingsPluginMgr.PlatformVersion + "\\";
                        language = storage.GetUILanguage(registry);
                        if (language == 0)
                        {
                            registry = "SOFTWARE\\Welvidor Oy\\BelviLix-RS\\" + string.Format("{0}", Convert.ToInt32(SettingsPluginMgr.PlatformVersion)) + "_r" + SettingsPluginMgr.PlatformVersion + "\\";
                            language = storage.GetUILanguage(registry);
                        }
                    }
                }
            }
            else
            {
                registry = "SOFTWARE\\Welvidor Oy\\BelviLix-RS\\" + SettingsPluginMgr.BelviLixVersion + "_r" + SettingsPluginMgr.PlatformVersion + "\\";
                language = storage.GetUILanguage(registry);
            }
            // Set language
            string langCode = SettingsStorage.GetLanguageCode(language);
            // An empty code leaves the thread's UI culture as it was.
            if (langCode != string.Empty)
            {
                // An unknown culture name makes CultureInfo throw; the catch swallows the
                // exception and the previous culture stays.
                try
                {
                    // Set Culture
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(langCode);
                }
                catch
                {
                    ;
                }
            }
        }

        public override bool LoadPlugin(string pluginName, SettingsStorage.PluginStatus pluginStatus)
        {
            try
            {
                bool result = true;
                // The result is false only when the Addins folder is missing, because GetAddinFile
                // always returns true; an empty folder gives an empty list and a true result.
                if (!GetAddinFolderPath()) return false;
                if (!GetAddinFile()) return false;

                if (addinFile.Count() > 0)
                {
                    foreach (string file in addinFile)
                    {
                        if (string.IsNullOrWhiteSpace(file) || !File.Exists(file))
                            continue;

                        bool isLoaded = false;
                        // The whole manifest is parsed, so malformed XML throws and, through the
                        // outer catch, stops the loop for the remaining files.
                        XElement xElement = XElement.Parse(File.ReadAllText(file));
                        // An add-in counts as already loaded when the text of its Assembly element
                        // appears in the name of any module in the current process.
                        XElement assembly = xElement.Elements("AddIn").Elements("Assembly").FirstOrDefault();


                        if (assembly != null)
                        {
                            foreach (ProcessModule module in Process.GetCurrentProcess().Modules)
                            {
                                // Matching is by substring on the module's string form, so the
                                // manifest's Assembly text only has to appear somewhere inside it.
                                if (module.ToString().Contains(assembly.Value))
                                {
                                    isLoaded = true;
                                    break;
                                }
                            }
                        }

                        // Manifests whose path contains BelviLixPluginManager are skipped, as are
                        // those already found loaded.
                        if (file.Contains("BelviLixPluginManager") || isLoaded)
                        {
                            continue;
                        }

                        try
                        {
                            // For any other status the file is checked but nothing is loaded, and
                            // the result stays true.
                            if (pluginStatus == SettingsStorage.PluginStatus.InstalledAndLoad)
                            {
                                app.LoadAddIn(file);
                            }
                        }
                        catch (Exception ex)
                        {
                            result = false;
                            throw ex;
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private bool GetAddinFolderPath()
        {
            // Builds the common application data folder followed by
            // Autodesk\Revit\Addins\<version>\, ending with a backslash.
            addinFolderPath = string.Format("{0}\\{1}\\{2}\\{3}\\{4}\\",
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Autodesk",
                    "Revit",
                    "Addins",
                    SettingsPluginMgr.PlatformVersion);

            if (!Directory.Exists(addinFolderPath))
            {
                TaskDialog.Show(Resources.ApplicationName, "Cannot find Addins folder for Revit " + SettingsPluginMgr.PlatformVersion + ".");
                return false;
            }

            return true;
        }

        private bool GetAddinFile()
        {
            // Sorting newest first makes the first element the reference time; the query is lazy,
            // so each FirstOrDefault call sorts again.
            IOrderedEnumerable<FileInfo> sortedFiles = Directory.GetFiles(addinFolderPath)
                .Select(x => new FileInfo(x))
                .OrderByDescending(x => x.LastWriteTime);
            addinFile.Clear();
            foreach (FileInfo fInfo in sortedFiles)
            {
                // Times are compared to the whole second: files written at 10:00:05.2 and
                // 10:00:05.9 both match the newest one, while one written at 10:00:04.9 does not.
                // In an empty folder the loop body never runs, so the null from FirstOrDefault is
                // never used.
                if (string.Format("{0:ddMMyyyyHHmmss}", fInfo.LastWriteTime) == string.Format("{0:ddMMyyyyHHmmss}", sortedFiles.FirstOrDefault().LastWriteTime))
                {
                    addinFile.Add(fInfo.FullName);
                    // The file was just listed, so this only shows a message if it disappears in
                    // between; its path stays in the list, and LoadPlugin then skips it.
                    if (!File.Exists(fInfo.FullName))
                    {
                        TaskDialog.Show(Resources.ApplicationName, "Cannot find Addins file for selected plugin.");
                    }
                }
            }
            return true;
        }
    }
}
