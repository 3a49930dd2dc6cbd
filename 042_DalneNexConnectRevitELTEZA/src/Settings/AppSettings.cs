/*
 * Configures the ELTEZA module's settings for Revit: platform, names, element key, the three
 * command feature definitions and the ribbon buttons that launch them. Initialization first runs
 * the base ApplicationSettings setup, then fills these values and builds the button list, whose
 * keys come from the command FeatureInfo objects. It then synchronizes button data with those
 * feature infos and finally marks the settings initialized. MCCApp holds the resulting instance in
 * its static AllSettings, and other classes read values such as ManufacturerName and ElementKey
 * from it.
 */
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

namespace DalneNex.Connect.Revit.ELTEZA.Settings
{
  public class AppSettings : ApplicationSettings
  {
        /// <summary>
        /// Set only at the very end of InitializeAppSettings, so an exception midway leaves the
        /// settings reported as not initialized.
        /// </summary>
        protected bool appSettingsInitialized;

        /// <summary>
        /// True only when the common, base application and ELTEZA-specific stages have all
        /// completed.
        /// </summary>
        public override bool IsInitialized => CommonSettingsInitialized && ApplicationSettingsInitialized && appSettingsInitialized;

        /// <summary>
        /// Expects the Revit UIControlledApplication as the first parameter; another type arrives
        /// as null through the as cast, and an empty array throws IndexOutOfRangeException.
        /// </summary>
        public override void Initialize(bool checkForUpdates, params object[] parameters)
        {
            InitializeAppSettings(parameters[0] as UIControlledApplication, checkForUpdates);
        }

        public void InitializeAppSettings(UIControlledApplication application, bool checkForUpdates)
        {
            //Always first initialize ApplicationSettings when extending it.
            InitializeApplicationSettings(application, checkForUpdates);

            Platform = CommonSettings.CADPlatForm.Revit;

            ManufacturerName = "ELTEZA";
            // The display name combines a fixed label with the executing assembly's version
            // number.
            AppName = "ELTEZA BelviLix Connect Selection Tool " + GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly());

            AppType = CommonSettings.ApplicationType.RevitMCC;

            // ProductInstaller passes this key to the products service when inserting elements.
            ElementKey = "BelviLixConnectELTEZA";

            // The element key's manufacturer name reuses ManufacturerName, so both change
            // together.
            ElementKeyManufacturerName = ManufacturerName;

            PlainUseSupported = false;
            // Command Entry binding
            Commands.Insert.FeatureInfo = new DalneNex.Connect.Common.Data.ConnectFeatureInfo()
            {
                IsEnabled = false,
                IsVisible = false,
                IsEnabledByDefault = false,
                Key = "HILTIMCSTInsert",
                HelpKey = "HILTIMCSTInsertHelp",
                UseBelviLixDialogs = false,
                UseToken = true,
                CommandType = typeof(Commands.Insert)
            };

            // All three commands start disabled, hidden and off by default, use a token, and set
            // UseBelviLixDialogs to false.
            Commands.InsertForVoid.FeatureInfo = new DalneNex.Connect.Common.Data.ConnectFeatureInfo()
            {
                IsEnabled = false,
                IsVisible = false,
                IsEnabledByDefault = false,
                Key = "HILTIMCSTInsertForVoid",
                HelpKey = "HILTIMCSTInsertForVoidHelp",
                UseBelviLixDialogs = false,
                UseToken = true,
                CommandType = typeof(Commands.InsertForVoid)
            };

            Commands.ViewDetails.FeatureInfo = new DalneNex.Connect.Common.Data.ConnectFeatureInfo()
            {
                IsEnabled = false,
                IsVisible = false,
                IsEnabledByDefault = false,
                Key = "HILTIMCSTViewDetails",
                HelpKey = "HILTIMCSTViewDetailsHelp",
                UseBelviLixDialogs = false,
                UseToken = true,
                CommandType = typeof(Commands.ViewDetails)
            };

            // The logo bitmap is loaded once and shared as the tooltip image of all three buttons.
            var logoBitmap = Properties.Resources.logo_mcst_elteza;

            //Create the user interface information.
            RevitSettings = new RevitUISettings()
            {
                TabName = "BelviLix Connect",
                PanelName = ManufacturerName,
                AssemblyName = Assembly.GetExecutingAssembly().Location,
                Buttons = new System.Collections.Generic.List<RevitButton>()
                {
                    new RevitButton
                    {
                          // Button keys are read from the FeatureInfo objects assigned above, so
                          // those assignments must run first to keep button and feature keys
                          // equal.
                          FeatureKey = Commands.Insert.FeatureInfo.Key,
                          ButtonText = "Insert Products",
                          ToolTip = "Define the fire stop products for provision for voids with ELTEZA BelviLix Selection Tool and insert the products to project.",
                          LongDescription = string.Empty,
                          ClassName = typeof(Commands.Insert).FullName,
                          ToolTipImage = logoBitmap,
                          Image = Properties.Resources.Insert_16x16,
                          LargeImage = Properties.Resources.Insert_32x32,
                          ConnSettings = new ConnectionSettings() { PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()), LandingPageKey = Commands.Insert.FeatureInfo.Key }
                    },
                    new RevitButton
                    {
                          FeatureKey = Commands.InsertForVoid.FeatureInfo.Key,
                          ButtonText = "Insert Product For Void",
                          ToolTip = "Define a single fire stop product for existing void with ELTEZA BelviLix Selection Tool and insert the product to project.",
                          LongDescription = string.Empty,
                          ClassName = typeof(Commands.InsertForVoid).FullName,
                          ToolTipImage = logoBitmap,
                          Image = Properties.Resources.Insert_16x16,
                          LargeImage = Properties.Resources.Insert_32x32,
                          ConnSettings = new ConnectionSettings() { PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()), LandingPageKey = Commands.InsertForVoid.FeatureInfo.Key }
                    },
                    new RevitButton
                    {
                          FeatureKey = Commands.ViewDetails.FeatureInfo.Key,
                          ButtonText = "View Products Details",
                          ToolTip = "View the project fire stop products details with ELTEZA BelviLix Selection Tool.",
                          LongDescription = string.Empty,
                          ClassName = typeof(Commands.ViewDetails).FullName,
                          ToolTipImage = logoBitmap,
                          Image = Properties.Resources.Insert_16x16,
                          LargeImage = Properties.Resources.Insert_32x32,
                          ConnSettings = new ConnectionSettings() { PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()), LandingPageKey = Commands.ViewDetails.FeatureInfo.Key }
                    }
                }
            };

            // Runs after RevitSettings exists because it reads RevitSettings.Buttons, and before
            // the flag, so a failure here leaves initialization incomplete.
            ApplyFeatureInfosToButtons();
            appSettingsInitialized = true;
        }

        /// <summary>
        /// Hands the buttons and the three static command feature infos to
        /// ButtonUtils.ApplyOnlyDataChanges; RevitSettings must be set, or the Buttons access
        /// throws.
        /// </summary>
        public void ApplyFeatureInfosToButtons()
        {
            ButtonUtils.ApplyOnlyDataChanges(RevitSettings.Buttons, new List<Common.Data.ConnectFeatureInfo>()
            {
                Commands.Insert.FeatureInfo,
                Commands.InsertForVoid.FeatureInfo,
                Commands.ViewDetails.FeatureInfo
            });
        }
    }
}
