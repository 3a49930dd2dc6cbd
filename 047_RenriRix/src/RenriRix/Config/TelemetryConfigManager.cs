/*
 * Exposes metrics settings taken from the loaded online configuration, with defaults for missing
 * parts. When the loader says to use fallback values, the error and feature metric switches ignore
 * the online config and follow IsReleaseBuild. The registry-based telemetry flags are passed
 * through from the registry manager, so the caller can combine the two sources. Every value is
 * read on each access, so it tracks whatever config is currently loaded.
 */
using RenriRix.Enums;
using System;
using RenriRix.Handlers;

namespace RenriRix.Config
{
    public class TelemetryConfigManager
    {
        internal TelemetryConfigManager() { }

        [Obsolete]
        public int MetricsBatchSize => ConfigManager.Config?.Settings?.MetricsInfo?.MetricBatchSize ?? 100;
        public string MetricsServerName => ConfigManager.Config?.Settings?.MetricsInfo?.MetricsServerName;
        public ErrorLevel SendErrorMetricLevel { get; } = ErrorLevel.ERROR;

        public string MetricListValueSeparator => ",";

        private bool UseConfigFallbackValues => ConfigManager.Loader.UseConfigFallbackValues;
        public bool EnableErrorMetrics
        {
            get
            {
                // Fallback mode skips the online value entirely, even when one is loaded.
                if (UseConfigFallbackValues) return ConfigManager.Runtime.IsReleaseBuild;
                return EnableErrorMetricsOnlineConfig;
            }
        } 
        /// <summary>
        /// A missing online setting defaults to IsReleaseBuild, which is true.
        /// </summary>
        public bool EnableErrorMetricsOnlineConfig => ConfigManager.Config?.Settings?.MetricsInfo?.EnableErrorMetrics ?? ConfigManager.Runtime.IsReleaseBuild;

        /// <summary>
        /// Reads the registry on every access; a missing value gives false, and an access error
        /// surfaces as an MCCException.
        /// </summary>
        public bool EnableErrorMetricsRegistryValue => ConfigManager.Registry.EnableErrorMetricsRegistryValue;
        public bool EnableFeatureMetrics
        {
            get
            {
                if (UseConfigFallbackValues) return ConfigManager.Runtime.IsReleaseBuild;
                return EnableFeatureMetricsOnlineConfig;
            }
        }
        public bool EnableFeatureMetricsOnlineConfig => ConfigManager.Config?.Settings?.MetricsInfo?.EnableFeatureMetrics ?? ConfigManager.Runtime.IsReleaseBuild;
        public bool EnableFeatureMetricsRegistryValue => ConfigManager.Registry.EnableFeatureMetricsRegistryValue;
    }
}
