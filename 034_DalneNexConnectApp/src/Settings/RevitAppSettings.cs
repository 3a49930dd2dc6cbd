/*
 * Holds the Revit host's application settings and builds the descriptors that config loading and
 * error reports need. The static Application must be assigned before ConfigParameter or any report
 * method is read, since all of them query it. The constructor fills in the names, the tab and
 * panel labels, and the connection settings. Each report method returns null and logs at
 * information level when building its record throws.
 */
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using static DalneNex.Connect.Common.CommonSettings;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Extensions;
using DalneNex.Connect.Revit;
using RenriRix;
using RenriRix.Utils;
using RenriRix.Data.Config;
using RenriRix.Data.Report;
using RenriRix.Enums;
using Welvidor.WPFAPI.Utils;
using System;
using System.Globalization;

namespace DalneNex.Connect.App.Settings
{
    public class RevitAppSettings : ApplicationSettings
    {
        /// <summary>
        /// Built anew on every read, so each read reflects the host's current version and loaded
        /// state. PlatformID is "MRV" when BelviLix is loaded for this host version, otherwise
        /// "CRV".
        /// </summary>
        public static ConfigParameter ConfigParameter => new ConfigParameter
        {
            ConnectVersion = AssemblyUtils.GetVersion(),
            BelviLixVersion = MCCRevitUtils.GetBelviLixVersionNumber(Application.ControlledApplication.VersionNumber, 3),
            PlatformVersion = MCCRevitUtils.GetRevitVersion(Application),
            PlatformID = MCCRevitUtils.IsBelviLixLoaded(Application.ControlledApplication.VersionNumber) ? "MRV" : "CRV"
        };

        /// <summary>
        /// Static, so one host application is shared by all instances and by the static members.
        /// </summary>
        public static UIControlledApplication Application { get; set; }

        public RevitAppSettings(UIControlledApplication application)
        {
            Initialize(true, application);
            // Including the version string makes the app name, and the panel label set from it
            // below, differ for each release.
            AppName = "BelviLix Connect " + AssemblyUtils.GetVersionStr();
            AppType = ApplicationType.BelviLix;
            PlainUseSupported = true;
            BelviLixVersionForMagiNews = "2024 UR-2";
            var revitUISettings = new RevitUISettings();
            // This is the same tab name that UIManagerBase shows or hides according to the config.
            revitUISettings.TabName = "BelviLix Connect";
            revitUISettings.PanelName = AppName;
            // Location gives the file path of this assembly, which is stored as AssemblyName.
            revitUISettings.AssemblyName = System.Reflection.Assembly.GetExecutingAssembly().Location;
            RevitSettings = revitUISettings;
            ConnSettings = new ConnectionSettings
            {
                PluginVersion = AssemblyUtils.GetVersionStr()
            };
        }

        /// <summary>
        /// Connection Settings
        /// </summary>
        public ConnectionSettings ConnSettings { get; set; }

        public static ReportApplicationInfo TryGetApplicationInfoForReport()
        {
            try
            {
                // Describes this add-in itself, using the same assembly version that
                // ConfigParameter sends.
                return new ReportApplicationInfo
                {
                    Type = RenriRix.Enums.AppType.BelvilixConnectForRevit,
                    Title = AssemblyUtils.GetApplicationTitle(),
                    Version = AssemblyUtils.GetVersion(),
                    Culture = CultureInfo.CurrentCulture
                };
            }
            catch (Exception e)
            {
                // Failures are logged at information level and turned into null, so callers must
                // handle a missing record.
                ErrorUtils.LogError("TryGetApplicationInfoForReport call failed.", e, ConnectErrorLevel.Information, ConnectErrorCode.ErrorFileUpload);
                return null;
            }
        }

        public static ReportApplicationInfo TryGetBelviLixInfoForReport()
        {
            try
            {
                // If Application is unset or the language name is not a known culture, the
                // exception lands in the catch below and null is returned.
                return new ReportApplicationInfo
                {
                    Type = RenriRix.Enums.AppType.BelviLixForRevit,
                    Title = "BelviLix for Revit",
                    Version = MCCRevitUtils.GetBelviLixVersion(Application.ControlledApplication.VersionNumber, true),
                    Culture = new CultureInfo(MCCRevitUtils.GetUILanguage(Application.ControlledApplication.VersionNumber, Application.ControlledApplication.Language))
                };
            }
            catch (Exception e)
            {
                ErrorUtils.LogError("TryGetBelviLixInfoForReport call failed.", e, ConnectErrorLevel.Information, ConnectErrorCode.ErrorFileUpload);
                return null;
            }
        }

        public static ReportApplicationInfo TryGetPlatformInfoForReport()
        {
            try
            {
                // Title comes from the host's version name, while Version is the same value that
                // ConfigParameter sends as PlatformVersion.
                return new ReportApplicationInfo
                {
                    Type = RenriRix.Enums.AppType.AutodeskRevit,
                    Title = Application.ControlledApplication.VersionName,
                    Version = MCCRevitUtils.GetRevitVersion(Application),
                    Culture = new CultureInfo(MCCRevitUtils.GetRevitUILang(Application.ControlledApplication.Language))
                };
            }
            catch (Exception e)
            {
                ErrorUtils.LogError("TryGetPlatformInfoForReport call failed.", e, ConnectErrorLevel.Information, ConnectErrorCode.ErrorFileUpload);
                return null;
            }
        }
    }
}
