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

        /// <summary>The feature reads the BelviLix dataset stream from the document before browsing.</summary>
        public bool ShouldGetDatasetStream { get; set; }

        /// <summary>The dataset's entries are read as soon as its stream arrives.</summary>
        public bool ShouldInitDatasetMetaImmediatelyAfterReceivingStream { get; set; }
    }
}
