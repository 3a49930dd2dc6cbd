using System;
using System.Collections.Generic;

namespace DalneNex.Connect.Extension.Data
{
    /// <summary>
    /// What an extension module tells Connect about itself: key, name, version, its panel and features.
    /// </summary>
    public class ModuleInfo
    {
        public string ModuleKey { get; set; }
        public string ModuleName { get; set; }
        public Version ModuleVersion { get; set; }
        public Func<string> PanelName { get; set; }
        /// <summary>Panels with an order key come first, sorted by it; the rest by panel name.</summary>
        public string PanelOrderKey { get; set; }
        public List<FeatureInfo> Features { get; set; } = new List<FeatureInfo>();
    }
}
