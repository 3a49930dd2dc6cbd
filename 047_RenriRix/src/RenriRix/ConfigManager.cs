using System;
using System.Net;
using Newtonsoft.Json;
using RenriRix.Handlers;
using RenriRix.Resolvers;
using RenriRix.Utils;
using RenriRix.Data;
using RenriRix.Data.Config;
using RenriRix.Enums;
using RenriRix.Exceptions;

using static RenriRix.Utils.AssemblyUtils;
using static RenriRix.Handlers.ErrorHandler;
using static RenriRix.Utils.AssemblyInfoHandler;

namespace RenriRix
{
    /// <summary>
    /// Static entry point for the controller. Each manager is created on first read of its
    /// property, and each has its own lock object, so creating one manager never waits on another.
    /// </summary>
    public static class ConfigManager
    {
        #region Global config load managers

        /// <summary>
        /// Lock for the lazily created loader. The check and the creation happen together inside
        /// the lock, so concurrent first reads get the same instance.
        /// </summary>
        static object getLoadLock = new object();
        internal static Config.ConfigLoadManager Loader
        {
            get
            {
                lock (getLoadLock)
                {
                    // Created only once. Later reads return the same instance for the rest of the
                    // process.
                    if (_Loader == null) { _Loader = new Config.ConfigLoadManager(); }
                    return _Loader;
                }
            }
        }
        private static Config.ConfigLoadManager _Loader;

        /// <summary>
        /// This lock object is public, and so are the backing fields of the Cryptography, CloudApi,
        /// Registry and Runtime managers. Reading a backing field directly skips lazy creation and
        /// returns null until the property has been read once.
        /// </summary>
        public static object getCryptographyLock = new object();
        public static Config.CryptographyConfigManager Cryptography
        {
            get
            {
                lock (getCryptographyLock)
                {
                    if (_Cryptography == null) { _Cryptography = new Config.CryptographyConfigManager(); }
                    return _Cryptography;
                }
            }
        }
        /// <summary>
        /// Null until Cryptography is first read.
        /// </summary>
        public static Config.CryptographyConfigManager _Cryptography;

        public static object getCloudApiLock = new object();
        public static Config.CloudApiConfigManager CloudApi
        {
            get
            {
                lock (getCloudApiLock)
                {
                    if (_CloudApi == null) { _CloudApi = new Config.CloudApiConfigManager(); }
                    return _CloudApi;
                }
            }
        }
        /// <summary>
        /// Null until CloudApi is first read.
        /// </summary>
        public static Config.CloudApiConfigManager _CloudApi;

        public static object getRegistryLock = new object();
        public static Config.RegistryConfigManager Registry
        {
            get
            {
                lock (getRegistryLock)
                {
                    if (_Registry == null) { _Registry = new Config.RegistryConfigManager(); }
                    return _Registry;
                }
            }
        }
        /// <summary>
        /// Null until Registry is first read.
        /// </summary>
        public static Config.RegistryConfigManager _Registry;

        public static object getRuntimeLock = new object();
        public static Config.RuntimeConfigManager Runtime
        {
            get
            {
                lock (getRuntimeLock)
                {
                    if (_Runtime == null) { _Runtime = new Config.RuntimeConfigManager(); }
                    return _Runtime;
                }
            }
        }
        /// <summary>
        /// Null until Runtime is first read.
        /// </summary>
        public static Config.RuntimeConfigManager _Runtime;

        #endregion

        //
        // more config managers
        //

        static object getEndpointLock = new object();
        /// <summary>
        /// Same lazy pattern as above. This manager's backing field is private, so it can only be
        /// reached through the property.
        /// </summary>
        public static Config.EndpointConfigManager Endpoint
        {
            get
            {
                lock (getEndpointLock)
                {
                    if (_Endpoint == null) { _Endpoint = new Config.EndpointConfigManager(); }
                    return _Endpoint;
                }
            }
        }
        private static Config.EndpointConfigManager _Endpoint;

        static object getPathLock = new object();
        public static Config.PathConfigManager Path
        {
            get
            {
                lock (getPathLock)
                {
                    if (_Path == null) { _Path = new Config.PathConfigManager(); }
                    return _Path;
                }
            }
        }
        private static Config.PathConfigManager _Path;

        static object getCultureLock = new object();
        public static Config.CultureConfigManager Culture
        {
            get
            {
                lock (getCultureLock)
                {
                    if (_Culture == null) { _Culture = new Config.CultureConfigManager(); }
                    return _Culture;
                }
            }
        }
        private static Config.CultureConfigManager _Culture;

        static object getFeatureLock = new object();
        public static Config.FeatureConfigManager Feature
        {
            get
            {
                lock (getFeatureLock)
                {
                    if (_Feature == null) { _Feature = new Config.FeatureConfigManager(); }
                    return _Feature;
                }
            }
        }
        private static Config.FeatureConfigManager _Feature;

        static object getEssentialObjectsLock = new object();
        public static Config.EssentialObjectsConfigManager EssentialObjects
        {
            get
            {
                lock (getEssentialObjectsLock)
                {
                    if (_EssentialObjects == null) { _EssentialObjects = new Config.EssentialObjectsConfigManager(); }
                    return _EssentialObjects;
                }
            }
        }
        private static Config.EssentialObjectsConfigManager _EssentialObjects;

        static object getProxyLock = new object();
        public static Config.ProxyConfigManager Proxy
        {
            get
            {
                lock (getProxyLock)
                {
                    if (_Proxy == null) { _Proxy = new Config.ProxyConfigManager(); }
                    return _Proxy;
                }
            }
        }
        private static Config.ProxyConfigManager _Proxy;

        static object getReportLock = new object();
        public static Config.ReportConfigManager Report
        {
            get
            {
                lock (getReportLock)
                {
                    if (_Report == null) { _Report = new Config.ReportConfigManager(); }
                    return _Report;
                }
            }
        }
        private static Config.ReportConfigManager _Report;

        static object getTelemetryLock = new object();
        public static Config.TelemetryConfigManager Telemetry
        {
            get
            {
                lock (getTelemetryLock)
                {
                    if (_Telemetry == null) { _Telemetry = new Config.TelemetryConfigManager(); }
                    return _Telemetry;
                }
            }
        }
        private static Config.TelemetryConfigManager _Telemetry;

        static object getDebugLock = new object();
        public static Config.DebugConfigManager Debug
        {
            get
            {
                lock (getDebugLock)
                {
                    if (_Debug == null) { _Debug = new Config.DebugConfigManager(); }
                    return _Debug;
                }
            }
        }
        private static Config.DebugConfigManager _Debug;

        /// <summary>
        /// Indicating config load status.
        /// </summary>
        public static bool IsLoadingConfig { get { return Loader.IsLoading; } }

        /// <summary>
        /// Indicating if any config has been successfully loaded.
        /// </summary>
        public static bool IsAnyConfigLoaded { get { return ConfigLoadStatus != ConfigLoadStatus.NotLoaded && Loader.HasConfigObject; } }

        /// <summary>
        /// Indicating if latest config load attempt failed because not a single pre-condition met.
        /// </summary>
        public static bool ConfigLoadFailedPreConditionsNotMet { get { return Loader.OnlineConfigLoadFailedPreConditionsNotMet; } }

        /// <summary>
        /// Indicating if latest config load attempt failed.
        /// </summary>
        /// <remarks>Note: this property is evaluated false when ConfigLoadFailedPreconditionsNotMet is evaluated true</remarks>
        public static bool PreviousConfigLoadAttemptFailed { get { return Loader.PreviousOnlineConfigLoadAttemptFailed; } }

        /// <summary>
        /// Indicating the latest config load status.
        /// </summary>
        public static ConfigLoadStatus ConfigLoadStatus { get { return Loader.ConfigLoadStatus; } }

        /// <summary>
        /// UTC timestamp of config load attempt start.
        /// Warning: This value may not be the actual CONFIG load timestamp since cached config may be loaded in failure path.
        /// </summary>
        public static DateTime LastOnlineConfigLoadAttemptStartedTimestampUtc { get { return Loader.LastOnlineConfigLoadAttemptStartedTimestampUtc; } }

        /// <summary>
        /// UTC timestamp of config load attempt end.
        /// Warning: This value may not be the actual CONFIG load timestamp since cached config can be loaded in failure path.
        /// </summary>
        public static DateTime LastOnlineConfigLoadAttemptEndedTimestampUtc { get { return Loader.LastOnlineConfigLoadAttemptEndedTimestampUtc; } }

        /// <summary>
        /// Duration of config load attempt.
        /// Warning 1: This value may NOT reflect actual CONFIG load duration since cached config can be loaded in failure path.
        /// Warning 2: This value may be misleading when ConfigLoadFailedPreConditionsNotMet is 'true'
        ///            because a quick, early return would reflect a smaller duration than the actual attempt.
        /// </summary>
        public static TimeSpan LastOnlineConfigLoadAttemptDuration { get { return Loader.LastOnlineConfigLoadAttemptDuration; } }

        /// <summary>
        /// UTC timestamp of actual config successfully load action, returned from the remote online server.
        /// In practice, this usually reflects the CONFIG file published time. 
        /// Please note that this value may NOT reflect the CONFIG file update frequency since the cached config can also be loaded in CONFIG load failure occasion.
        /// </summary>
        public static DateTime ConfigLoadTimestampUtc { get { return Loader.ConfigLoadTimestampUtc; } }

        /// <summary>
        /// The config URL specified by end-user's app config registries, or default value if the registry doesn't exist.
        /// </summary>
        internal static string ConfigURL { get { return Registry.GetConfigUrlFromRegistry(true); } }

        /// <summary>
        /// User-defined config after load.
        /// </summary>
        internal static DalneNexConfig Config { get { return Loader.Config; } }

        /// <summary>
        /// Determining if it's network connectable and DNS is server-accessible per config parameter settings.
        /// </summary>
        /// <param name="showError"></param>
        /// <param name="reportIssue"></param>
        /// <returns>True for basically good network condition; False for otherwise.</returns>
        public static bool IsNetworkAndDnsServerWorking(bool showError = false, bool reportIssue = false)
        {
            // Only the pre-checks run here; no config is downloaded. A null result means every
            // check passed, and a non-null result is the reason for the failure.
            MCCException reason = Loader.PerformPreChecksForGetConfigFromCloud(true);

            // The error is shown only if the caller asks for it and a check failed. reportIssue is
            // passed on to HandleError and has no effect on its own.
            if (showError && (reason != null)) { HandleError(reason, reportIssue); }
            // The result does not depend on showError. Callers get the same answer whether or not
            // an error was shown.
            return (reason == null);
        }

        /// <summary>
        /// Setting up configuration in offline mode.
        /// </summary>
        /// <remarks>Note: Use this method ONLY when you know there's no Internet access but also know exactly what you're doing.</remarks>
        public static void SetupConfigOffline()
        {
            // No network pre-checks run on this path.
            Loader.SetupConfigOffline();
        }

        /// <summary>
        /// Try initiating parameters to keys.
        /// </summary>
        /// <param name="param">Config parameter input.</param>
        /// <returns>True for initiate successfully. False for otherwise.</returns>
        public static bool TrySetupConfig(ConfigParameter param)
        {
            // Returns false on failure instead of throwing. Use SetupConfig where a failure should
            // throw.
            return Loader.TrySetupConfig(param);
        }

        /// <summary>
        /// Initiating parameters to keys.
        /// </summary>
        /// <param name="param">Config parameter input.</param>
        public static void SetupConfig(ConfigParameter param)
        {
            // The work is passed to the loader. This class does not catch its failures.
            Loader.SetupConfig(param);
        }


        /// <summary>
        /// API for set and get about box information.
        /// </summary>
        public static AboutAppInfo AboutInfo { get { return Forms.AboutAppBox.Info; } set { Forms.AboutAppBox.Info = value; } }


        /// <summary>
        /// The error level value for message display.
        /// </summary>
        public static ErrorLevel ShowErrorLevel { get { return ResourceHandler.ShowMessageCodeLevel; } }

        /// <summary>
        /// The error level value for webpage display.
        /// </summary>
        public static ErrorLevel ShowWebErrorLevel { get { return Config?.Settings?.ShowWebErrorLevel ?? ErrorLevel.FATAL; } }

        /// <summary>
        /// Indicating if the BelviLix Connect tab (CAD Production) is enabled in BelviLix UI.
        /// </summary>
        public static bool IsTabEnabledByBelviLix { get { return Registry.IsTabEnabledByBelviLix; } }

        /// <summary>
        /// Value of client end user hash from the associated machine.
        /// </summary>
        public static string UserIdHash { get { return Cryptography.CreateHash(UserId); } }

        /// <summary>
        /// Gets DalneNex user ID from the associated controller's Registry keys.
        /// This value may not be available on some computers because it's a value stored in the WinForm client software's Registry which may not be present on client's machine,
        /// even though MCC is really installed on client's machine.
        /// </summary>
        internal static string UserId { get { return Registry.UserId; } }


        /// <summary>
        /// Indicating if the controller runtime has been initialized.
        /// </summary>
        public static bool RuntimeInitialized
        {
            // The getter and setter share RuntimeInitLock with InitializeRuntime. Monitor locks
            // are re-entrant, so the setter can run while InitializeRuntime already holds this
            // lock on the same thread.
            get { lock (RuntimeInitLock) { return _RuntimeInitialized; } }
            private set { lock (RuntimeInitLock) { _RuntimeInitialized = value; } }
        }
        /// <summary>
        /// This lock guards only the initialization flag and the InitializeRuntime body. Manager
        /// creation uses the separate per-manager locks.
        /// </summary>
        static object RuntimeInitLock { get; } = new object();
        private static bool _RuntimeInitialized = false;

        /// <summary>
        /// Initializes controller runtime environment. This method should commonly be called first to ensure runtime works as expected.
        /// Please note this method 1) checks if MCC is loaded with EO in either Connect or plain Revit environment,
        /// and 2) initializes assembly resolver, if running under Connect. 
        /// Please also note since we allow switching between Connect and Revit runtime environments, this means, 1) if MCC is loaded with EO, there's no issue to switch environments,
        /// but if it does NOT (in the future, it should), then the environment has already been determined when the host app was loaded, or 2) if assembly resolver has already been initialized,
        /// there's no way back to Revit runtime st this stage. Therefore, unloading the tool and MCC (tool internal) plugin and reloading them will be required. 
        /// </summary>
        public static void InitializeRuntime(ControllerRuntimeInfo args = null)
        {
            lock (RuntimeInitLock)
            {
                // A second call throws even if it passes different arguments. The runtime can be
                // configured only once.
                if (RuntimeInitialized) { throw new ApplicationException("Trying to reinitialize " + GetApplicationTitle() + " runtime..."); }

                // The flag is set before any setup step runs. If a later step throws, the flag
                // stays true and every later call throws at the check above, so initialization is
                // attempted only once per process.
                RuntimeInitialized = true;

                LogError("Initializing " + GetApplicationTitle() + " runtime...", ErrorLevel.INFO);
                LogError("Initializing AssemblyResolver...", ErrorLevel.INFO);
                // Both resolvers are registered before the Path, EssentialObjects, Runtime and
                // Debug managers are first read below. Moving those reads above this point would
                // create the managers before the resolvers exist.
                AssemblyResolver.InitAssemblyResolver();

                LogError("Initializing TypeResolver...", ErrorLevel.INFO);
                TypeResolver.InitTypeResolver();

                LogError("Upgrading TSL support...", ErrorLevel.INFO);
                // This runs before any later step in this method or any config load that depends
                // on the runtime, so they use the protocol set chosen here.
                UpgradeTLSSupport();

                if (args != null)
                {
                    // A null or empty value keeps the existing default. Only non-empty strings
                    // replace the temp directory name, dialog title or name prefix.
                    if (!String.IsNullOrEmpty(args.TempDirName)) { Path.UpdateTempDirName(args.TempDirName); }
                    if (!String.IsNullOrEmpty(args.DialogTitle)) { ConfigManager.DialogTitle = args.DialogTitle; }
                    if (!String.IsNullOrEmpty(args.EOWPNamePrefix)) { EssentialObjects.EOWPNamePrefix = args.EOWPNamePrefix; }

                    // Unlike the strings above, these three values are always assigned when args
                    // is given, even if they are null or default. When args is null, Runtime keeps
                    // whatever values it already had.
                    Runtime.Connect = args.Application;
                    Runtime.BelviLix = args.BelviLix;
                    Runtime.Platform = args.Platform;
                }

                LogError("Initializing application infos...", ErrorLevel.INFO);
                // This runs after the Runtime values are assigned from args, so the report and
                // metric info is built from the environment passed in, not from earlier values.
                Runtime.InitReportAndMetricInfos();

                Debug.InitTraceAndDebug();

                // The message is based on Runtime.IsConnect as it stands after the assignments
                // above.
                LogError("Controller runtime initialization completed. " + GetApplicationTitle() + " is " + (Runtime.IsConnect ? "controller for BelviLix Connect" : "pure controller for BelviLix") + ".", ErrorLevel.INFO);
            }
        }

        private static void UpgradeTLSSupport()
        {
            // This sets a process-wide value. The system default is kept, as it already offers the
            // current protocols; any other set gets TLS 1.2 added to it.
            if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }





        /// <summary>
        /// Defaults to true until a caller changes it.
        /// </summary>
        public static bool IsInsideConnectCode { get; set; } = true;

        /// <summary>
        /// Defaults to false until a caller changes it.
        /// </summary>
        public static bool SupportInsertWithoutClosingInPlainRevit { get; set; } = false;


        /// <summary>
        /// The default comes from the assembly name and version when the type is first initialized.
        /// InitializeRuntime replaces it only when a non-empty DialogTitle is given.
        /// </summary>
        public static string DialogTitle { get; set; } = AssemblyInfoHandler.AssemblyNameAndVersion;



        /// <summary>
        /// A new GUID is created once when the type is initialized, so the value stays the same for
        /// the life of the AppDomain. The "N" format gives 32 hex digits without hyphens.
        /// </summary>
        internal static readonly string SessionKey = Guid.NewGuid().ToString("N");
    }
}
