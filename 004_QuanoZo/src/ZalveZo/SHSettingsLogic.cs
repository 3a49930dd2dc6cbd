using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using BrabeRex;

namespace ZalveZo
{
    /// <summary>
    /// The user's settings (SHSettingsConfig) in the settings file, and the running settings in
    /// SHCommonSettings that they set.
    /// </summary>
    public partial class SHSettingsLogic
    {
        /// <summary>The settings in fileName; null when the file is missing or unreadable.</summary>
        public static SHSettingsConfig ReadSettings(string fileName)
        {
            if (!File.Exists(fileName))
                return null;
            try
            {
                using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    return (SHSettingsConfig)new XmlSerializer(typeof(SHSettingsConfig)).Deserialize(stream);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Puts config into the running settings when bApply is set, and writes it to fileName when
        /// bSave is set (the folder is made when missing). False when there is no config.
        /// </summary>
        public static bool SaveSettings(SHSettingsConfig config, bool bApply, bool bSave, string fileName)
        {
            if (config == null)
                return false;
            if (bApply)
                ApplySettings(config);
            if (bSave)
            {
                string dir = Path.GetDirectoryName(fileName);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    new XmlSerializer(typeof(SHSettingsConfig)).Serialize(stream, config);
            }
            return true;
        }

        /// <summary>
        /// At start-up: the settings file sets the running settings; with no file yet, the running
        /// settings are written as the first one. False when the file cannot be read.
        /// </summary>
        public static bool initSHSettingsValues()
        {
            string fileName = SHCommonSettings.SHConfigFileName();
            if (!File.Exists(fileName))
                return SaveSettings(CurrentSettings(), false, true, fileName);
            SHSettingsConfig config = ReadSettings(fileName);
            if (config == null)
                return false;
            ApplySettings(config);
            return true;
        }

        /// <summary>No manufacturer's services are authorized until the user signs in to the cloud (031's settings and login dialogs).</summary>
        public static void initManufaturerAuthorized()
        {
            SHCommonSettings.ManuCodeAuthorized = new List<string>();
        }

        /// <summary>The running settings as a settings file holds them.</summary>
        private static SHSettingsConfig CurrentSettings()
        {
            return new SHSettingsConfig
            {
                distToBeam = SHCommonSettings.CaptureDistToBeam,
                distToColumn = SHCommonSettings.CaptureDistToCol,
                CurrentCheckCode = SHCommonSettings.CurrentCheckCode,
                CurrentCheckMaterial = SHCommonSettings.CurrentCheckMaterial,
                SHContinuouslyInstall = SHCommonSettings.SHContinuouslyInstall,
                InsulationCanBeIgnored = SHCommonSettings.InsulationCanBeIgnored,
                InstallClampsAutomatically = SHCommonSettings.InstallClampsAutomatically,
                SeismicCalculate = SHCommonSettings.SeismicCalculate,
                ConnectCloud = SHCommonSettings.ConnectCloud,
                CloudTokenID = SHCommonSettings.CloudTokenID,
                CloudUserName = SHCommonSettings.CloudUserName,
            };
        }

        /// <summary>Values not yet chosen (-1 or null) leave the running setting as it is.</summary>
        private static void ApplySettings(SHSettingsConfig config)
        {
            if (config.distToBeam > 0)
                SHCommonSettings.CaptureDistToBeam = config.distToBeam;
            if (config.distToColumn > 0)
                SHCommonSettings.CaptureDistToCol = config.distToColumn;
            if (config.CurrentCheckCode > 0)
                SHCommonSettings.CurrentCheckCode = config.CurrentCheckCode;
            if (config.CurrentCheckMaterial != null)
                SHCommonSettings.CurrentCheckMaterial = config.CurrentCheckMaterial;
            SHCommonSettings.SHContinuouslyInstall = config.SHContinuouslyInstall;
            SHCommonSettings.InsulationCanBeIgnored = config.InsulationCanBeIgnored;
            SHCommonSettings.InstallClampsAutomatically = config.InstallClampsAutomatically;
            SHCommonSettings.SeismicCalculate = config.SeismicCalculate;
            SHCommonSettings.ConnectCloud = config.ConnectCloud;
            SHCommonSettings.CloudTokenID = config.CloudTokenID;
            SHCommonSettings.CloudUserName = config.CloudUserName;
        }
    }
}
