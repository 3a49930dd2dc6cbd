/*
 * Decides whether telemetry is enabled, from the configured error-metrics flag and, outside
 * Connect, a per-user registry value.
 */
using RenriRix.Config;
using ZalroRex.Lib;
using ZalroRex.Lib.Classes;

namespace RenriRix.Data.Metrics
{
    public class MCCTelemetryEnabler : ZalroRexEnabler
    {
        #region registry

        private static string RegistryKey => @"HKEY_CURRENT_USER\Software\Welvidor Oy";
        private static string RegistryValueName => "TelemetryEnabled";

        private static bool EnableMeticsByUser => true;

        #endregion registry

        /// <summary>
        /// The user switch is the constant true. In Connect only EnableErrorMetrics counts;
        /// otherwise the registry value must also be enabled.
        /// </summary>
        public override bool IsEnabled()
        {
            if (!EnableMeticsByUser)
                return false;
            if (ConfigManager.Runtime.IsConnect)
                return ConfigManager.Telemetry.EnableErrorMetrics;
            return ConfigManager.Telemetry.EnableErrorMetrics && EnablerRegistry.IsEnabled();
        }

        private ZalroRexEnabler EnablerRegistry { get; } = FromRegistry(RegistryKey, RegistryValueName, true);
    }
}
