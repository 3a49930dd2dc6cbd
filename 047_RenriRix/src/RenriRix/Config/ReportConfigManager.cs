/*
 * Answers report settings from the loaded configuration: whether error reporting is on and which
 * support address to show. When the loader is in fallback mode, or a value is absent, it uses
 * built-in defaults instead.
 */
using System.Drawing.Drawing2D;

namespace RenriRix.Config
{
    public class ReportConfigManager
    {
        #region default values
        
        private const string defaultSupportEmailAddress = "support@vendor.example";
        #endregion default values

        #region values

        /// <summary>
        /// In fallback mode both properties skip the online configuration entirely.
        /// </summary>
        private bool UseConfigFallbackValues => ConfigManager.Loader.UseConfigFallbackValues;
        public bool IsErrorReportingEnabled
        {
            // Turned on by default; only an explicit DalneNexContact feature flag can disable it.
            get => UseConfigFallbackValues ? IsErrorReportingEnabledByDefault :
                    ConfigManager.Feature.GetFeature("DalneNexContact")?.IsEnabled ?? IsErrorReportingEnabledByDefault;
        }
        
        private bool IsErrorReportingEnabledByDefault => true;

        public string SupportEmailAddress
        {
            // A null at any step of the Config, Settings, SupportInfo chain gives the default
            // address.
            get => UseConfigFallbackValues ? defaultSupportEmailAddress :
                    ConfigManager.Config?.Settings?.SupportInfo?.SupportEmailAddress ?? defaultSupportEmailAddress;
        }

        #endregion values
    }
}
