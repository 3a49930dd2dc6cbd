using System;
using RenriRix.Config;

namespace RenriRix.Data.Metrics
{
    /// <summary>
    /// Fields shared by every telemetry metric, covering session, language, region and version
    /// context.
    /// </summary>
    public abstract class MetricBase
    {
        #region special stuff

        /// <summary>
        /// The separator comes from live telemetry config, so a config change alters how list
        /// values are joined.
        /// </summary>
        internal static string ListSeparator => ConfigManager.Telemetry.MetricListValueSeparator;

        #endregion special stuff

        /// <summary>
        /// Environment name reported with each metric.
        /// </summary>
        public string Environment { get; set; }

        /// <summary>
        /// key of the current working mode (e.g. magiadd or MCST)
        /// </summary>
        public string FeatureKey { get; set; }

        /// <summary>
        /// key of the parent module
        /// e.g.
        ///     - in case FeatureKey = magiadd module = "DalneNex"
        ///     - in case FeatureKey = MCST module = "DalneNex_MCST"
        /// </summary>
        public string ModuleKey { get; set; }

        public bool IsBelviLixUser { get; set; }
        /// <summary>
        /// Time at which the metric was recorded.
        /// </summary>
        public DateTime Timestamp { get; set; }
        public string Language { get; set; }
        public string Region { get; set; }
        /// <summary>
        /// Groups metrics coming from the same session.
        /// </summary>
        public string SessionGuid { get; set; }

        public string AppType { get; set; }

        /// <summary>
        /// Controller, Connect, BelviLix and platform versions are sent as free text, so their
        /// format is up to the caller.
        /// </summary>
        public string ControllerVersion { get; set; }
        public string ConnectVersion { get; set; }
        public string BelviLixVersion { get; set; }

        public string PlatformVersion { get; set; }

        public string OsVersion { get; set; }
    }
}
