/*
 * Holds the Revit-side plugin settings on top of the shared common settings and sets them up from
 * the Revit startup application. Initialize passes its first parameter, cast to
 * UIControlledApplication, to InitializeApplicationSettings. That method runs the common
 * initialization, records Revit's language and version, and registers the BelviLix API client at
 * most once. It then optionally starts the update checker and sets the platform, plain-use support
 * and a cache folder name. IsInitialized is true only after both the common step and this
 * Revit-specific step have finished.
 */
using System.Collections.Generic;
using System.Reflection;
using BelviLix.Plugins.McRevClient;
using Welvidor.BelviLix.API.V1;
using DalneNex.Connect.Common;
using DalneNex.Connect.Revit.Enums;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace DalneNex.Connect.Revit
{
    /// <summary>
    /// Revit-side settings. The BelviLix API client is registered once per process, no matter how
    /// many settings objects exist.
    /// </summary>
    public class ApplicationSettings : CommonSettings
    {
        /// <summary>
        /// Identifier handed to the McRevApiClient constructor when the API client is registered.
        /// </summary>
        public static string apiClientId = "BelviLix Connect";

        /// <summary>
        /// Both properties read static members of McRevApiClient, so they report the process-wide
        /// client and not anything held by this instance.
        /// </summary>
        public object MagiRevClient { get { return McRevApiClient.ApiAccess; } }
        public bool MagiRevClientAccessGranted { get { return McRevApiClient.ApiAccessGranted; } }

        public RevitUISettings RevitSettings { get; set; }

        public RevitButton ActiveButton { get; set; }

        public string ElementKeyManufacturerName { get; set; } = "ManufacturerName";
        public string ElementKey { get; set; }

        /// <summary>
        /// Static, so every instance shares it; it is set after the first registration so later
        /// InitializeApplicationSettings calls skip creating a client.
        /// </summary>
        private static bool apiClientInitialized = false;

        internal LanguageType RevitLanguage { get; set; }
        internal string RevitVersion { get; set; }

        public ApplicationSettings() : base() { }


        public void ApplyFeatureInfosToButtons(System.Collections.Generic.List<Common.Data.ConnectFeatureInfo> infos)
        {
            if (infos != null)
            {
                string tooltip;
                // RevitSettings must already be set, since its Buttons are passed on; the tooltip
                // produced by ApplyChanges is discarded.
                ButtonUtils.ApplyChanges(RevitSettings.Buttons, infos, out tooltip);
            }
        }

        protected bool ApplicationSettingsInitialized = false;
        public override bool IsInitialized { get { return CommonSettingsInitialized && ApplicationSettingsInitialized; } }

        public override void Initialize(bool checkForUpdates, params object[] parameters)
        {
            // parameters[0] must be a UIControlledApplication; anything else turns into null
            // through the as-cast, and reading its ControlledApplication later would then fail.
            InitializeApplicationSettings(parameters[0] as UIControlledApplication, checkForUpdates);
        }

        public void InitializeApplicationSettings(UIControlledApplication application, bool checkForUpdate)
        {
            base.InitializeCommonSettings(checkForUpdate);

            this.RevitLanguage = application.ControlledApplication.Language;
            this.RevitVersion = application.ControlledApplication.VersionNumber;
            if (!apiClientInitialized)
            {
                new McRevApiClient(apiClientId).Initialize(application);
                apiClientInitialized = true;
            }

            this.Platform = CADPlatForm.Revit;

            if (checkForUpdate)
            {
                this.PluginUpdater = new Utils.UpdateChecker(application);
                this.PluginUpdater.Initialize();
            }

            this.PlainUseSupported = true;
            // The folder name includes the executing assembly's version number, so each plugin
            // version gets its own cache folder name.
            this.CacheFolder = $"DalneNex Connect Revit { GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()) }";

            ApplicationSettingsInitialized = true;
        }
    }
}
