/*
 * Online settings block holding support info, metrics info, and the error level from which web
 * errors and warnings are shown.
 */
using RenriRix.Enums;
using Newtonsoft.Json;
using System;

namespace RenriRix.Data.Config
{
    public class ConfigOnlineSettings
    {
        public const ErrorLevel DefaultShowWebErrorLevel = ErrorLevel.FATAL;

        [JsonProperty("SupportInfo")]
        public ConfigSupportInfo SupportInfo { get; set; }

        [JsonIgnore]
        public ErrorLevel ShowWebErrorLevel { get; set; } = DefaultShowWebErrorLevel;
        [JsonProperty("ShowWebErrorLevel", NullValueHandling = NullValueHandling.Ignore)]
        public string ShowWebErrorLevelName
        {
            get => ShowWebErrorLevel.ToString();
            // Parses case-insensitively, so "error" matches ErrorLevel.ERROR; null or unknown
            // names fall back to FATAL.
            set => ShowWebErrorLevel = value != null && Enum.TryParse(value, true, out ErrorLevel newErrorLevel) ? newErrorLevel : DefaultShowWebErrorLevel;
        }

        /// <summary>
        /// Compares numeric enum values, so these flags depend on where each level sits in
        /// ErrorLevel's declared order.
        /// </summary>
        [JsonIgnore]
        public bool ShowWebErrors => ShowWebErrorLevel <= ErrorLevel.ERROR;

        [JsonIgnore]
        public bool ShowWebWarnings => ShowWebErrorLevel <= ErrorLevel.WARNING;

        [JsonProperty("MetricsInfo")]
        public ConfigMetricsInfo MetricsInfo { get; set; }
    }
}
