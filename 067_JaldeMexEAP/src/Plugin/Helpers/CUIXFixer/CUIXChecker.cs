/*
 * Keeps the plugin's AutoCAD partial menu in the user's roaming Support folder in step with the
 * copy shipped in the plugin bundle. GetCUIXInfo maps the running AutoCAD version to a bundle
 * subfolder and a file name, and the path helpers build the Support and bundle paths from that;
 * the bundle path also includes the application culture. CheckAndUpdateCUIX drives the work. When
 * the plugin's ribbon tab is absent it copies and loads the menu; when the tab is present but the
 * two files' last-write times differ, it unloads, copies and reloads. Both branches end with a
 * modal restart notice.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.Windows;
using JaldeMex.EAP.Plugin.Resources;
using System.IO;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.Views;

namespace JaldeMex.EAP.Plugin.Helpers.CUIXFixer
{
    class CUIXChecker : CUIXFixerBase
    {
        /// <summary>
        /// Inclusive range of AutoCAD versions written as major.minor numbers; instances are only
        /// compared against, never used to look up the map by key.
        /// </summary>
        internal class CUIXVersion
        {
            public double Min { get; set; }
            public double Max { get; set; }
            public CUIXVersion(double min, double max)
            {
                Min = min;
                Max = max;
            }

            public CUIXVersion()
            {
                
            }
        }
        
        /// <summary>
        /// Version ranges to menu files. The ranges do not overlap, so at most one entry matches:
        /// 18.2 gives the "2012" folder, 19.0 through 22.0 give "2013", and any other version
        /// matches none and GetCUIXInfo returns null.
        /// </summary>
        readonly Dictionary<CUIXVersion, CUIXFileInfo> map = new Dictionary<CUIXVersion, CUIXFileInfo>();

        public CUIXChecker()
        {
            map.Add(new CUIXVersion(18.2, 18.2), new CUIXFileInfo("2012", "EcodialPlugin"));
            map.Add(new CUIXVersion(19.0, 22.0), new CUIXFileInfo("2013", "EcodialPlugin"));
        }

        /// <summary>
        /// Reports each process whose name is ACAD, compared case-insensitively, as its file major
        /// and minor version in hexadecimal. Major 18, minor 2 becomes "12.2", which is not the
        /// decimal form the map uses.
        /// </summary>
        public string[] getRunningAcadVersions()
        {
            List<string> acadList = new List<string>();
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                if (process.ProcessName.ToString().ToUpper() == "ACAD")
                {
                    System.Diagnostics.FileVersionInfo fileVersionInfo = process.MainModule.FileVersionInfo;
                    int majorVersion = fileVersionInfo.FileMajorPart;
                    int minorVersion = fileVersionInfo.FileMinorPart;
                    string processVersion = majorVersion.ToString("X") + "." + minorVersion.ToString("X");
                    acadList.Add(processVersion);
                }
            }
            return acadList.ToArray();
        }

        internal string GetCUIXFileName()
        {
            var info = GetCUIXInfo();
            var result = string.Format("{0}.cuix", info.FileName);
            return result;
        }

        internal string GetSupportFolderFileName()
        {
            string supporFolderPath = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ROAMABLEROOTPREFIX") as string;
            // Support is joined by plain concatenation, so the prefix has to end with a backslash
            // for the path to be well formed.
            supporFolderPath = string.Format("{0}Support\\", supporFolderPath);
            var result = Path.Combine(supporFolderPath, GetCUIXFileName());
            return result;
        }

        internal string GetBundleFolderFileName()
        {
            var basePath = PathFinder.Instance.BasePath;
            var curix = GetCUIXInfo();
            var culture = PluginManager.Instance.GetApplicationCulture().Name;
            // Gives basePath\BundlePath\culture\file, for example
            // basePath\2013\en-US\EcodialPlugin.cuix for a 19.x release under an en-US culture.
            var result = Path.Combine(basePath, curix.BundlePath, culture, GetCUIXFileName());
            return result;
        }

        internal bool IsMenuExist(string caption)
        {
            var ribbonControl = ComponentManager.Ribbon;
            // The tab's presence is what CheckAndUpdateCUIX takes as proof that the menu is
            // already loaded.
            var oTab = ribbonControl.FindTab(caption);
            var result =  oTab != null;
            return result;
        }

        internal CUIXFileInfo GetCUIXInfo()
        {
            
            // Major and minor are joined as text and parsed with the invariant culture, so the dot
            // is always read as the decimal point; major 19, minor 1 gives 19.1.
            var version = double.Parse(string.Format("{0}.{1}",
                Application.Version.Major,
                Application.Version.Minor), CultureInfo.InvariantCulture);
            foreach(var varsion in map)
            {
                if (version >= varsion.Key.Min && version <= varsion.Key.Max)
                {
                    return varsion.Value;
                }
            }
            return null;
        }

        internal void MakeCopy()
        {
            var supporFolderFullPath = GetSupportFolderFileName();
            var bundleFolderFullPath = GetBundleFolderFileName();
            var supporFolderDir = Path.GetDirectoryName(supporFolderFullPath);
            var bundleFolderDir = Path.GetDirectoryName(bundleFolderFullPath);
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(GetCUIXFileName());
            // The pattern matches every file whose name starts with the menu's base name, so files
            // beside the .cuix that share that prefix are copied too, overwriting older copies.
            var searchPattern = string.Format("{0}*.*", fileNameWithoutExtension);
            string[] files = System.IO.Directory.GetFiles(bundleFolderDir,searchPattern);
            foreach (string f in files)
            {
                FileInfo f1 = new FileInfo(f);
                var newFile = Path.Combine(supporFolderDir, f1.Name);
                // File.Copy keeps the source's last-write time, which is what lets IsSameVersion
                // report a match after the copy.
                File.Copy(f, newFile, true);
            }
        }

        /// <summary>
        /// A missing Support copy counts as different, so the caller copies it in, and a missing
        /// bundle copy throws GenericException. Otherwise only last-write times are compared, so a
        /// difference in either direction counts as a new version.
        /// </summary>
        internal bool IsSameVersion()
        {
            var supporFolderPath = GetSupportFolderFileName();
            var bundfleFolderPath = GetBundleFolderFileName();
            if(!File.Exists(supporFolderPath))
            {
                return false;
            }
            if(!File.Exists(bundfleFolderPath))
            {
                var msg = string.Format(CompositeApplicationResource.resFileDoesNotExist, bundfleFolderPath);
                throw new GenericException(msg);
            }
            var writeTimeSupportFolder = File.GetLastWriteTime(supporFolderPath);
            var writeTimeBundleFolder = File.GetLastWriteTime(bundfleFolderPath);
            var result =  writeTimeSupportFolder == writeTimeBundleFolder;
            return result;
        }

        internal void LoadCUIX()
        {
            var fileName = GetSupportFolderFileName();
            // Loads from the Support folder, so MakeCopy has to run first.
            Autodesk.AutoCAD.ApplicationServices.Application.LoadPartialMenu(fileName);
        }

        internal void UnloadCUIX()
        {
            var fileName = GetSupportFolderFileName();
            Autodesk.AutoCAD.ApplicationServices.Application.UnloadPartialMenu(fileName);
        }

        private void Nofity()
        {
            var message = CompositeApplicationResource.resEcodialPluginCUIXFileWasUpgradedToLatestVersionRestartTheAutoCADToReflectTheChanges;
            var ecodialPluginWindow = new CalculationError(
                message,
                MsgType.Information, false,"Yes");
            System.Windows.Window win = ecodialPluginWindow;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(win);
        }

        internal void CheckAndUpdateCUIX()
        {
            // With no tab, this is a first load, so nothing is unloaded. The second branch unloads
            // the running menu before its files are overwritten and reloaded.
            if (!IsMenuExist("ECODIALPLUGIN.RBNU_0001"))
            {
                MakeCopy();
                LoadCUIX();
                Nofity();
            }
            else if (!IsSameVersion())
            {
                UnloadCUIX();
                MakeCopy();
                LoadCUIX();
                Nofity();
            }
        }
    }
    /// <summary>
    /// Bundle subfolder and menu base name; GetCUIXFileName appends the .cuix extension.
    /// </summary>
    class CUIXFileInfo
    {
        public string BundlePath { get; set; }
        public string FileName { get; set; }

        public CUIXFileInfo(string bundlePath, string fileName)
        {
            BundlePath = bundlePath;
            FileName = fileName;
        }
    }
}
