using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Revit.SymeRel.Commands;

namespace DalneNex.Connect.Revit.SymeRel.Settings
{
    /// <summary>
    /// Settings of the SymeRel module: its one feature (select and insert a hood) and its button.
    /// </summary>
    public class AppSettings : ApplicationSettings
    {
        protected bool appSettingsInitialized = false;

        public override bool IsInitialized => CommonSettingsInitialized && ApplicationSettingsInitialized && appSettingsInitialized;

        public override void Initialize(bool checkForUpdates, params object[] parameters)
        {
            InitializeAppSettings(parameters[0] as UIControlledApplication, checkForUpdates);
        }

        public void InitializeAppSettings(UIControlledApplication application, bool checkForUpdates)
        {
            InitializeApplicationSettings(application, checkForUpdates);

            Platform = CADPlatForm.Revit;
            ManufacturerName = "SymeRel";
            AppName = $"SymeRel BelviLix Connect {GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly())}";
            AppType = ApplicationType.CAD;
            ElementKey = "BelviLixConnectSymeRel";
            PlainUseSupported = true;

            SelectHood.FeatureInfo = new ConnectFeatureInfo
            {
                IsEnabled = false,
                IsVisible = false,
                IsEnabledByDefault = false,
                ModuleKey = "SymeRel",
                Key = "SymeRelMCSTInsertKitchenHood",
                HelpKey = "SymeRelMCSTInsertKitchenHoodHelp",
                UseBelviLixDialogs = false,
                UseToken = true,
                CommandType = typeof(SelectHood)
            };

            RevitSettings = new RevitUISettings
            {
                TabName = "BelviLix Connect",
                PanelName = "SymeRel",
                AssemblyName = Assembly.GetExecutingAssembly().Location,
                Buttons = new List<RevitButton>
                {
                    new RevitButton
                    {
                        FeatureKey = SelectHood.FeatureInfo.Key,
                        ButtonText = "Select Hood",
                        ToolTip = "Configure a kitchen hood with the SymeRel selection tool and insert it into the project.",
                        LongDescription = string.Empty,
                        ClassName = typeof(SelectHood).FullName,
                        ToolTipImage = Properties.Resources.logo_symerel,
                        Image = Properties.Resources.Insert_16x16,
                        LargeImage = Properties.Resources.Insert_32x32,
                        ConnSettings = new ConnectionSettings { PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()), LandingPageKey = SelectHood.FeatureInfo.Key }
                    }
                }
            };

            ApplyFeatureInfosToButtons();
            appSettingsInitialized = true;
        }

        public void ApplyFeatureInfosToButtons()
        {
            ButtonUtils.ApplyOnlyDataChanges(RevitSettings.Buttons, new List<ConnectFeatureInfo> { SelectHood.FeatureInfo });
        }
    }
}
