using System.Drawing;
using DalneNex.Connect.Common;

namespace RenriRix.Data
{
    /// <summary>
    /// A ribbon button of a Connect feature: its texts, images, help, the command class it runs,
    /// the feature's state and its connection info. Its name follows from the feature key.
    /// It stands in the controller's data namespace, where the modules' buttons (RevitButton) find
    /// it; in DalneNex.Connect.Common it would hide WPF's Button from the Connect views.
    /// </summary>
    public class Button
    {
        public string ButtonName => ButtonUtils.FeatureKeyToButtonName(FeatureKey);

        public string ButtonText { get; set; }

        public string ToolTip { get; set; }

        public string LongDescription { get; set; }

        public string AssemblyName { get; set; }

        public string ClassName { get; set; }

        public Image Image { get; set; }

        public Image LargeImage { get; set; }

        public Image ToolTipImage { get; set; }

        public ButtonHelp Help { get; set; }

        public string FeatureKey { get; set; }

        public string FeatureGroupKey { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsVisible { get; set; }

        public bool UseBelviLixDialogs { get; set; }

        public bool HasPlainEndpoint { get; set; }

        public string FeatureStackKey { get; set; }

        public virtual DalneNexConnectionInfo ConnInfo { get; set; }
    }
}
