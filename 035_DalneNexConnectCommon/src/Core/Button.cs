using RenriRix.Data;

namespace DalneNex.Connect.Common
{
    /// <summary>
    /// A ribbon button of a Connect feature, with the feature's state and connection info.
    /// </summary>
    public class Button
    {
        public string Name { get; set; }

        public string ButtonName { get; set; }

        public string ItemText { get; set; }

        public string ToolTip { get; set; }

        public string LongDescription { get; set; }

        public string AssemblyName { get; set; }

        public string ClassName { get; set; }

        public string FeatureKey { get; set; }

        public string FeatureGroupKey { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsVisible { get; set; }

        public bool UseBelviLixDialogs { get; set; }

        public virtual DalneNexConnectionInfo ConnInfo { get; set; }
    }
}
