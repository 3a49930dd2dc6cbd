/*
 * Builds a ConnectDynamicFeatureInfo from an extension FeatureInfo, and can also stamp it with the
 * owning module's panel name, key and version.
 */
using DalneNex.Connect.Extension.Data;
using DalneNex.Connect.Integration.Data;
using System.Linq;

namespace DalneNex.Connect.Integration.Extensions
{
    public static class ExtensionFeatureInfoExtension
    {
        /// <summary>
        /// module.PanelName is invoked with no null check, so it must be set.
        /// </summary>
        public static ConnectDynamicFeatureInfo ConvertToConnectDynamicFeatureInfo(this FeatureInfo feature, ModuleInfo module)
        {
            var connectFeature = ConvertToConnectDynamicFeatureInfo(feature);

            connectFeature.ManufacturerName = module.PanelName();
            connectFeature.ModuleKey = module.ModuleKey;
            connectFeature.IntegratedAsseblyVersion = module.ModuleVersion;

            return connectFeature;
        }

        public static ConnectDynamicFeatureInfo ConvertToConnectDynamicFeatureInfo(this FeatureInfo feature)
        {
            var commandClassName = feature.CommandClassName;

            // If the command class name is a fully qualified class name, we only want the command class name
            if (commandClassName.Contains('.'))
            {
                commandClassName = commandClassName.Substring(commandClassName.LastIndexOf('.') + 1);
            }

            // CommandType is set to null, replacing the constructor's ConnectFeatureBase.
            // IsEnabledByDefault becomes true, while UseBelviLixDialogs and UseToken keep the
            // constructor's false. Missing text delegates fall back to placeholders, and the
            // tooltip placeholder wording differs from the property default.
            return new ConnectDynamicFeatureInfo()
            {
                Key = feature.Key,
                FeatureGroupKey = feature.GroupKey,
                GetLocalizedButtonText = feature.GetLocalizedButtonText ?? (() => "MISSING"),
                GetLocalizedTooltip = feature.GetLocalizedTooltip ?? (() => $"An integrated custom extension feature."),
                GetLocalizedLongDescription = feature.GetLocalizedLongDescription ?? (() => string.Empty),
                HelpKey = feature.HelpKey,
                CommandClassName = commandClassName,
                CommandType = null,
                Image16x16 = feature.Image16x16,
                Image32x32 = feature.Image32x32,
                ToolTipImage = feature.ToolTipImage,
                IsEnabled = false,
                IsVisible = false,
                IsEnabledByDefault = true,
                ExtensionFeature = feature.Feature
            };
        }
    }
}
