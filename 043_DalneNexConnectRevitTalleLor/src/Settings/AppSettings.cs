/*
 * Builds the TalleLor module's Revit settings. After the common application settings are
 * initialized, it sets the module identity and creates the single feature info, which starts
 * disabled and hidden, storing it in Search.FeatureInfo. It then defines one ribbon button bound
 * to the Search command and applies the feature info to that button. IsInitialized turns true only
 * once this whole sequence has run and the base flags are also set.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;

using BelviLix.Plugins;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Revit.TalleLor.Commands;
using DalneNex.Connect.Revit.TalleLor.Properties;

using Autodesk.Revit.UI;

namespace DalneNex.Connect.Revit.TalleLor.Settings {
    public class AppSettings : ApplicationSettings {
        protected bool appSettingsInitialized;

        /// <summary>
        /// Combines the base class flags with this class's own flag, so base initialization alone
        /// does not make the settings count as ready.
        /// </summary>
        public override bool IsInitialized {
            get => CommonSettingsInitialized && ApplicationSettingsInitialized && appSettingsInitialized;
        }

        public override void Initialize( bool checkForUpdates, params object[] parameters ) {
            // Expects the Revit application as the first parameter; an empty array throws, and a
            // value of any other type arrives as null through the as cast.
            InitializeAppSettings( parameters[0] as UIControlledApplication, checkForUpdates );
        }

        public void InitializeAppSettings( UIControlledApplication application, bool checkForUpdates ) {
            // Runs first, so the base settings exist before this method overwrites the values
            // below.
            InitializeApplicationSettings( application, checkForUpdates );

            Platform = CommonSettings.CADPlatForm.Revit;
            ManufacturerName = "TalleLor";
            AppName = "TalleLor BelviLix Connect " + GenericUtils.GetVersionNumber( Assembly.GetExecutingAssembly() );
            AppType = CommonSettings.ApplicationType.Unknown;
            ElementKey = "TalleLor";
            ElementKeyManufacturerName = ManufacturerName;
            PlainUseSupported = true;

            Bitmap productPlaceholderImage = Properties.Resources.BelviLix_Cloud;

            ConnectFeatureInfo featureInfo = new ConnectFeatureInfo() {
                IsEnabled = false,
                IsVisible = false,
                IsEnabledByDefault = false,
                ModuleKey = ManufacturerName,
                Key = ManufacturerName,
                HelpKey = ManufacturerName + "Help",
                UseBelviLixDialogs = true,
                UseToken = false,
                CommandType = typeof( Search ),
                ShouldGetDatasetStream = true,
                ShouldInitDatasetMetaImmediatelyAfterReceivingStream = true,
            };
            // Must come before the button below and before ApplyFeatureInfosToButtons, because
            // both read Search.FeatureInfo; the Search constructor reads it too.
            Search.FeatureInfo = featureInfo;

            RevitUISettings revitSettings = new RevitUISettings() {
                TabName = "BelviLix Connect",
                PanelName = Common.Resources.BrandedPagePanelName,
                AssemblyName = Assembly.GetExecutingAssembly().Location
            };

            //PRODUCTS UI BUTTONS
            List<RevitButton> buttons = new List<RevitButton>();

            // The feature key, the landing page key and the command class name all come from the
            // Search feature, which ties this button to that command in the assembly located
            // above.
            RevitButton productsButton = new RevitButton() {
                FeatureKey = Search.FeatureInfo.Key,
                ButtonText = Common.Resources.BrandedSearch,
                ToolTip = Common.Resources.BrandedSearchTooltip,
                LongDescription = string.Empty,
                ClassName = typeof( Search ).FullName,
                ToolTipImage = productPlaceholderImage,
                Image = Properties.Resources.BrandedSearch_16x16,
                LargeImage = Properties.Resources.BrandedSearch_32x32,
                ConnSettings = new ConnectionSettings() {
                    PluginVersion = GenericUtils.GetVersionNumber( Assembly.GetExecutingAssembly() ),
                    LandingPageKey = Search.FeatureInfo.Key,
                    FeatureKey = Search.FeatureInfo.Key,
                }
            };
            buttons.Add( productsButton );

            revitSettings.Buttons = buttons;
            RevitSettings = revitSettings;

            // Called only after RevitSettings is assigned, because it reads RevitSettings.Buttons.
            ApplyFeatureInfosToButtons();

            // Set last, so any exception thrown by an earlier step leaves IsInitialized false.
            appSettingsInitialized = true;
        }

        public void ApplyFeatureInfosToButtons() {
            // Wraps the single Search feature info in a list and passes it to
            // ButtonUtils.ApplyOnlyDataChanges together with the current buttons.
            List<ConnectFeatureInfo> infos = new List<ConnectFeatureInfo>() { Search.FeatureInfo };

            // we only apply the hardcoded changes. If mcc will be used, some values overwritten with data from mcc
            ButtonUtils.ApplyOnlyDataChanges( RevitSettings.Buttons, infos );
        }
    }
}
