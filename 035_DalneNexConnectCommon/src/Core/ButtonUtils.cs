using System.Collections.Generic;
using System.Linq;
using DalneNex.Connect.Common.Data;
using RenriRix.Data;

namespace DalneNex.Connect.Common
{
    /// <summary>
    /// Keeps the ribbon buttons in step with the features the configuration lists.
    /// </summary>
    public static class ButtonUtils
    {
        public static int RibbonTooltipWidthPx { get; private set; } = 300;

        /// <summary>
        /// Revit 2022 and later show wider tooltip images.
        /// </summary>
        public static void Use2022TooltipSize() => RibbonTooltipWidthPx = 450;

        public static string FeatureKeyToButtonName(string featureKey) => featureKey + "Button";

        /// <summary>
        /// Copies each feature's state and name onto its button; the tooltip returned is the last
        /// button's that has one.
        /// </summary>
        public static void ApplyChanges(IEnumerable<Button> buttons, List<ConnectFeatureInfo> infos, out string tooltip)
        {
            tooltip = null;
            foreach (var button in buttons)
            {
                var info = infos.FirstOrDefault(i => i.Key == button.FeatureKey);
                if (info == null) continue;
                ApplyOnlyDataChanges(button, info);
                if (!string.IsNullOrEmpty(info.FeatureName)) button.ButtonText = info.FeatureName;
                tooltip = button.ToolTip ?? tooltip;
            }
        }

        public static void ApplyOnlyDataChanges(IEnumerable<Button> buttons, List<ConnectFeatureInfo> infos)
        {
            foreach (var button in buttons)
            {
                var info = infos.FirstOrDefault(i => i.Key == button.FeatureKey);
                if (info != null) ApplyOnlyDataChanges(button, info);
            }
        }

        /// <summary>
        /// Copies the feature's enabled and visible state and its group onto the button.
        /// </summary>
        public static void ApplyOnlyDataChanges(Button button, ConnectFeatureInfo info)
        {
            if (button == null || info == null) return;
            button.IsEnabled = info.IsEnabled;
            button.IsVisible = info.IsVisible;
            button.FeatureGroupKey = info.FeatureGroupKey ?? button.FeatureGroupKey;
            button.UseBelviLixDialogs = info.UseBelviLixDialogs;
            button.HasPlainEndpoint = info.HasPlainEndpoint;
            button.FeatureStackKey = info.FeatureStackKey ?? button.FeatureStackKey;
        }
    }
}
