using System;
using System.Drawing;
using DalneNex.Connect.Extension.Interfaces;

namespace DalneNex.Connect.Extension.Data
{
    /// <summary>
    /// One feature of an extension module: its keys, button texts and images, and the feature object.
    /// </summary>
    public class FeatureInfo
    {
        public string Key { get; set; }
        public string GroupKey { get; set; }
        public string HelpKey { get; set; }
        public string CommandClassName { get; set; }
        public Func<string> GetLocalizedButtonText { get; set; }
        public Func<string> GetLocalizedTooltip { get; set; }
        public Func<string> GetLocalizedLongDescription { get; set; }
        public Bitmap Image16x16 { get; set; }
        public Bitmap Image32x32 { get; set; }
        public Bitmap ToolTipImage { get; set; }
        public IExtensionFeature Feature { get; set; }
    }
}
