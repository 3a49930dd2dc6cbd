using System;
using RenriRix.Data;

namespace DalneNex.Connect.Common.Data
{
    /// <summary>
    /// A feature of a Connect module as the configuration lists it, with what the module needs to
    /// run it: its group, icon, name and the command class that starts it.
    /// </summary>
    public class ConnectFeatureInfo : FeatureData
    {
        public string FeatureGroupKey { get; set; }

        public string FeatureName { get; set; }

        public string IconUrl { get; set; }

        public Type CommandType { get; set; }

        public bool UseBelviLixDialogs { get; set; }

        /// <summary>Class name of the command that runs the feature.</summary>
        public string ClassName => CommandType?.FullName;

        /// <summary>Features with the same key stand in one stack on the ribbon.</summary>
        public string FeatureStackKey { get; set; }

        /// <summary>The command reads the handles of the objects it inserts.</summary>
        public bool CollectObjectHandles { get; set; }

        public bool IsEnabledByUser { get; set; }

        /// <summary>The feature reads the BelviLix dataset stream from the document before browsing.</summary>
        public bool ShouldGetDatasetStream { get; set; }

        /// <summary>The dataset's entries are read as soon as its stream arrives.</summary>
        public bool ShouldInitDatasetMetaImmediatelyAfterReceivingStream { get; set; }
    }
}
