/*
 * Wraps an embedded browser window behind a lazily created, process-wide instance, and runs one
 * browse session at a time. A caller hands `Browse` connection details. `Browse` resets the shared
 * `FunctionInvokeHandler`, resolves a target URL and starts a session on the browser view model.
 * It then blocks until the main window closes, either through a modal dialog or a polled non-modal
 * show. After that it turns whatever the page wrote into the handler into a `BrowseResult` and
 * handles or fills it. Page callbacks reach back through the handler's close and navigate
 * delegates, which are wired in `Initialize`.
 */
namespace RenriRix;

using Data;
using EO.WebBrowser;
using EO.WebEngine;
using Enums;
using Exceptions;
using Extensions;
using Factories;
using Handlers;
using Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Utils;
using ViewModels;
using Views;

/// <summary>
/// Singleton class, providing Dalnenex controller functionality within controller assembly
/// </summary>
public class BrowserManager
{
    //Static variables

    private static BrowserManager Instance_m;

    private const string DefaultUrl = @"https://connect.example/#/connect/";

    //Variables
    #region References

    private static ITokenProvider Authenticator => DalneNexAuthenticationHandler.Authenticator;
    private MainWindowView MainWindowView => WindowManager.Instance.MainWindowView;
    private MainWindowViewModel MainWindowViewModel => WindowManager.Instance.MainWindowViewModel;
    private WebBrowserView BrowserView { get; set; }
    private WebBrowserViewModel BrowserViewModel { get; set; }

    #endregion

    #region Results

    /// <summary>
    /// Forwards to the shared invoke handler, so page callbacks and this class read and write the
    /// same value.
    /// </summary>
    private object Data { get => FunctionInvokeHandler.Data; set => FunctionInvokeHandler.Data = value; }
    /// <summary>
    /// First non-null wins: with no connection info, feature key and landing key are skipped and
    /// the configured current key is used, then the configured default.
    /// </summary>
    internal string CurrentFeatureKey => Info?.FeatureKey ?? Info?.LandingPageKey ?? ConfigManager.Feature.CurrentFeatureKey ?? ConfigManager.Feature.DefaultFeatureKeyValue;

    #endregion

    /// <summary>
    /// Stored on the handler rather than here, so the handler's callbacks see the connection info
    /// of the session in progress.
    /// </summary>
    private DalneNexConnectionInfo Info { get => FunctionInvokeHandler.Info; set => FunctionInvokeHandler.Info = value; }
    private FunctionInvokeHandler FunctionInvokeHandler { get; set; }
    /// <summary>
    /// Static so the browser runtime setup in `Initialize` happens at most once per process.
    /// </summary>
    private static bool BoolFirstTime = true;
    private static readonly object BoolFirstTimeLock = new object();

    /// <summary>
    /// Cleared by the first `Browse` call, so localization and cache warnings are scheduled only
    /// once per process.
    /// </summary>
    private static bool ShowInitErrors = true;
    private static bool ShowLocalizationFailedErrorMessage = false;
    /// <summary>
    /// Held for a whole browse session; the same thread takes it again in `ShowBrowserDialog`,
    /// which works because `Monitor` locks are reentrant.
    /// </summary>
    private readonly object LockShowBrowserDialog = new object();

    //Properties
    public bool IsVisible => (MainWindowView != null && MainWindowView.IsVisible);
    public static BrowserManager Instance
    {
        get
        {
            lock (instanceLock)
            {
                if (Instance_m == null)
                {
                    // Assigned before `Initialize` runs, because `Initialize` reads
                    // `Instance_m.BrowserView` to register the view.
                    Instance_m = new BrowserManager();
                    Instance_m.Initialize();
                }
            }
            return Instance_m;
        }
    }
    public static bool HasInstance => (Instance_m != null);
    public static Engine EOEngine => EssentialObjectsHandler.EOEngine;

    //Constructor  
    protected BrowserManager()
    {
    }

    private void Initialize()
    {
        ErrorHandler.LogError("Creating new Controller object instance.", ErrorLevel.INFO);

        // The flag check and clear happen under one lock, so concurrent callers cannot both run
        // the runtime initialization.
        lock (BoolFirstTimeLock)
        {
            if (BoolFirstTime)
            {
                BoolFirstTime = false;
                EssentialObjectsHandler.RuntimeInitialization();
            }
        }

        // The handler must exist before any browse, since `Info`, `Data` and `Browse` all go
        // through it.
        InitializeFunctionInvokeHandler();

        BrowserView = new WebBrowserView();
        BrowserViewModel = BrowserView.ViewModel;

        // Registers the browser view with the main window so `Navigate(AppView.WebBrowser)` can
        // later switch to it.
        WindowManager.Instance.MainWindowViewModel.SetOrAddView(AppView.WebBrowser, Instance_m.BrowserView);
    }


    #region Initialization

    private void InitializeFunctionInvokeHandler()
    {
        // The close and navigate delegates let the handler, driven by page invokes, close the
        // window or switch views without knowing this class.
        FunctionInvokeHandler = new FunctionInvokeHandler();
        FunctionInvokeHandler.CloseWindowHandler = CloseWindowHandler;
        FunctionInvokeHandler.NavigateToViewHandler = NavigateToViewHandler;
    }


    #endregion



    //Public methods
    #region Browsing

    /// <summary>
    /// Browse asynchronously to autofill data in dalnenex given a connectioninfo object, json data and a custom invoker handler.
    /// </summary>
    /// <param name="connectionInfo"></param>
    /// <param name="jsonData"></param>
    /// <param name="customInvokerHandler"></param>
    /// <returns></returns>
    public async Task<BrowseResult> BrowseAsync(DalneNexConnectionInfo connectionInfo, string jsonData = "", CustomFunctionInvokeHandler customInvokerHandler = null, CancellationToken token = default)
    {
        ErrorHandler.LogError("Entering async browsing function...", ErrorLevel.INFO);

        try
        {
            // Runs `Browse` on a pool thread with `realDialog` false, so the wait uses the polling
            // path instead of `ShowDialog`. `Browse` catches its own errors and returns null, so
            // this catch sees only failures outside it.
            return await Task.Run(() =>
            {
                return Browse(connectionInfo, jsonData, customInvokerHandler, false);
            });
        }
        catch (Exception e)
        {
            ErrorHandler.HandleError(e);
            return null;
        }
        finally
        {
            ErrorHandler.LogError("Exiting async browsing function...", ErrorLevel.INFO);
        }
    }

    /// <summary>
    /// Browse to autofill data in dalnenex given a connectioninfo object, json data and a custom invoker handler.
    /// </summary>
    /// <param name="customInvokerHandler"></param>
    /// <returns></returns>
    public BrowseResult Browse(DalneNexConnectionInfo connectionInfo, string jsonData = "", CustomFunctionInvokeHandler customInvokerHandler = null, bool realDialog = true, bool base64AsParam = false)
    {
        ErrorHandler.LogError("Entering browsing function...", ErrorLevel.INFO);

        var hasError = false;

        // One window and one invoke handler serve every browse, so a second caller waits here
        // until the first session has read its result and cleared the handler state.
        Monitor.Enter(LockShowBrowserDialog);
        // Clears values left over from any earlier session before this session's custom handler is
        // attached.
        FunctionInvokeHandler.ResetValues();
        FunctionInvokeHandler.CustomFunctionInvokerHandler = customInvokerHandler;

        try
        {
            if (connectionInfo == null)
            {
                throw new ArgumentNullException(nameof(connectionInfo));
            }

            Info = connectionInfo;

            ErrorHandler.LogError("Starting browsing for " + CurrentFeatureKey + " feature.", ErrorLevel.INFO);

            // Disposed when the try block ends, so the culture for `connectionInfo.Language`
            // applies only during this session.
            using var cultureSettings = new CultureSettings(connectionInfo.Language);
            if (ShowInitErrors)
            {
                ShowInitErrors = false;

                // Remembers whether localization failed, for display once the window appears.
                ShowLocalizationFailedErrorMessage = cultureSettings.LocalizationFailed;

                // One-shot handler: it removes itself on the first visibility change and then
                // shows the pending warnings.
                MainWindowView.IsVisibleChanged += MainWindowViewOnIsVisibleChanged;
            }

            // Blocks until the browser window is closed or hidden; the page has filled the handler
            // by then.
            ShowBrowserDialog(connectionInfo, jsonData, realDialog, base64AsParam);

            // The result is built from what the page left in the handler: the data, the function
            // invoked, and whether a custom invoker was used.
            if (ResultHandler.TryGetResultFromData(FunctionInvokeHandler.Data, FunctionInvokeHandler.Function, FunctionInvokeHandler.HasCustomFunctionInvokerHandler, out BrowseResult result))
            {
                // Results already inserted while browsing need no further handling here.
                if (!result.InsertDuringBrowsing)
                {
                    // The handler's multi-insert flag is copied onto the result only when the
                    // connection allows multi-insert.
                    if (connectionInfo.AllowMultiInsert)
                    {
                        result.IsMultiInsert = FunctionInvokeHandler.IsMultiInsert;
                    }
                    // Single insert goes through `ResultHandler.HandleResult`; in multi-insert
                    // mode only product data, if any, is filled into fields.
                    if (!FunctionInvokeHandler.IsMultiInsert)
                    {
                        ResultHandler.HandleResult(connectionInfo, result);
                    }
                    else if (result != null && result.HasProductDatas)
                    {
                        ProductDataHandler.TryFillDataFields(result.ProductDataSet);
                    }
                }
                return result;
            }
            return null;
        }
        catch (Exception e)
        {
            ErrorHandler.HandleError(e);

            hasError = true;

            return null;
        }
        finally
        {
            // Resets again so no session data stays in the shared handler while another caller
            // waits for the lock.
            FunctionInvokeHandler.ResetValues();
            Monitor.Exit(LockShowBrowserDialog);

            // Runs after the lock is released. A window left open by a failed session is closed,
            // so the next caller's session is not blocked behind it.
            if (hasError && IsVisible)
            {
                CloseOrHideBrowserDialog();
            }
            ErrorHandler.LogError("Exiting browsing function...", ErrorLevel.INFO);
        }
    }

    #endregion

    #region Gui Actions

    private void ShowBrowserDialog(DalneNexConnectionInfo connectionInfo, string jsonData, bool realDialog = true, bool base64AsParam = false)
    {
        try
        {
            // Fills in the connection info before the URL is derived from it.
            ConnectionInfoHandler.CompleteDalneNexConnectionInfo(connectionInfo);

            var url = ConnectionInfoHandler.GetTargetUrl(connectionInfo);

            ShowBrowserDialog(url, connectionInfo, jsonData, realDialog, base64AsParam);
        }
        catch (MCCException)
        {
            // Exceptions that are already `MCCException` pass through unchanged; all others are
            // wrapped with the browse-failed resource code.
            throw;
        }
        catch (Exception e)
        {
            throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorFailedToBrowse, e);
        }
    }

    private void ShowBrowserDialog(string url, DalneNexConnectionInfo connInfo, string jsonData, bool realDialog = true, bool base64AsParam = false)
    {
        // There is one window and one invoke handler, so browsing sessions are serialized; Browse
        // already holds this lock for the whole session.
        lock (LockShowBrowserDialog)
        {
            try
            {
                // Switches the main window to the browser view before the session starts loading.
                MainWindowViewModel.Navigate(AppView.WebBrowser, false);

                //Add extInvoke eventHandler
                JSExtInvokeHandler browseHandler = FunctionInvokeHandler.OnFunctionInvoke;

                // Hooks the handler's invoke method to the page for this session;
                // `EndBrowsingSession` in the finally block removes it even if showing fails.
                BrowserViewModel.StartBrowsingSession(browseHandler, connInfo, url, jsonData, base64AsParam);

                if (realDialog)
                {
                    // The owner is set only for the modal path and cleared once `ShowDialog`
                    // returns after the window closes.
                    MainWindowView.ViewModel.TryInitOwner();

                    MainWindowView.ShowDialog();

                    MainWindowView.ViewModel.TryClearOwner();
                }
                else
                {
                    // ShowDialog() keeps the UI dispatcher thread busy, so it can't be used when browsing from a background thread
                    // that waits for the browser window to be closed - which leads to a deadlock.
                    // Instead, show the window in non-dialog mode and wait until it is closed again.
                    FakeMainWindowViewShowDialog();
                }
            }
            finally
            {
                //Remove extInvoke eventHandler
                BrowserViewModel.EndBrowsingSession();
            }
        }
    }

    // Shows the window non-modally and waits until it is no longer visible.
    private void FakeMainWindowViewShowDialog()
    {
        // If the window is already visible it is not shown again; the method only waits for it to
        // hide.
        if (!this.MainWindowView.IsVisible)
        {
            bool wait = true;

            DependencyPropertyChangedEventHandler handler = (o, args) =>
            {
                wait = false;
            };

            // The flag flips on the first visibility change after `Show`, which ends the 10 ms
            // polling loop.
            this.MainWindowView.IsVisibleChanged += handler;

            this.MainWindowView.Show();

            // Task.Delay(10).GetAwaiter().GetResult() releases the thread back to the OS scheduler between checks.
            while (wait)
            {
                Task.Delay(10).GetAwaiter().GetResult();
            }

            this.MainWindowView.IsVisibleChanged -= handler;
        }
        // Polls every 100 ms until the window is hidden, whether by a page close action, the user
        // or the error path.
        while (this.MainWindowView.IsVisible)
        {
            Task.Delay(100).GetAwaiter().GetResult();
        }
    }

    #endregion

    #region Event handlers

    //Action event handlers

    private void NavigateToViewHandler(AppView view)
    {
        MainWindowViewModel.Navigate(view, false);
    }

    private void CloseWindowHandler(ClosingActionType type)
    {
        // `CLOSE` and `HIDE` call `CloseOrHide` directly; `KEEPOPEN` goes through
        // `FreeDialogLock`, which reaches the same call. Any other value throws.
        switch (type)
        {
            case ClosingActionType.CLOSE:
            case ClosingActionType.HIDE:
                WindowManager.Instance.CloseOrHide();
                break;
            case ClosingActionType.KEEPOPEN:
                FreeDialogLock();
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }

    #endregion

    #region Window controls

    /// <summary>
    /// Close modal window while allowing to return from browse function.
    /// </summary>
    public void FreeDialogLock()
    {
        CloseOrHideBrowserDialog();
    }

    /// <summary>
    /// Close modal window and return from browse function.
    /// </summary>
    public void CloseOrHideBrowserDialog()
    {
        // Hiding or closing the window ends the wait in `ShowBrowserDialog`, so the pending
        // `Browse` call continues to read its result.
        WindowManager.Instance.CloseOrHide();
    }

    #endregion

    private void BrowserControlWindowLoaded(object sender, RoutedEventArgs routedEventArgs)
    {
        // Unsubscribes first so the warnings are shown for only one load.
        this.MainWindowView.Loaded -= BrowserControlWindowLoaded;

        ShowInitializationErrors();
    }

    private void MainWindowViewOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
        this.MainWindowView.IsVisibleChanged -= MainWindowViewOnIsVisibleChanged;

        ShowInitializationErrors();
    }

    /// <summary>
    /// Collects the pending warnings into one UI message and one log message, then reports them as
    /// a single warning.
    /// </summary>
    private void ShowInitializationErrors()
    {
        string uiMsg = null;
        string fileMsg = null;

        //CultureInfo
        if (ShowLocalizationFailedErrorMessage)
        {
            // Each flag is cleared when read, so each warning appears once.
            ShowLocalizationFailedErrorMessage = false;

            // Parts are joined with a space. With both warnings pending, the first gives "A" from
            // the empty start and the second makes it "A B".
            uiMsg = (uiMsg == null ? string.Empty : uiMsg + " ") + ResourceHandler.GetTextResourceUI(ResourceCode.WarningLocalizationFailed);
            fileMsg = (fileMsg == null ? string.Empty : fileMsg + " ") + ResourceHandler.GetTextResourceLog(ResourceCode.WarningLocalizationFailed);
        }

        //Clear cache on readonly path
        if (EssentialObjectsHandler.ShowClearCacheErrorMessage)
        {
            EssentialObjectsHandler.ShowClearCacheErrorMessage = false;

            uiMsg = (uiMsg == null ? string.Empty : uiMsg + " ") + ResourceHandler.GetTextResourceUI(ResourceCode.WarningCacheClearFailed);
            fileMsg = (fileMsg == null ? string.Empty : fileMsg + " ") + ResourceHandler.GetTextResourceLog(ResourceCode.WarningCacheClearFailed);
        }

        // Nothing is reported when neither warning was pending.
        if (uiMsg != null || fileMsg != null)
        {
            ErrorHandler.HandleError(ResourceCode.WarningDefault.GetErrorCode(), uiMsg, fileMsg, ErrorLevel.WARNING, false, MessageViewMethod.PreferInfoBar);
        }
    }

    /// <summary>
    /// Show a message (e.g. error/warning, infobar styled) in the main window if it is visible.
    /// <param name="msg">The message to show.</param>
    /// <param name="lvl">Defines the level of the given message.</param>
    /// </summary>
    public bool ShowMessage(string msg, ErrorLevel lvl)
    {
        // Shown only when the window exists, is initialized and visible; the return value tells
        // the caller whether it was displayed.
        if (MainWindowView != null && MainWindowView.IsInitialized && this.MainWindowView.IsVisible)
        {
            MainWindowViewModel.ShowMessage(msg, lvl);
            return true;
        }
        return false;
    }

    #region Singleton Management

    /// <summary>
    /// Static initializer, so the lock exists before the first `Instance` access regardless of
    /// where it is declared.
    /// </summary>
    private static object instanceLock = new object();

    #endregion
}
