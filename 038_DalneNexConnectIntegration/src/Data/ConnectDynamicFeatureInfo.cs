/*
 * Describes an extension feature for the host by extending ConnectFeatureInfo with localized
 * texts, images, a command class name, an assembly version and the IExtensionFeature it came from.
 * The texts are delegates, so each call re-reads the current localized value. Until they are
 * replaced, the defaults return placeholder text. The constructor starts every instance disabled,
 * hidden and without dialogs or token.
 */
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Extension.Interfaces;
using System;
using System.Drawing;

namespace DalneNex.Connect.Integration.Data
{
    public class ConnectDynamicFeatureInfo : ConnectFeatureInfo
    {
        public Func<string> GetLocalizedButtonText { get; set; } = () => "MISSING";
        public Func<string> GetLocalizedTooltip { get; set; } = () => $"An integrated custom feature.";
        public Func<string> GetLocalizedLongDescription { get; set; } = () => string.Empty;
        public string CommandClassName { get; set; } = "CustomCommand";

        /// <summary>
        /// The default constructor which sets command type explicit to 'ConnectFeatureBase'
        /// </summary>
        public ConnectDynamicFeatureInfo() : base()
        {
            IsEnabled = false;
            IsVisible = false;
            IsEnabledByDefault = false;
            UseBelviLixDialogs = false;
            UseToken = false;
            CommandType = typeof(ConnectFeatureBase);
        }

        public Bitmap ToolTipImage { get; set; }

        public Bitmap Image16x16 { get; set; }
        public Bitmap Image32x32 { get; set; }

        public Version IntegratedAsseblyVersion { get; set; }
        public IExtensionFeature ExtensionFeature { get; set; }
    }
}
