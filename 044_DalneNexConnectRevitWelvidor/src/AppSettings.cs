/*
 * Sets up a Revit ribbon add-in. Initialization runs the shared base setup first, then sets the
 * app name, type and plain-use flag. It then gives each command (logo, reload, search, show
 * properties, about, help, contact, settings) a ConnectFeatureInfo, builds one tab and panel with
 * a button per command, and copies the feature state onto those buttons. The reload command's
 * logic receives two delegates from this class, so it can later switch the reload button on or off
 * and query its state. IsInitialized turns true only once the base flags and this class's own flag
 * are all set, at the end of InitializeAppSettings.
 */
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Commands;
using DalneNex.Connect.Revit.Welvidor.Commands;
using DalneNex.Connect.Revit.Welvidor.Properties;
using RenriRix.Data;
using System.Linq;
using System.Reflection;

namespace DalneNex.Connect.Revit.Welvidor
{
    /// <summary>
    /// Adds this add-in's feature and button definitions on top of ApplicationSettings and keeps
    /// the two in step through ApplyFeatureInfosToButtons.
    /// </summary>
    public class AppSettings : ApplicationSettings
    {
        /// <summary>
        /// Set to true only as the last step of InitializeAppSettings, so if any earlier step
        /// throws, the flag stays false and IsInitialized keeps reporting false.
        /// </summary>
        protected bool AppSettingsInitialized = false;

        public AppSettings() { }

        /// <summary>
        /// All three flags must be true; the first two belong to the base setup and this class's
        /// flag covers the work below.
        /// </summary>
        public override bool IsInitialized => CommonSettingsInitialized && ApplicationSettingsInitialized && AppSettingsInitialized;

        public override void Initialize(bool checkForUpdates, params object[] parameters)
        {
            // parameters[0] must be present and should be the UIControlledApplication. An empty
            // array throws IndexOutOfRangeException before anything is configured, and any other
            // type becomes null through the as cast.
            InitializeAppSettings(parameters[0] as UIControlledApplication, checkForUpdates);
        }

        /// <summary>
        /// Everything related to the application that is initialized in the beginning is here
        /// </summary>
        public void InitializeAppSettings(UIControlledApplication application, bool checkForUpdates)
        {
            // Runs the base initialization before the app-specific values below are assigned, so
            // these assignments come after whatever it does.
            InitializeApplicationSettings(application, checkForUpdates);
            // Joins the fixed label and this assembly's version with a space; a version string of
            // "2.1.0", for example, gives "BelviLix Connect 2.1.0".
            AppName = $"{"BelviLix Connect"} {GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly())}";
            // Marks this add-in as a normal application type for the common settings.
            AppType = CommonSettings.ApplicationType.Normal;
            PlainUseSupported = true;

            // The Logo button which doesn't do anything.
            // All the FeatureInformation instances store the information of the different buttons that the user can see in the UI.
            DalneNexLogo.FeatureInfo = new ConnectFeatureInfo
            {
                IsEnabled = false,
                IsVisible = false,
                IsEnabledByDefault = false,
                ModuleKey = "DalneNex",
                Key = "DalneNexLogo",
                HelpKey = "DalneNexHelp",
                UseBelviLixDialogs = false,
                UseToken = false,
                CommandType = typeof(DalneNexLogo)
            };

            // Reload button:
            Reload.FeatureInfo = new ConnectFeatureInfo
            {
                IsEnabled = false,
                IsVisible = false,
                IsEnabledByDefault = true,
                ModuleKey = "DalneNex",
                Key = "DalneNexReload",
                HelpKey = "DalneNexReloadHelp",
                UseBelviLixDialogs = false,
                UseToken = false,
                CommandType = typeof(Reload),
            };

            // Hands the reload logic closures over this instance so it can change the reload
            // button later. They are wired before RevitSettings is built, so a toggle made in that
            // gap only updates the feature info, because ToggleReload's null checks make it return
            // before touching any button.
            ReloadCommandLogic.ToggleReloadButton = ToggleReload;
            // Lets the reload logic ask whether the reload feature is currently both enabled and
            // visible, without holding a reference to these settings.
            ReloadCommandLogic.IsReloadEnabledAndVisible = IsReloadEnabledAndVisible;

            // Search is shown but starts disabled, though it is enabled by default. It is the only
            // feature here with a plain endpoint, and it initializes dataset metadata as soon as
            // the stream arrives.
            Search.FeatureInfo = new ConnectFeatureInfo
            {
                IsEnabled = false,
                IsVisible = true,
                IsEnabledByDefault = true,
                ModuleKey = "DalneNex",
                Key = "DalneNexSearch",
                HelpKey = "DalneNexSearchHelp",
                UseBelviLixDialogs = true,
                UseToken = false,
                CommandType = typeof(Search),
                HasPlainEndpoint = true,
                ShouldGetDatasetStream = true,
                ShouldInitDatasetMetaImmediatelyAfterReceivingStream = true
            };

            // Like Search, this feature requests the dataset stream, but it does not set the
            // plain-endpoint or immediate-metadata flags.
            ShowProperties.FeatureInfo = new ConnectFeatureInfo
            {
                IsEnabled = false,
                IsVisible = true,
                IsEnabledByDefault = true,
                ModuleKey = "DalneNex",
                Key = "DalneNexShowProperties",
                HelpKey = "DalneNexShowPropertiesHelp",
                UseBelviLixDialogs = true,
                UseToken = false,
                CommandType = typeof(ShowProperties),
                ShouldGetDatasetStream = true
            };

            // About, Help and Contact are the only features that start enabled; all three, plus
            // Settings, sit in the "Basic" feature stack.
            About.FeatureInfo = new ConnectFeatureInfo
            {
                IsEnabled = true,
                IsVisible = true,
                IsEnabledByDefault = true,
                ModuleKey = "DalneNex",
                Key = "DalneNexAbout",
                HelpKey = "DalneNexAboutHelp",
                FeatureStackKey = "Basic",
                UseBelviLixDialogs = true,
                UseToken = false,
                CommandType = typeof(About),
            };

            // Help uses the same key, "DalneNexHelp", that the logo feature uses as its HelpKey.
            Help.FeatureInfo = new ConnectFeatureInfo
            {
                IsEnabled = true,
                IsVisible = true,
                IsEnabledByDefault = true,
                ModuleKey = "DalneNex",
                Key = "DalneNexHelp",
                HelpKey = "DalneNexHelpHelp",
                FeatureStackKey = "Basic",
                UseBelviLixDialogs = true,
                UseToken = false,
                CommandType = typeof(Help),
            };

            // Contact follows the same always-available pattern as About and Help: enabled,
            // visible and enabled by default.
            Contact.FeatureInfo = new ConnectFeatureInfo
            {
                IsEnabled = true,
                IsVisible = true,
                IsEnabledByDefault = true,
                ModuleKey = "DalneNex",
                Key = "DalneNexContact",
                HelpKey = "DalneNexContactHelp",
                FeatureStackKey = "Basic",
                UseBelviLixDialogs = true,
                UseToken = false,
                CommandType = typeof(Contact),
            };

            // Settings starts hidden, disabled and off by default, and its key carries a "Beta"
            // suffix unlike the others.
            Settings.FeatureInfo = new ConnectFeatureInfo
            {
                IsEnabled = false,
                IsVisible = false,
                IsEnabledByDefault = false,
                ModuleKey = "DalneNex",
                Key = "DalneNexSettingsBeta",
                HelpKey = "DalneNexSettingsHelp",
                FeatureStackKey = "Basic",
                UseBelviLixDialogs = true,
                UseToken = false,
                CommandType = typeof(Settings)
            };

            // A single resource image is read once and reused as the tooltip image for every
            // button below.
            var BelviLixLogo = Resources.BelviLix_Cloud;

            // Each button takes its FeatureKey from the FeatureInfo objects assigned above, so
            // those assignments must come first. The eight buttons follow the same order as the
            // feature list in ApplyFeatureInfosToButtons.
            RevitSettings = new RevitUISettings
            {
                TabName = "BelviLix Connect",
                PanelName = "BelviLix Connect",
                AssemblyName = Assembly.GetExecutingAssembly().Location,
                Buttons = new System.Collections.Generic.List<RevitButton>
                {
                    new RevitButton
                    {
                        // The logo button reuses the search icons and sets only PluginVersion in
                        // its connection settings, with no landing page or feature key.
                        FeatureKey = DalneNexLogo.FeatureInfo.Key,
                        ButtonText = "MCC Logo",
                        ToolTip = "BelviLix Cloud logo, does nothing",
                        LongDescription = string.Empty,
                        ClassName = typeof(DalneNexLogo).FullName,
                        ToolTipImage = BelviLixLogo,
                        Image = Resources.Search_16x16,
                        LargeImage = Resources.Search_32x32,
                        ConnSettings = new ConnectionSettings
                        {
                            PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly())
                        }
                    },
                    new RevitButton
                    {
                        FeatureKey = Reload.FeatureInfo.Key,
                        ButtonText = Resources.Reload,
                        ToolTip = Resources.ReloadTooltip,
                        LongDescription = string.Empty,
                        ClassName = typeof(Reload).FullName,
                        ToolTipImage = BelviLixLogo,
                        Image = Resources.Reload_16x16,
                        LargeImage = Resources.Reload_32x32,
                        ConnSettings = new ConnectionSettings
                        {
                            PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()),
                            LandingPageKey = Reload.FeatureInfo.Key,
                            FeatureKey = Reload.FeatureInfo.Key
                        }
                    },
                    new RevitButton
                    {
                        FeatureKey = Search.FeatureInfo.Key,
                        ButtonText = Resources.GenericSearch,
                        ToolTip = Resources.GenericSearchToolTip,
                        LongDescription = Resources.GenericSearchLongDescription,
                        ClassName = typeof(Search).FullName,
                        ToolTipImage = BelviLixLogo,
                        Image = Resources.Search_16x16,
                        LargeImage = Resources.Search_32x32,
                        ConnSettings = new ConnectionSettings
                        {
                            PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly())
                        }
                    },
                    new RevitButton
                    {
                        FeatureKey = ShowProperties.FeatureInfo.Key,
                        ButtonText = Resources.ShowProductProperties,
                        ToolTip = Resources.ShowProductPropertiesTooltip,
                        LongDescription = string.Empty,
                        ClassName = typeof(ShowProperties).FullName,
                        ToolTipImage = BelviLixLogo,
                        Image = Resources.Properties_16x16,
                        LargeImage = Resources.Properties_32x32,
                        ConnSettings = new ConnectionSettings
                        {
                            PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()),
                            LandingPageKey = Search.FeatureInfo.Key,
                            FeatureKey = Search.FeatureInfo.Key
                        }
                    },
                    new RevitButton
                    {
                        FeatureKey = About.FeatureInfo.Key,
                        ButtonText = Resources.AboutApp,
                        ToolTip = Resources.AboutAppTooltip,
                        LongDescription = string.Empty,
                        ClassName = typeof(About).FullName,
                        ToolTipImage = BelviLixLogo,
                        Image = Resources.About_16x16,
                        LargeImage = Resources.About_16x16,
                        ConnSettings = new ConnectionSettings
                        {
                            PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()),
                            LandingPageKey = About.FeatureInfo.Key,
                            FeatureKey = About.FeatureInfo.Key
                        }
                    },
                    new RevitButton
                    {
                        FeatureKey = Help.FeatureInfo.Key,
                        ButtonText = Resources.OnlineHelp,
                        ToolTip = Resources.OnlineHelpTooltip,
                        LongDescription = string.Empty,
                        ClassName = typeof(Help).FullName,
                        ToolTipImage = BelviLixLogo,
                        Image = Resources.OnlineHelp_16x16,
                        LargeImage = Resources.OnlineHelp_16x16,
                        ConnSettings = new ConnectionSettings
                        {
                            PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()),
                            LandingPageKey = Help.FeatureInfo.Key,
                            FeatureKey = Help.FeatureInfo.Key
                        }
                    },
                    new RevitButton
                    {
                        FeatureKey = Contact.FeatureInfo.Key,
                        ButtonText = Resources.Contact,
                        ToolTip = Resources.ContactTooltip,
                        LongDescription = string.Empty,
                        ClassName = typeof(Contact).FullName,
                        ToolTipImage = BelviLixLogo,
                        Image = Resources.Contact_16x16,
                        LargeImage = Resources.Contact_16x16,
                        ConnSettings = new ConnectionSettings
                        {
                            PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()),
                            LandingPageKey = Contact.FeatureInfo.Key,
                            FeatureKey = Contact.FeatureInfo.Key
                        }
                    },
                    new RevitButton
                    {
                        FeatureKey = Settings.FeatureInfo.Key,
                        ButtonText = Resources.Settings,
                        ToolTip = Resources.SettingsTooltip,
                        LongDescription = string.Empty,
                        ClassName = typeof(Settings).FullName,
                        ToolTipImage = BelviLixLogo,
                        Image = Resources.Settings_16x16,
                        LargeImage = Resources.Settings_16x16,
                        ConnSettings = new ConnectionSettings
                        {
                            PluginVersion = GenericUtils.GetVersionNumber(Assembly.GetExecutingAssembly()),
                            LandingPageKey = Settings.FeatureInfo.Key,
                            FeatureKey = Settings.FeatureInfo.Key
                        }
                    }
                }
            };

            // Needs RevitSettings.Buttons to exist, so it must run after the settings object is
            // built; it pushes the FeatureInfo flags set above onto the matching buttons.
            ApplyFeatureInfosToButtons();

            // Set last so IsInitialized becomes true only after the buttons carry their feature
            // state.
            AppSettingsInitialized = true;
        }

        /// <summary>
        /// Called through ReloadCommandLogic.ToggleReloadButton. It drives both flags from one
        /// argument, so the reload feature is either enabled and visible or neither.
        /// </summary>
        private void ToggleReload(bool enabledAndVisible)
        {
            Reload.FeatureInfo.IsEnabled = enabledAndVisible;
            Reload.FeatureInfo.IsVisible = enabledAndVisible;
            // Finds the button by converting the feature key to a button name and comparing it
            // with ButtonName. The null-conditional steps give null if the settings or button list
            // are not built yet.
            RevitButton button = RevitSettings?.Buttons?.FirstOrDefault(b => b.ButtonName == ButtonUtils.FeatureKeyToButtonName(Reload.FeatureInfo.Key));
            // With no matching button, only the feature info changes and the UI is left untouched
            // until a later sync.
            if (button is null)
                return;

            // Copies only the reload feature's data onto its one button instead of re-syncing the
            // whole list.
            ButtonUtils.ApplyOnlyDataChanges(button, Reload.FeatureInfo);
            // Asks the shared app instance to refresh the module UI so the changed button state is
            // shown.
            MCCApp.Instance.TryUpdateModuleUI();
        }

        /// <summary>
        /// Returns false at startup, since Reload is created disabled and hidden. It returns true
        /// after ToggleReload(true) and false again after ToggleReload(false).
        /// </summary>
        private bool IsReloadEnabledAndVisible()
        {
            // Both flags must be true; a feature that is enabled but hidden counts as off.
            return Reload.FeatureInfo.IsEnabled && Reload.FeatureInfo.IsVisible;
        }

        /// <summary>
        /// Slave data such as FeatureInformation must get synchronized to this ButtonSettings data
        /// </summary>
        /// <remarks>
        /// When making changes to FeatureInfo or ButtonSettings, call this method afterward
        /// </remarks>
        public void ApplyFeatureInfosToButtons()
        {
            // Lists the same eight features that have buttons, so a new feature needs an entry
            // here as well as a button above for its state to reach the ribbon.
            var infos = new System.Collections.Generic.List<ConnectFeatureInfo>
            {
                DalneNexLogo.FeatureInfo,
                Reload.FeatureInfo,
                Search.FeatureInfo,
                ShowProperties.FeatureInfo,
                About.FeatureInfo,
                Help.FeatureInfo,
                Contact.FeatureInfo,
                Settings.FeatureInfo
            };
            // Unlike ToggleReload, this reads RevitSettings without a null check, so calling it
            // before InitializeAppSettings has built the settings throws NullReferenceException.
            ButtonUtils.ApplyOnlyDataChanges(RevitSettings.Buttons, infos);
        }
    }
}
