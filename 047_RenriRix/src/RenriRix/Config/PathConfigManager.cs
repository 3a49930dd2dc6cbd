using System;
using System.IO;
using RenriRix.Handlers;
using RenriRix.Enums;

namespace RenriRix.Config
{
    /// <summary>
    /// The folders and files the controller uses, under a temp directory whose name the host may set.
    /// </summary>
    public class PathConfigManager
    {
        internal PathConfigManager() { }

        public string TempDirName { get; private set; } = "RenriRix";

        public void UpdateTempDirName(string name) { TempDirName = name; }

        public string MCCTempPath => Path.Combine(Path.GetTempPath(), TempDirName) + Path.DirectorySeparatorChar;

        public string LogsPath => Path.Combine(MCCTempPath, "Logs");

        /// <summary>The last configuration loaded online, read when offline.</summary>
        public string ConfigFilePath => Path.Combine(MCCTempPath, "config.json");

        public string EowpExeDirPath => Path.Combine(MCCTempPath, "eowp");

        public string EowpExeFilepath => Path.Combine(EowpExeDirPath, ConfigManager.EssentialObjects.EOWPNamePrefix + ".exe");

        public bool TryEnsureDirectoryPath(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError($"Could not create directory '{path}'. {ex.Message}", ErrorLevel.WARNING);
                return false;
            }
        }
    }
}
