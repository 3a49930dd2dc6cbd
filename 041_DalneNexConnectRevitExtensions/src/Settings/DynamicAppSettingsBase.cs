using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Product;
using DalneNex.Connect.Integration.Data;
using RenriRix.Data;
using RenriRix.Utils;

namespace DalneNex.Connect.Revit.Extensions.Settings
{
    /// <summary>
    /// This class provides common settings for an add-in dll and its transactions
    /// </summary>
    public abstract class DynamicAppSettingsBase : ApplicationSettings
    {
        #region Static Reflection

        /// <summary>
        /// Value is "PanelName"
        /// Well-Known members of static type of <see cref="MCCAppType"/>
        /// </summary>
        public const string StaticPanelNameOfDerivedTypePropertyName = "PanelName";

        /// <summary>
        /// Value is "FeatureInfos"
        /// Well-Known members of static type of <see cref="MCCAppType"/>
        /// </summary>
        public const string StaticFeatureInfosOfDerivedTypePropertyName = "FeatureInfos";

        #region StaticPanelNameOfDerivedType

        /// <summary>
        /// <see cref="PropertyInfo"/> for <see cref="StaticPanelNameOfDerivedTypePropertyName"/>
        /// This is Static PropertyInfo for Static Property "PanelName" of Derived Type
        /// </summary>
        private PropertyInfo StaticPanelNameOfDerivedTypeProperty_m;

        /// <summary>
        /// Get <see cref="PropertyInfo"/> for <see cref="StaticPanelNameOfDerivedTypePropertyName"/>
        /// This is Static PropertyInfo for Static Property "PanelName" of Derived Type
        /// </summary>
        private PropertyInfo StaticPanelNameOfDerivedTypeProperty =>
        StaticPanelNameOfDerivedTypeProperty_m ?? (StaticPanelNameOfDerivedTypeProperty_m = GetType().GetProperty(StaticPanelNameOfDerivedTypePropertyName, BindingFlags.Public | BindingFlags.Static));

        /// <summary>
        /// Static Property Proxy for Static Property "PanelName" of the StaticType defined in Static Property "MCCAppType" referenced from this object
        /// </summary>
        public string ProxyToStaticPanelNameOfDerivedType
        {
            // A public static property is read here, so the instance argument is ignored and the
            // value is shared by every instance of the derived type. The lookup has no
            // FlattenHierarchy flag, so "PanelName" must be declared on the concrete type itself.
            // If it is missing, the PropertyInfo is null and this throws.
            get => StaticPanelNameOfDerivedTypeProperty.GetValue(this) as string;
            private set => StaticPanelNameOfDerivedTypeProperty.SetValue(this, value);
        }
        #endregion StaticPanelNameOfDerivedType

        #region StaticFeatureInfosOfDerivedType

        /// <summary>
        /// <see cref="PropertyInfo"/> for <see cref="StaticFeatureInfosOfDerivedTypePropertyName"/>
        /// This is Static PropertyInfo for Static Property "FeatureInfos" of Derived Type
        /// </summary>
        private PropertyInfo StaticFeatureInfosOfDerivedTypeProperty_m;

        /// <summary>
        /// Get <see cref="PropertyInfo"/> for <see cref="StaticFeatureInfosOfDerivedTypePropertyName"/>
        /// This is Static PropertyInfo for Static Property "FeatureInfos" of Derived Type
        /// </summary>
        private PropertyInfo StaticFeatureInfosOfDerivedTypeProperty =>
            StaticFeatureInfosOfDerivedTypeProperty_m ?? (StaticFeatureInfosOfDerivedTypeProperty_m = GetType().GetProperty(StaticFeatureInfosOfDerivedTypePropertyName, BindingFlags.Public | BindingFlags.Static));

        /// <summary>
        /// Static Property Proxy for Static Property "FeatureInfos" of the StaticType defined in Static Property "MCCAppType" referenced from this object
        /// </summary>
        public List<ConnectDynamicFeatureInfo> ProxyToStaticFeatureInfosOfDerivedType
        {
            // "as" gives null unless the static "FeatureInfos" is a List of
            // ConnectDynamicFeatureInfo. A null list makes the loop in InitializeAppSettings
            // throw.
            get => StaticFeatureInfosOfDerivedTypeProperty.GetValue(this) as List<ConnectDynamicFeatureInfo>;
            private set => StaticFeatureInfosOfDerivedTypeProperty.SetValue(this, value);
        }
        #endregion StaticFeatureInfosOfDerivedType

        #endregion Static Reflection

        #region UI Settings

        /// <summary>Check if this class is created</summary>
        public override bool IsInitialized => CommonSettingsInitialized && ApplicationSettingsInitialized && AppSettingsInitialized;
        /// <summary>
        /// Set only as the last step of InitializeAppSettings, so IsInitialized stays false if any
        /// earlier step throws.
        /// </summary>
        protected bool AppSettingsInitialized;
        
        #endregion UI Settings

        #region Initialization

        /// <summary>Call this method to initialize new instance.</summary>
        public override void Initialize(bool checkForUpdates, params object[] parameters)
        {
            // parameters[0] must be the UIControlledApplication. Any other type arrives as null,
            // and an empty array throws IndexOutOfRangeException.
            InitializeAppSettings(parameters[0] as UIControlledApplication, checkForUpdates);
        }

        /// <summary>Call this method to initialize new instance.</summary>
        public void InitializeAppSettings(UIControlledApplication application, bool checkForUpdates)
        {
            // The base settings are initialized first. AppName is replaced below only when it is
            // still null or empty after that.
            InitializeApplicationSettings(application, checkForUpdates);

            if (string.IsNullOrEmpty(AppName))
            {
                // The version comes from the executing assembly, which is this dll, not the
                // derived type's assembly.
                AppName = string.Format(
                   "{0} {1}",
                   "Extensions DalneNex Connect",
                   GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()));
            }

            AppType = ApplicationType.Extension;

            PlainUseSupported = true;

            // A fresh RevitUISettings and an empty button list are created on every call, so a
            // repeated call does not duplicate buttons. AssemblyName is also this dll's location.
            RevitSettings = new RevitUISettings
            {
                TabName = "BelviLix Connect",
                PanelName = ProxyToStaticPanelNameOfDerivedType,
                AssemblyName = Assembly.GetExecutingAssembly().Location,
                Buttons = new List<RevitButton>(),
            };
            // One button per feature info, in list order. ToString(3) gives major.minor.build, for
            // example 2.4.1 for 2.4.1.0. It throws if the version has fewer than three components.
            // The feature key is reused as both LandingPageKey and FeatureKey.
            foreach (var featureInfo in ProxyToStaticFeatureInfosOfDerivedType)
            {
                RevitSettings.Buttons.Add(
                    new RevitButton
                    {
                        FeatureKey = featureInfo.Key,
                        ButtonText = featureInfo.GetLocalizedButtonText(),
                        ToolTip = featureInfo.GetLocalizedTooltip(),
                        LongDescription = featureInfo.GetLocalizedLongDescription(),
                        ClassName = featureInfo.CommandType.FullName,
                        ToolTipImage = featureInfo.ToolTipImage,
                        Image = featureInfo.Image16x16,
                        LargeImage = featureInfo.Image32x32,
                        ConnSettings = new ConnectionSettings()
                        {
                            PluginVersion = featureInfo.IntegratedAsseblyVersion.ToString(3),
                            LandingPageKey = featureInfo.Key,
                            FeatureKey = featureInfo.Key,
                        },
                    });
            }

            // Runs once the button list is filled. The flag below comes after it, so a throw here
            // leaves the settings uninitialized.
            ApplyFeatureInfosToButtons();
            AppSettingsInitialized = true;
        }

        public void ApplyFeatureInfosToButtons()
        {
            // ConvertAll builds a new list holding the same objects upcast to the base type. The
            // upcast cannot fail, but a null list throws.
            base.ApplyFeatureInfosToButtons(ProxyToStaticFeatureInfosOfDerivedType.ConvertAll(dfi => (ConnectFeatureInfo)dfi));
        }
        #endregion Initialization
    }
}
