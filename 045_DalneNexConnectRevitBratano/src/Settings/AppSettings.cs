/*
 * Builds the Bratano module settings. It first runs the base application settings setup, then sets
 * platform, manufacturer and a versioned application name. Next it creates one feature info per
 * command and stores each in that command's static FeatureInfo. It then defines a ribbon tab and
 * panel with two buttons keyed to those features, copies feature state onto the buttons and marks
 * itself initialized. It must run before either command is constructed, because their constructors
 * read FeatureInfo and MCCApp.AllSettings.
 */
using DalneNex.Connect.Common.Product;
using DalneNex.Connect.Revit.Bratano.Commands;
using System.Collections.Generic;
using System.Reflection;

using Autodesk.Revit.UI;

namespace DalneNex.Connect.Revit.Bratano.Settings
{
    using System.Collections.Generic;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;
    using DalneNex.Connect.Common;
    using DalneNex.Connect.Common.Data;
    using DalneNex.Connect.Common.Product;

    public class AppSettings : ApplicationSettings
    {
        /// <summary>
        /// Set only on the last line of InitializeAppSettings, so if any earlier step throws,
        /// IsInitialized stays false.
        /// </summary>
        protected bool appSettingsInitialized = false;

        /// <summary>
        /// Returns true if settings is initialized valid 
        /// </summary>
        public override bool IsInitialized => CommonSettingsInitialized && ApplicationSettingsInitialized && appSettingsInitialized;

        /// <summary>
        /// Initialize settings => required always on startup
        /// </summary>
        public override void Initialize(bool checkForUpdates, params object[] parameters)
        {
            // parameters[0] is expected to be the UIControlledApplication; any other type becomes
            // null through the as cast.
            InitializeAppSettings(parameters[0] as Autodesk.Revit.UI.UIControlledApplication, checkForUpdates);
        }

        public void InitializeAppSettings(Autodesk.Revit.UI.UIControlledApplication application, bool checkForUpdates)
        {
            InitializeApplicationSettings(application, checkForUpdates);

            Platform = CADPlatForm.Revit;
            ManufacturerName = "Bratano";
            // The assembly version is built into the name used for dialog titles and command
            // AppName.
            AppName = $"Bratano BelviLix Connect {GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly())}";
            AppType = ApplicationType.CAD;
            PlainUseSupported = true;

            // Both features start disabled and hidden until feature infos are applied to them
            // later.
            ConnectFeatureInfo selecHood = new ConnectFeatureInfo
            {
                IsEnabled = false,
                IsVisible= false,
                IsEnabledByDefault = false,
                Key = "BratanoMCSTInsertKitchenHood",
                HelpKey = "BratanoMCSTInsertKitchenHoodHelp",
                UseBelviLixDialogs = false,
                UseToken = true,
                CommandType = typeof(SelectHood)
            };

            // Must be assigned before the button list below reads SelectHood.FeatureInfo.Key, or
            // that read throws on null.
            SelectHood.FeatureInfo = selecHood;


            ConnectFeatureInfo importHood = new ConnectFeatureInfo
            {
                IsEnabled = false,
                IsVisible = false,
                IsEnabledByDefault = false,
                Key = "BratanoMCSTImportKitchenHood",
                HelpKey = "BratanoMCSTImportKitchenHoodHelp",
                UseBelviLixDialogs = false,
                UseToken = true,
                CommandType = typeof(Import)
            };

            // Same ordering need as above for the Import button's FeatureKey.
            Import.FeatureInfo = importHood;

            // One banner bitmap serves as the tooltip image for both buttons.
            System.Drawing.Bitmap bratanoImage = Properties.Resources.Bratano_banner;


            RevitSettings = new RevitUISettings
            {
                TabName = "BelviLix Connect",
                PanelName = "Bratano",
                AssemblyName = System.Reflection.Assembly.GetExecutingAssembly().Location,
                Buttons = new List<RevitButton>
                {
                //Revit buttons
              
                new RevitButton
                {
                    // FeatureKey ties the button to its feature info, and ClassName names the
                    // command type Revit runs on click.
                    FeatureKey = SelectHood.FeatureInfo.Key,
                    ButtonText = "Select Product",
                    ToolTip = "Configure products with Bratano BelviLix Selection Tool and insert selected product to project.",
                    LongDescription = string.Empty,
                    ClassName = typeof(SelectHood).FullName,
                    ToolTipImage = bratanoImage,
                    Image = Properties.Resources.TH_insert16x16,
                    LargeImage = Properties.Resources.TH_insert32x32,
                    ConnSettings = new ConnectionSettings() { PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()) }
                },
                new RevitButton
                {
                    FeatureKey = Import.FeatureInfo.Key,
                    ButtonText = "Import Hood",
                    ToolTip = "Import Bratano hood from file.",
                    LongDescription = string.Empty,
                    ClassName = typeof(Import).FullName,
                    ToolTipImage = bratanoImage,
                    Image = Properties.Resources.TH_insert16x16,
                    LargeImage = Properties.Resources.TH_insert32x32,
                    ConnSettings = new ConnectionSettings() { PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()) }
                }
                }
            };

            // Copies the feature infos just assigned onto the buttons so their initial state
            // matches.
            ApplyFeatureInfosToButtons();

            appSettingsInitialized = true;
        }

        /// <summary>
        /// Apply feature info to module buttons
        /// </summary>
        public void ApplyFeatureInfosToButtons()
        {
            // Built from the static properties at call time, so it reflects any FeatureInfo
            // replaced since initialization.
            var featureInfos = new List<ConnectFeatureInfo>()
            {
                SelectHood.FeatureInfo,
                Import.FeatureInfo
            };

            ButtonUtils.ApplyOnlyDataChanges(RevitSettings.Buttons, featureInfos);
        }
    }
}
