namespace DalneNex.Connect.Common
{
    /// <summary>
    /// The settings every Connect module has: its platform, application, manufacturer, cache
    /// folder and update checker. Each platform's settings finish the initialisation.
    /// </summary>
    public abstract class CommonSettings
    {
        public enum CADPlatForm
        {
            Unknown,
            Revit,
            AutoCAD,
        }

        public enum ApplicationType
        {
            Unknown,
            Normal,
            Module,
            RevitMCC,
            BelviLix,
            CAD,
            Extension,
        }

        public CADPlatForm Platform { get; set; }

        public ApplicationType AppType { get; set; }

        public string AppName { get; set; }

        public string ManufacturerName { get; set; }

        public string CacheFolder { get; set; }

        public bool PlainUseSupported { get; set; }

        /// <summary>
        /// The BelviLix release whose news the start-up shows.
        /// </summary>
        public string BelviLixVersionForMagiNews { get; set; }

        public bool CheckForUpdates { get; private set; }

        public UpdateCheckerBase PluginUpdater { get; set; }

        protected bool CommonSettingsInitialized { get; set; }

        public virtual bool IsInitialized => CommonSettingsInitialized;

        public abstract void Initialize(bool checkForUpdates, params object[] parameters);

        protected void InitializeCommonSettings(bool checkForUpdates)
        {
            CheckForUpdates = checkForUpdates;
            CommonSettingsInitialized = true;
        }
    }
}
