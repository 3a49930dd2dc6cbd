/*
 * Tracks one feature run: the feature, its start time, an optional end time, the browse result and
 * the switches to and from other operations.
 */
using RenriRix.Data.Cloud;
using System;

namespace RenriRix.Data
{
    public class FeatureMetaData
    {
        public DateTime CreatedTimeUtc { get; private set; }
        public DateTime? EndTimeUtc { get; set; }
        /// <summary>
        /// Keeps growing while EndTimeUtc is null. For example, a run created at 10:00 reports 5
        /// minutes at 10:05.
        /// </summary>
        public TimeSpan Duration { get { return (EndTimeUtc ?? DateTime.UtcNow) - CreatedTimeUtc; } }
        public FeatureMetaData(FeatureData feature)
        {
            // The start time is taken at construction and cannot be changed later, so create the
            // object when the feature starts.
            CreatedTimeUtc = DateTime.UtcNow;
            Feature = feature;
        }
        public FeatureData Feature { get; private set; }
        public BrowseResult BrowseResult { get; set; }
        public OperationSwitchInfo SwitchedFrom { get; set; }
        public OperationSwitchInfo SwitchedTo { get; set; }
    }
}
