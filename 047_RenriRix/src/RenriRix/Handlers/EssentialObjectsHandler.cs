using System;
using System.IO;
using System.Windows;

using EO.Base;

using EO.WebEngine;

using RenriRix.Config;

using RenriRix.Data;

using RenriRix.Enums;

using RenriRix.Events;

using RenriRix.Exceptions;

using RenriRix.Factories;

using RenriRix.Utils;

namespace RenriRix.Handlers
{
  /// <summary>
  /// Handler of EO-libraries-related objects.
  /// </summary>
  internal static class EssentialObjectsHandler
  {
    #region Fields

    /// <summary>
    /// EO Web Engine object reference.
    /// </summary>
    public static Engine EOEngine;

    /// <summary>
    /// EO Web Runtime exception state flag.
    /// </summary>
    private static bool RuntimeExceptionShown;

    /// <summary>
    /// Whether to show message to user about cleared cache or not.
    /// </summary>
    internal static bool ShowClearCacheErrorMessage;

    #endregion Fields

    #region Methods

    /// <summary>
    /// Set provided proxy information to the web engine instance.
    /// </summary>
    /// <param name="info">Proxy information to set.</param>
    /// <exception cref="ArgumentNullException">Thrown if provided <paramref name="info"/> argument is null.</exception>
    /// <exception cref="NullReferenceException">
    /// Thrown if provided <see cref="EOEngine"/> field is null, which means not yet initializer.
    /// </exception>
    public static void SetProxySettings(ProxyInfo info)
    {
      // Proxy settings can be changed before the engine exists only through ActiveProxyInfo, which
      // InitializeEngine reads; calling this earlier throws instead of storing the value.
      if(info == null)
        throw new ArgumentNullException(nameof(info));

      if(EOEngine == null)
        throw new NullReferenceException($"{nameof(EOEngine)} is not initialized!");

      EOEngine.Options.Proxy = info;
    }

    /// <summary>
    /// Initialize required internal EO objects.
    /// </summary>
    public static void RuntimeInitialization()
    {
      try
      {
        ErrorHandler.LogError($"Current application domain is [{AppDomain.CurrentDomain.Id}] '{AppDomain.CurrentDomain.FriendlyName}'", ErrorLevel.INFO);
        ErrorHandler.LogError($"Initializing {System.Reflection.Assembly.GetExecutingAssembly().GetName()} component and EO runtime.", ErrorLevel.INFO);
        // Runtime setup in ConfigManager must run once before any EO runtime call below; the flag
        // keeps a second initialization from repeating it.
        if(!ConfigManager.RuntimeInitialized)
          ConfigManager.InitializeRuntime();

        // Handlers are attached before the worker process is launched so that failures during
        // start-up are reported too.
        Runtime.Exception += RuntimeOnException;
        Runtime.CrashDataAvailable += RuntimeOnCrashDataAvailable;
        if(!Directory.Exists(ConfigManager.Path.EowpExeDirPath))
          _ = Directory.CreateDirectory(ConfigManager.Path.EowpExeDirPath);

        ErrorHandler.LogError($"Launching EO Worker Processes from: {ConfigManager.Path.EowpExeFilepath}", ErrorLevel.INFO);
        // The worker executable path must be set before InitializeEngine creates the engine, and
        // its directory must exist first.
        Runtime.InitWorkerProcessExecutable(ConfigManager.Path.EowpExeFilepath);
        EO.WebBrowser.Runtime.AddLicense("YOUR-EO-WEBBROWSER-LICENSE-KEY");
        InitializeEngine();
        // In a WPF host the runtime shuts down on Application.Exit; without an Application object
        // it falls back to process exit, so only one of the two handlers is ever attached.
        if(Application.Current != null)
          Application.Current.Exit += OnExit;
        else
          AppDomain.CurrentDomain.ProcessExit += CurrentDomainOnProcessExit;

        // A failed cache clear does not stop initialization; it only sets the flag so the user can
        // be told later.
        ShowClearCacheErrorMessage = !CacheHandler.TryClearCache();
      }
      catch(MCCException)
      {
        // MCC exceptions pass through unchanged; any other failure is wrapped so callers see a
        // single exception type with the initialization-failed code.
        throw;
      }
      catch(Exception ex)
      {
        throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorInitializationFailed, ex, $"{nameof(EssentialObjectsHandler.RuntimeInitialization)} failed, see inner exception for additional details.");
      }
    }

    /// <summary>
    /// Initialize the web engine provided options and optionally existing data in cache.
    /// </summary>
    internal static void InitializeEngine()
    {
      // A new GUID in the name gives each initialization its own engine instance instead of
      // sharing one with another component in the process.
      EOEngine = Engine.Create($"mcc-eo-{Guid.NewGuid():N}");
      Runtime.EnableEOWP = true;
      EOEngine.AllowRestart = true;
      // The engine's cache lives in the application's temp path, so the cache handler can clear
      // it.
      EOEngine.Options.CachePath = ConfigManager.Path.MCCTempPath;
      ProxyInfo proxy = ConfigManager.Proxy.ActiveProxyInfo;
      // With no active proxy the engine keeps its default proxy options.
      if(proxy != null)
        EOEngine.Options.Proxy = proxy;

      // Each call to InitializeEngine adds another subscription, so later proxy changes reach the
      // current engine.
      ConfigManager.Proxy.ProxyInfoChanged += ConfigManagerOnProxyInfoChanged;
    }

    /// <summary>
    /// Config manager event handler for <see cref="ProxyConfigManager.ProxyInfoChanged"/> event.
    /// </summary>
    /// <param name="sender">The DalneNex Controller's configuration manager sender.</param>
    /// <param name="args">Proxy info event arguments, see <see cref="ProxyInfoChangedEventArgs"/>.</param>
    private static void ConfigManagerOnProxyInfoChanged(object sender, ProxyInfoChangedEventArgs args)
    {
      // The active proxy is read again rather than taken from the event arguments, so the engine
      // always follows the configuration and may be set to null.
      EOEngine.Options.Proxy = ConfigManager.Proxy.ActiveProxyInfo;
    }

    /// <summary>
    /// EO Web <see cref="Engine"/> runtime exception event handler.
    /// </summary>
    /// <param name="sender">Sender <see cref="object"/> of the event.</param>
    /// <param name="exceptionEventArgs">Thrown exception event arguments, see <see cref="ExceptionEventArgs"/>.</param>
    /// <exception cref="MCCException">Throws always.</exception>
    private static void RuntimeOnException(object sender, ExceptionEventArgs exceptionEventArgs)
    {
      var ex = MCCExceptionFactory.CreateMCCException(ResourceCode.FatalErrorEORuntime, $"Error in EO Web Browser runtime. {exceptionEventArgs.ErrorException}");
      // Only the first runtime exception is shown to the user; later ones are only logged so
      // repeated failures do not flood the UI.
      if(!RuntimeExceptionShown)
      {
        RuntimeExceptionShown = true;
        ErrorHandler.HandleError(ex, true, MessageViewMethod.DefaultForLevel);
      }
      else
        ErrorHandler.LogError(ex);

      // The exception is still thrown after it is reported, so the EO runtime sees that the
      // handler failed.
      throw ex;
    }

    /// <summary>
    /// EO Web <see cref="Engine"/> runtime crash data available.
    /// </summary>
    /// <param name="sender">Sender <see cref="object"/> of the event.</param>
    /// <param name="crashDataEventArgs">Thrown crash data event arguments, see <see cref="CrashDataEventArgs"/>.</param>
    private static void RuntimeOnCrashDataAvailable(object sender, CrashDataEventArgs crashDataEventArgs)
    {
      // Raw crash bytes are Base64-encoded so they can be written into a single text log line.
      string data = crashDataEventArgs?.Data != null ? Convert.ToBase64String(crashDataEventArgs.Data) : null;
      ErrorHandler.LogError($"{ResourceHandler.GetTextResourceUI(ResourceCode.FatalErrorEORuntime)} {crashDataEventArgs.Message} DATA=\"{data}\"", ErrorLevel.INFO);
    }

    /// <summary>
    /// Current custom application exit event handler.
    /// </summary>
    /// <param name="sender">Sender <see cref="object"/> of the event.</param>
    /// <param name="eventArgs">Exit event arguments, see <see cref="EventArgs"/>.</param>
    private static void CurrentDomainOnProcessExit(object sender, EventArgs eventArgs)
    {
      Runtime.Shutdown();
    }

    /// <summary>
    /// WPF application exit event handler.
    /// </summary>
    /// <param name="sender">Sender <see cref="object"/> of the event.</param>
    /// <param name="exitEventArgs">Exit event arguments, see <see cref="ExitEventArgs"/>.</param>
    private static void OnExit(object sender, ExitEventArgs exitEventArgs)
    {
      Runtime.Shutdown();
    }

    /// <summary>
    /// Get all cookies.
    /// </summary>
    /// <param name="url">Web url.</param>
    /// <returns>Cookies collection, see <see cref="Cookie"/>.</returns>
    internal static CookieCollection GetCookies(string url = null)
    {
      // Returns null when the engine is not created yet; a null url is passed on to the cookie
      // manager as is.
      return EOEngine == null ? null : (CookieCollection)EOEngine.CookieManager.GetCookies(url, false);
    }

    /// <summary>
    /// Get cookie.
    /// </summary>
    /// <param name="name">Cookie name.</param>
    /// <param name="url">Web url.</param>
    /// <returns>Cookie, see <see cref="Cookie"/>.</returns>
    internal static Cookie GetCookie(string name, string url = null)
    {
      CookieCollection cookies = GetCookies(url);
      return cookies?.Get(name);
    }

    /// <summary>
    /// Get cookie value.
    /// </summary>
    /// <param name="name">Cookie name.</param>
    /// <param name="url">Web url.</param>
    /// <returns>Cookie value.</returns>
    internal static string GetCookieValue(string name, string url = null)
    {
      return GetCookie(name, url)?.Value;
    }

    #endregion Methods
  }
}
