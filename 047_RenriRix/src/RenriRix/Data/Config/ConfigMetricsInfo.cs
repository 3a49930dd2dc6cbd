/*
 * Metrics options from the online configuration: switches for error and feature metrics, a metrics
 * server name, and a batch size kept within a fixed range.
 */
using RenriRix.Config;
using Newtonsoft.Json;
using System;

namespace RenriRix.Data.Config
{
    public class ConfigMetricsInfo
    {
        private const int MetricBatchMinSize = 1;
        internal const int MetricBatchDefaultSize = 100;
        private const int MetricBatchMaxSize = 100_000;

        [JsonProperty("EnableErrorMetrics")]
        public bool EnableErrorMetrics { get; set; }
        [JsonProperty("EnableFeatureMetrics")]
        public bool EnableFeatureMetrics { get; set; }

        private int _MetricBatchSize = MetricBatchDefaultSize;
        [JsonProperty("MetricBatchSize"), Obsolete]
        public int MetricBatchSize
        {
            get => _MetricBatchSize;
            // Clamps the value into 1..100000. For example, 0 or -5 become 1, 250000 becomes
            // 100000, and 500 is kept. Until it is set, the size is 100.
            set
            {
                if (value < MetricBatchMinSize)
                    _MetricBatchSize = MetricBatchMinSize;
                else if (value > MetricBatchMaxSize)
                    _MetricBatchSize = MetricBatchMaxSize;
                else
                    _MetricBatchSize = value;
            }
        }

        [JsonProperty("MetricsServer")]
        public string MetricsServerName { get; set; }
    }
}
