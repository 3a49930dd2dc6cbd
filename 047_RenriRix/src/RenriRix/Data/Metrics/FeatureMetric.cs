/*
 * Feature usage record on top of the common metric fields, with durations, product lists, formats
 * and result all held as strings.
 */
using System;
using System.Diagnostics;
using RenriRix.Enums;

namespace RenriRix.Data.Metrics
{
    /// <summary>
    /// Shows the key, result and duration on one line in the debugger.
    /// </summary>
    [DebuggerDisplay("{" + nameof(FeatureKey) + "} {" + nameof(Result) + "} {" + nameof(Duration) + "}")]
    public class FeatureMetric : MetricBase
    {
        public string FeatureMode { get; set; }

        public DateTime StartTime { get; set; }
        public string Duration { get; set; }

        public string PreStepDuration { get; set; }
        public string MainStepDuration { get; set; }
        public string PostStepDuration { get; set; }
        public string ConversionDuration { get; set; }

        public string ProductRefs { get; set; }
        public string ProductCodes { get; set; }
        public string ProductIds { get; set; }
        public string VariantIds { get; set; }

        public string FormatsUsed { get; set; }

        public string SwitchedFrom { get; set; }
        public string SwitchedTo { get; set; }
        /// <summary>
        /// Holds the name of FunctionEndStatus.Unknown until a result is set.
        /// </summary>
        public string Result { get; set; } = FunctionEndStatus.Unknown.ToString();
    }
}
