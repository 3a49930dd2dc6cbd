/*
 * Runs as a Revit external application that, on startup, prepares the shared runtime, settings, UI
 * language, configuration, update check and news window, then creates and initializes every
 * application module. A fixed list of built-in modules runs first, followed by any extension
 * modules the dynamic loader finds. Each module gets only the feature infos that match its key,
 * and each module that initializes without throwing is stored with its IExternalApplication view
 * in the static Apps dictionary. RevitUIManager is then built from that dictionary. When the UI
 * loads on idle, the feature list is left null and the remote config and UI are refreshed
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using DalneNex.Connect.App.Managers.UI;
using RenriRix;
using RenriRix.Utils;
using RenriRix.Data;
using RenriRix.Data.Config;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.GenericUI;
using DalneNex.Connect.Revit;
using DalneNex.Connect.Revit.Extensions;
using CaldalixModule = DalneNex.Connect.Revit.Caldalix.MCCApp;
using GenericModule = DalneNex.Connect.Revit.Generic.MCCApp;
using TalleLorModule = DalneNex.Connect.Revit.TalleLor.MCCApp;
using ManufacturerTemplateModule = DalneNex.Connect.Revit.ManufacturerTemplate.MCCApp;
using WelvidorModule = DalneNex.Connect.Revit.Welvidor.MCCApp;
using BratanoModule = DalneNex.Connect.Revit.Bratano.MCCApp;
using EvsarioModule = DalneNex.Connect.Revit.Evsario.MCCApp;
using ZalvevelModule = DalneNex.Connect.Revit.Zalvevel.MCCApp;
using WideModule = DalneNex.Connect.Revit.Wide.MCCApp;
using SymeRelModule = DalneNex.Connect.Revit.SymeRel.MCCApp;
using ELTEZAModule = DalneNex.Connect.Revit.ELTEZA.MCCApp;
using DalnebexModule = DalneNex.Connect.Revit.Dalnebex.MCCApp;
using DalneNex.Connect.App.Settings;
using Welvidor.WPFAPI.Utils;

namespace DalneNex.Connect.App
{
    [Transaction(TransactionMode.Automatic)]
    public sealed class MCCRevitApp : MCCPlatformAppBase, IExternalApplication
    {
        /// <summary>
        /// Holds each initialized module keyed by its IConnectModule view, with the same object as
        /// the value. It is static, so it is shared across instances, and it is filled only by
        /// LoadAppModules. Because it uses Add, a module object that is already present makes Add
        /// throw.
        /// </summary>
        static Dictionary<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> Apps { get; } = new Dictionary<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication>();

        protected override ConfigParameter ConfigParameter => DalneNex.Connect.App.Settings.RevitAppSettings.ConfigParameter;
        private UIControlledApplication Application { get; set; }

	private DalneNex.Connect.Revit.MagiNewsHandler maginews;
        /// <summary>
        /// Returns the static AllSettings, which stays null until OnStartup has built it.
        /// </summary>
        protected override CommonSettings AllCommonSettings => AllSettings;
        public static RevitAppSettings AllSettings { get; private set; }

        public static  FeatureHub FeatureHub { get; set; }

        public Result OnStartup(UIControlledApplication application)
        {
            try
            {
                // Set before any other step and reset in the finally block, so the flag is true
                // only while startup runs. This holds whether startup succeeds, fails or throws.
                RenriRix.ConfigManager.IsInsideConnectCode = true;

                ErrorUtils.LogMessage("OnStartup for " + AssemblyUtils.GetApplicationTitle());
                
                InitTimer.Start();
                
                // Runs before Application is assigned, so it works from the parameter and sets the
                // static Application references itself.
                InitializeControllerRuntime(application);

                ErrorUtils.LogMessage($"{GetType().Name} OnStartup");

                Application = application;
                versionNumber = Application.ControlledApplication.VersionNumber;

                LanguageType revitLanguage = Application.ControlledApplication.Language;
                
                // Handling the closing event here is what closes the news window; OnShutdown
                // itself does nothing.
                Application.ApplicationClosing += Application_ApplicationClosing;
                // Also reports through the out flag whether a BelviLix language setting decided
                // the result; the log line below uses that flag.
                string templateLanguage = MCCRevitUtils.GetUILanguage(versionNumber, revitLanguage, out bool hasBelviLixLanguageSetting);

                // Everything from building the settings to loading the modules runs inside this
                // disposable CultureSettings scope, and the log line inside it reads the thread's
                // current UI culture.
                using (new CultureSettings(templateLanguage))
                {
                    CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
                    ErrorUtils.LogMessage($"Localization is '{ci.DisplayName}' ({ci.Name}). Revit LanguageType value is '{revitLanguage.ToString()} = {(int)revitLanguage}'{(hasBelviLixLanguageSetting ? $" and BelviLix language is '{templateLanguage}'" : string.Empty)}.");

                    // Must come before the lines that read AllSettings below: the dialog title,
                    // the update check and the news handler.
                    AllSettings = new RevitAppSettings(Application);

                    InitializeAboutBox();

                    ConfigManager.DialogTitle = AllSettings.AppName;
                    
                    // always load UI on idle, when config was not received on startup
                    TryInitializeConfigManager(LoadUIOnIdle, true);

                    if (AllSettings.CheckForUpdates)
                    {
                        // Called without awaiting, so startup does not wait for the update check.
                        AllSettings.PluginUpdater.TryCheckForUpdateAsync();
                    }

                    maginews = new DalneNex.Connect.Revit.MagiNewsHandler(versionNumber, AllSettings.BelviLixVersionForMagiNews);
                    maginews.LaunchMagiNews();

                    // Comes last in the scope because it reads LoadUIOnIdle and
                    // ConfigManager.Feature, which depend on the config manager attempt above.
                    LoadModulesAndFeatures(Application);
                }

                InitTimer.Stop();
                ErrorUtils.LogMessage($"Connect initialized in time {InitTimer.Elapsed}.");
            }
            catch (Exception e)
            {
                // Any exception escaping startup is reported with StartupError and makes Revit
                // receive Failed. On this path the timer stop and the elapsed-time log are
                // skipped.
                ErrorUtils.HandleError(e, ConnectErrorCode.StartupError, true);
                return Result.Failed;
            }
            finally
            {
                RenriRix.ConfigManager.IsInsideConnectCode = false;
            }

            return Result.Succeeded;
        }

        private void InitializeControllerRuntime(UIControlledApplication application)
        {
            RevitAppSettings.Application = application;
            MCCRevitUtils.Application = application;

            // The runtime info carries the temp folder and dialog names built from the assembly
            // version, the name prefix, and report info for the application, BelviLix and the
            // platform.
            ControllerRuntimeInfo runtimeInfo = new ControllerRuntimeInfo
                                                    {
                                                        TempDirName = $"BelviLix Connect for Revit {AssemblyUtils.GetVersionStr()}",
                                                        DialogTitle = $"BelviLix Connect {AssemblyUtils.GetVersionStr()}",
                                                        EOWPNamePrefix = "mccr",
                                                        Application = RevitAppSettings.TryGetApplicationInfoForReport(),
                                                        BelviLix = RevitAppSettings.TryGetBelviLixInfoForReport(),
                                                        Platform = RevitAppSettings.TryGetPlatformInfoForReport()
                                                    };

            //check if runtime info is not null and version number is greater/equal than 100
            if (runtimeInfo.Platform?.Version != null && runtimeInfo.Platform.Version.Major >= 100)
            {
                //prepare EOWPNamePrefix with 2 last characters of version number
                string endPrefix = runtimeInfo.Platform.Version.Major.ToString();
                // The check Major >= 100 guarantees at least three digits, so Length - 2 is a
                // valid start index. For example, Major 2025 gives "25" and the prefix becomes
                // "mccr25". Major 99 adds nothing and leaves "mccr".
                runtimeInfo.EOWPNamePrefix += endPrefix.Substring(endPrefix.Length - 2, 2);
            }

            // Runs after all runtime fields, including the adjusted prefix, are set.
            ConfigManager.InitializeRuntime(runtimeInfo);
            // A BelviLix user's catalogue asks for the user's token: the cloud account's sign-in gives it.
            RenriRix.Handlers.DalneNexAuthenticationHandler.Authenticator = new DalneNex.Connect.App.Managers.AccountTokenProvider();
        }

        private void LoadModulesAndFeatures(UIControlledApplication application)
        {
            // Stays null when the UI loads on idle; TryInitializeAppModule then passes null on to
            // every module instead of a filtered list.
            List<ConnectFeatureInfo> featureInfos = null;
            
            if (!LoadUIOnIdle)
            {
                // get features after ConfigManager was initialized
                featureInfos = ConfigManager.Feature.GetFeatures<ConnectFeatureInfo>();
            }
            
            LoadAppModules(application, featureInfos);

            // Built after LoadAppModules, so it sees the Apps dictionary already filled.
            UIManager = new RevitUIManager(application, Apps);

            // for loading UI on Idle, load remote config ( = update ConfigParameter values) and UI
            if (LoadUIOnIdle)
            {
                // Called without awaiting; it updates ConfigParameter values and then the UI.
                UpdateConfigAndUIAsync();
            }
        }

        protected override void InitializeFeatureHub()
        {
            // Passes this command name and IExternalCommand as the wizard type to the base
            // overload. LoadAppModules calls this only after all modules have been initialized.
            const string commandName = "FeatureInfo";
            Type wizardType = typeof(IExternalCommand);

            InitializeFeatureHub(commandName, wizardType);
        }

        private void LoadAppModules(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
        {
            ErrorUtils.LogMessage($"({InitTimer.Elapsed}) Loading application modules...");

            // The order of this list sets the order in which modules are initialized and added to
            // Apps.
            List<Func<UIControlledApplication, List<ConnectFeatureInfo>, Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication>>> initFuncs
                = new List<Func<UIControlledApplication, List<ConnectFeatureInfo>, Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication>>>
                      {
                          (app, fi) => TryInitializeWelvidorAppModule(app, fi),
                          (app, fi) => TryInitializeGenericAppModule(app, fi),
                          (app, fi) => TryInitializeTalleLorAppModule(app, fi),
                          (app, fi) => TryInitializePurusnAppModule(app, fi),
                          (app, fi) => TryInitializeEvsarioAppModule(app, fi),
                          (app, fi) => TryInitializeBratanoAppModule(app, fi),
                          (app, fi) => TryInitializeZalvevelAppModule(app, fi),
                          (app, fi) => TryInitializeWideAppModule(app, fi),
                          (app, fi) => TryInitializeSymeRelAppModule(app, fi),
                          (app, fi) => TryInitializeELTEZAAppModule(app, fi),
                          (app, fi) => TryInitializeCaldalixAppModule(app, fi),
                          (app, fi) => TryInitializeManufacturerTemplateAppModule(app, fi)
                      };

            ErrorUtils.LogMessage($"({InitTimer.Elapsed}) Including extension modules...");

            // Extension modules go after the built-in ones. Nothing is added when the loader
            // fails, returns null, or returns an empty list.
            if (TryGetFuncsForTryInitializeExtensionAppModules(application, out var dynamicFuncs)
                && dynamicFuncs != null
                && dynamicFuncs.Count > 0)
            {
                initFuncs.AddRange(dynamicFuncs);
            }

            ErrorUtils.LogMessage($"({InitTimer.Elapsed}) Initializing all modules");

            foreach (Func<UIControlledApplication, List<ConnectFeatureInfo>, Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication>> initFunc in initFuncs)
            {
                // Each module has its own try block, so one that throws is logged as an error and
                // the rest still load. A duplicate key in Apps.Add is caught the same way.
                try
                {
                    Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> initializedModule = initFunc.Invoke(application, featureInfos);

                    // A null result means the module was skipped or failed inside
                    // TryInitializeAppModule, so it is left out of Apps.
                    if (initializedModule != null)
                    {
                        Apps.Add(initializedModule.Item1, initializedModule.Item2);
                    }
                }
                catch (Exception e)
                {
                    ErrorUtils.LogMessage(e.ToString(), ConnectErrorLevel.Error);
                }
            }
            
            // Runs once every module, built-in and extension, has been tried.
            TryInitReloadButtonLinks();

            InitializeFeatureHub();

            const string modulesLoaded = "Application modules loaded.";

            ErrorUtils.LogMessage($"({InitTimer.Elapsed}) {modulesLoaded}");
        }

        /// <summary>
        /// Each of these wrappers creates a new module instance and hands it to
        /// TryInitializeAppModule with the same application and full feature list.
        /// </summary>
        private Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> TryInitializeWelvidorAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
        {
            return TryInitializeAppModule(new WelvidorModule(), application, featureInfos);
        }

        private Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> TryInitializeManufacturerTemplateAppModule(
            UIControlledApplication application,
            List<ConnectFeatureInfo> featureInfos)
        {
            return TryInitializeAppModule(new ManufacturerTemplateModule(), application, featureInfos);
        }

        private Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> TryInitializeCaldalixAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
        {
            return TryInitializeAppModule(new CaldalixModule(), application, featureInfos);
        }

        private Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> TryInitializeTalleLorAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
        {
            return TryInitializeAppModule(new TalleLorModule(), application, featureInfos);
        }

        private Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> TryInitializeGenericAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
        {
            return TryInitializeAppModule(new GenericModule(), application, featureInfos);
        }

        /// <summary>
        /// This method loads DalnebexModule even though its name says otherwise.
        /// </summary>
        private Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> TryInitializePurusnAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
        {
            return TryInitializeAppModule(new DalnebexModule(), application, featureInfos);
        }

        private Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> TryInitializeEvsarioAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
        {
            return TryInitializeAppModule(new EvsarioModule(), application, featureInfos);
        }
        
        private Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> TryInitializeBratanoAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
        {
            return TryInitializeAppModule(new BratanoModule(), application, featureInfos);
        }
        
        private Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> TryInitializeZalvevelAppModule(UIControlledApplication app, List<ConnectFeatureInfo> fi)
        {
            return TryInitializeAppModule(new ZalvevelModule(), app, fi);
        }

        private Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> TryInitializeWideAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
        {
            return TryInitializeAppModule(new WideModule(), application, featureInfos);
        }
        
        private Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> TryInitializeSymeRelAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
        {
            return TryInitializeAppModule(new SymeRelModule(), application, featureInfos);
        }
        
        private Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> TryInitializeELTEZAAppModule(UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
        {
            return TryInitializeAppModule(new ELTEZAModule(), application, featureInfos);
        }
        
        private bool TryGetFuncsForTryInitializeExtensionAppModules(
            UIControlledApplication application, 
            out List<Func<UIControlledApplication, List<ConnectFeatureInfo>, Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication>>> dynamicFuncs)
        {
            // Returns false, with a null list, in two cases: when the loader throws, which is
            // reported as DynamicModuleLoadError, and when it returns null.
            try
            {
                dynamicFuncs = GetFuncsForTryInitializeExtensionAppModules(application);
                return dynamicFuncs != null;
            }
            catch (Exception ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorCode.DynamicModuleLoadError, true);

                dynamicFuncs = null;
                return false;
            }
        }
        
        private List<Func<UIControlledApplication, List<ConnectFeatureInfo>, Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication>>> GetFuncsForTryInitializeExtensionAppModules(
            UIControlledApplication application)
        {
            // Modules are only created here. Their initialization waits until LoadAppModules
            // invokes the wrapped funcs.
            List<MCCAppBase> dynamicModules = DynamicMCCAppLoader.LoadDynamicModules();

            // ConvertAll keeps the loader's order, and each lambda captures its own module. The
            // feature list given to each module is the one LoadAppModules passes at call time. A
            // null list from the loader gives null.
            return dynamicModules?.ConvertAll(mccApp => (Func<UIControlledApplication, List<ConnectFeatureInfo>, Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication>>)((app, fi) => TryInitializeAppModule(mccApp, app, fi)));
        }

        public Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> TryInitializeAppModule(MCCAppBase appModule, UIControlledApplication application, List<ConnectFeatureInfo> featureInfos)
        {
            try
            {
                // Tolerates a null module by returning null, which the caller skips.
                if (appModule == null)
                {
                    return null;
                }

                // Keeps only features whose ModuleKey equals this module's Key. For example, three
                // infos keyed A, B and A give a module keyed A a list of two. A null list stays
                // null.
                featureInfos = featureInfos?.Where(f => f.ModuleKey == appModule.Key).ToList();

                Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> initializedModule =
                    new(item1: appModule, item2: appModule as IExternalApplication);

                // The second item is null when the module does not implement IExternalApplication;
                // such a module is not returned and so never reaches Apps.
                if (initializedModule.Item1 == null || initializedModule.Item2 == null)
                {
                    return null;
                }

                // The module UI is initialized only when startup returns Succeeded. The pair is
                // returned either way, so a module whose startup did not succeed is still stored
                // in Apps.
                if (appModule.InitializeOnStartup(application, false) == Result.Succeeded)
                {
                    appModule.InitializeModuleUIOnStartup(application, featureInfos);
                }

                return initializedModule;
            }
            catch (Exception ex)
            {
                // Any throw during filtering or initialization is reported as GenericInitError and
                // turns into null.
                ErrorUtils.HandleError(ex, ConnectErrorCode.GenericInitError, true);
                return null;
            }
        }

        public Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> TryLoadAppModule(string appModuleClassFullName, UIControlledApplication application)
        {
            try
            {
                // Type.GetType is called with throwOnError true, so a name it cannot resolve
                // throws and ends in the catch below. Activator.CreateInstance needs a public
                // parameterless constructor.
                object appModuleObject = Activator.CreateInstance(Type.GetType(appModuleClassFullName, true));

                Tuple<DalneNex.Connect.Common.Interfaces.IConnectModule, IExternalApplication> initializedModule =
                    new(item1: appModuleObject as DalneNex.Connect.Common.Interfaces.IConnectModule, item2: appModuleObject as IExternalApplication);

                if (initializedModule.Item1 == null || initializedModule.Item2 == null)
                {
                    return null;
                }

                // Only an MCCAppBase can be initialized here; any other IConnectModule gives null
                // even though both casts succeeded.
                if (initializedModule.Item1 is MCCAppBase appModuleObjectBase)
                {
                    // The result is not checked and no module UI or feature list is set up. Unlike
                    // TryInitializeAppModule, this method also does not add the pair to Apps.
                    appModuleObjectBase.InitializeOnStartup(application, false);
                }
                else
                {
                    return null;
                }

                return initializedModule;
            }
            catch (Exception e)
            {
                // Errors here go through the default HandleError overload, with no specific error
                // code.
                ErrorUtils.HandleError(e);
                return null;
            }
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            // Does nothing at shutdown; closing the news window is handled by the
            // ApplicationClosing event instead.
            return Result.Succeeded;
        }

        private void Application_ApplicationClosing(object sender, ApplicationClosingEventArgs e)
        {
	  // The null-conditional covers the case where startup failed before the news handler was
	  // created.
	  maginews?.CloseMagiNews();
        }
    }

    
}
