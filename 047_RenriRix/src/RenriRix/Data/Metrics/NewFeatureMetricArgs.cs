/*
 * Input for creating a feature metric: TimeSpan timings, the end status, lists of product
 * references, codes and IDs, and the content formats used. FeatureMetric has string fields for the
 * same data.
 */
using System;
using System.Collections.Generic;
using RenriRix.Enums;

namespace RenriRix.Data.Metrics
{
    public class NewFeatureMetricArgs
    {
        internal bool IsInsertWithoutClosing { get; set; }

        /// <summary>
        /// Nullable, so an unset start time can be told apart from a real one.
        /// </summary>
        public DateTime? StartTimestamp { get; set; }

        public TimeSpan Duration { get; set; }
        public TimeSpan PreStepDuration { get; set; }
        public TimeSpan MainStepDuration { get; set; }
        public TimeSpan PostStepDuration { get; set; }
        public TimeSpan ConversionDuration { get; set; }


        public FunctionEndStatus Result { get; set; }


        public List<string> ProductRefs { get; set; }
        public List<string> ProductCodes { get; set; }
        public List<string> ProductIds { get; set; }
        public List<string> VariantIds { get; set; }

        public List<ContentType> FormatsUsed { get; set; }

    }
}
