/*
 * Hosts an EO WebControl for browsing sessions: the constructor wires the engine and event
 * handlers, registers custom commands and installs keyboard shortcuts. StartBrowsingSession builds
 * the start URL, unless the connection info is custom, by serializing the connection info
 * (optionally merged with extra JSON) to Base64 and appending it as the last path segment or as a
 * query. It then loads that URL with a custom User-Agent and post data and attaches the JS invoke
 * handler, while EndBrowsingSession clears the page and detaches that handler. The event handlers
 * log navigation, send main-frame navigation to other domains and new-window targets to the
 * default browser, map console messages to error levels, and mark most built-in commands handled.
 * UpdateTokenIfRequired reads the Base64 segment back from a URL and swaps in a fresh token when
 * it still carries the last one used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using EO.Base;
using EO.WebBrowser;
using RenriRix.Data;
using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Factories;
using RenriRix.Handlers;
using RenriRix.Interfaces;
using RenriRix.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ArgumentOutOfRangeException = System.ArgumentOutOfRangeException;
using WebControl = EO.Wpf.WebControl;

namespace RenriRix.ViewModels
{
    public class WebBrowserViewModel : ViewModelBase
    {
        /// <summary>
        /// Length above which StartBrowsingSession only logs a warning; the URL is still loaded.
        /// </summary>
        private const int UrlMaxLengthInEO = 2000;
        /// <summary>
        /// Command id shared by the context menu's reload item and the reload shortcuts in
        /// CreateShortcuts.
        /// </summary>
        private const int ReloadCommandId = 102;
        /// <summary>
        /// Force-reload id, the one named id that WebViewOnCommand lets through to the browser
        /// unhandled.
        /// </summary>
        private const int ForceReloadCommandId = 103;
        private Dispatcher Dispatcher { get; set; }
        private WebControl EOControl { get; set; }

        /// <summary>
        /// Read live from the web view, so it reflects the page currently shown rather than the
        /// start URL passed in.
        /// </summary>
        protected string Url => EOControl.WebView.Url;
        /// <summary>
        /// Set per session in StartBrowsingSession; while false, UpdateTokenIfRequired returns URLs
        /// unchanged.
        /// </summary>
        protected bool IsBelviLixUser { get; set; }
        protected ITokenProvider Authenticator;
        protected bool hasActiveSession;

        /// <summary>
        /// Kept so EndBrowsingSession can detach the same delegate that StartBrowsingSession
        /// attached.
        /// </summary>
        private JSExtInvokeHandler functionInvokeHandler;

        /// <summary>
        /// Version and folder of the assembly holding EO's MenuItem, computed once per instance and
        /// copied to the clipboard by custom commands.
        /// </summary>
        protected string EODLLVersionStr { get; } = AssemblyUtils.GetVersionStr(Assembly.GetAssembly(typeof(MenuItem)));
        protected string EODLLDirPath { get; } = AssemblyUtils.GetAssemblyDirectory(Assembly.GetAssembly(typeof(MenuItem)));

        /// <summary>
        /// Token last put into or read from a session URL; UpdateTokenIfRequired compares against
        /// it to decide whether a new one is needed.
        /// </summary>
        private string lastTokenUsed;

        private Dictionary<CustomCommand, int> CustomCommandCodesDictionary_m;
        /// <summary>
        /// Maps each registered custom command to the id returned by CommandIds, created on first
        /// access.
        /// </summary>
        private Dictionary<CustomCommand, int> CustomCommandCodesDictionary
        {
            get
            {
                if (CustomCommandCodesDictionary_m == null)
                {
                    CustomCommandCodesDictionary_m = new Dictionary<CustomCommand, int>();
                }
                return CustomCommandCodesDictionary_m;
            }
        }

        public WebBrowserViewModel(Dispatcher dispatcher, WebControl eoCtrl) : base(dispatcher)
        {
            Dispatcher = dispatcher;
            EOControl = eoCtrl;

            // The provider reference is taken once at construction and used for every later token
            // request.
            Authenticator = DalneNexAuthenticationHandler.Authenticator;

            InitEOControl();
            AddCustomCommands();
            CreateShortcuts();
        }

        private void InitEOControl()
        {
            //Set web browser engine
            EOControl.WebView.Engine = BrowserManager.EOEngine;

            //Enable restart web browser engine if it is crashed
            EOControl.WebView.Engine.AllowRestart = true;

            //Disable file drag & drop HTML5 feature
            EOControl.AllowDrop = false;
            EOControl.WebView.AllowDropLoad = false;

            //Attach EO events
            EOControl.WebView.NewWindow += WebViewOnNewWindow;
            EOControl.WebView.BeforeNavigate += WebViewOnBeforeNavigate;
            EOControl.WebView.UrlChanged += WebViewOnUrlChanged;
            EOControl.WebView.Command += WebViewOnCommand;
            EOControl.WebView.BeforeContextMenu += WebViewOnBeforeContextMenu;
            EOControl.WebView.LoadCompleted += WebViewOnLoadCompleted;
            EOControl.WebView.LoadFailed += WebViewOnLoadFailed;
            EOControl.WebView.ConsoleMessage += WebViewOnConsoleMessage;
            EOControl.WebView.CertificateError += WebViewOnCertificateError;
        }

        /// <summary>
        /// Ignored while hasActiveSession is true. For custom connection info the given URL is
        /// loaded as is; otherwise IsBelviLixUser is refreshed and, for such users, a fresh token
        /// is stored in connInfo and in lastTokenUsed before serialization.
        /// </summary>
        public void StartBrowsingSession(JSExtInvokeHandler invokeHandler, DalneNexConnectionInfo connInfo, string url, string json = "", bool base64AsParam = false)
        {
            if(hasActiveSession){
                return;
            }
            
            var loadUrl = url;
            if (!connInfo.IsCustom)
            {
                //Update connection info and refresh token
                IsBelviLixUser = connInfo.IsBelviLixUser();
                if (IsBelviLixUser)
                {
                    connInfo.Token = Authenticator.GetToken();
                    lastTokenUsed = connInfo.Token;
                }

                var urlBuilder = new AngularUriBuilder(url);
                string connectParams = JsonConvert.SerializeObject(connInfo);
                if (!string.IsNullOrWhiteSpace(json))
                {
                    // Properties from the extra JSON are merged into the connection info, with
                    // arrays unioned and scalar values from the JSON replacing existing ones; for
                    // example roles ["a"] merged with ["a","b"] gives ["a","b"].
                    JObject connectObject = JObject.FromObject(connInfo);
                    JObject jsonObject = JObject.Parse(json);
                    connectObject.Merge(jsonObject, new JsonMergeSettings{
                        MergeArrayHandling = MergeArrayHandling.Union
                    });
                    connectParams = JsonConvert.SerializeObject(connectObject);
                }
                string base64Params;
                // With base64AsParam the encoded text becomes a connectParams query value,
                // otherwise a bare path segment; UpdateTokenIfRequired reads the text after the
                // last slash as Base64, which matches the bare form.
                if (base64AsParam)
                {
                    base64Params = "?connectParams=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(connectParams));
                }
                else
                {
                    base64Params = Convert.ToBase64String(Encoding.UTF8.GetBytes(connectParams));
                }

                loadUrl = urlBuilder.ToString();
                loadUrl += loadUrl.EndsWith("/") ? base64Params : "/" + base64Params;
            }

            // Over-long URLs are only logged; navigation still proceeds.
            if (loadUrl.Length > UrlMaxLengthInEO)
            {
                ErrorHandler.LogError(
                    MCCExceptionFactory.CreateMCCException(ResourceCode.WarningUrlMaxLengthExceeded,
                        $"({loadUrl.Length} > {UrlMaxLengthInEO})",
                        $"URL length ({loadUrl.Length}) exceeds the maximum length of {UrlMaxLengthInEO} character (Chrome/Chromium/EO)."
                    )
                );
            }
            
            //Load DalneNex content
            var request = new Request(loadUrl);
            // The User-Agent header carries the controller version taken from the connection info.
            request.Headers.Set("User-Agent", $"RenriRix {connInfo.ControllerVersion}");

            // Each raw post-data entry is appended to the request's post data in list order; a
            // null or empty list adds nothing.
            if (connInfo.PostDatas != null && connInfo.PostDatas.Count > 0)
            {
                foreach (var postData in connInfo.PostDatas)
                {
                    request.PostData.Add(new PostDataItem(postData.Raw));
                }
            }
            
            //We can navigate to a url
            string proxyInformation = ConfigManager.Proxy.UseProxy ? $" through proxy: '{(ConfigManager.Proxy.ActiveProxyInfo.TryGetFullAddress(out var fullAddress) ? fullAddress : "?")}'" : string.Empty;
            ErrorHandler.LogError("Navigating to: '" + loadUrl + "'" + proxyInformation, ErrorLevel.INFO);
            // LoadRequest returns a task whose completion only logs its error code; this method
            // does not wait for it.
            NavigationTask task = EOControl.WebView.LoadRequest(request);
            task.OnDone(()=>{
                ErrorHandler.LogError($"Navigation result {task.ErrorCode}.", ErrorLevel.INFO);
            }, false);
            
            // The handler is stored before being attached so that EndBrowsingSession can remove
            // exactly this delegate.
            functionInvokeHandler = invokeHandler;
            EOControl.WebView.JSExtInvoke += functionInvokeHandler;
        }

        public void EndBrowsingSession()
        {
            // The page is blanked first, then the JS handler attached by StartBrowsingSession is
            // removed.
            ClearPage();
            EOControl.WebView.JSExtInvoke -= functionInvokeHandler;
        }

        /// <summary>
        /// Replaces whatever menu EO would show with a single reload item that uses
        /// ReloadCommandId.
        /// </summary>
        private void WebViewOnBeforeContextMenu(object sender, BeforeContextMenuEventArgs beforeContextMenuEventArgs)
        {
            //Ensure default context menu
            beforeContextMenuEventArgs.Menu.Items.Clear();
            beforeContextMenuEventArgs.Menu.Items.Add(new MenuItem(Resources.BrowserReload, ReloadCommandId));
        }

        private void WebViewOnCommand(object sender, CommandEventArgs commandEventArgs)
        {
            // Ids registered through CommandIds go to WebViewOnCustomCommand and never reach the
            // switch below.
            if (CommandIds.IsUserCommand(commandEventArgs.CommandId))
            {
                WebViewOnCustomCommand(sender, commandEventArgs);
                return;
            }

            // Only the listed ids return without changes; every other built-in id, ReloadCommandId
            // included, is marked handled below.
            switch (commandEventArgs.CommandId)
            {
                //Let these commands through to the browser
                case ForceReloadCommandId:
                case 110:
                case 111:
                case 112:
                case 113:
                case 114:
                case 131:
                    return;
            }

            commandEventArgs.Handled = true;
        }

        private void WebViewOnCustomCommand(object sender, CommandEventArgs commandEventArgs)
        {
            // Id zero is ignored before any dictionary lookup.
            if (commandEventArgs.CommandId == 0)
            {
                return;
            }
            
            // Reverse lookup by value; when no entry matches, FirstOrDefault yields a default pair
            // whose Key is the default CustomCommand value, which then reaches the Unknown or
            // default case.
            var commandCode = CustomCommandCodesDictionary.FirstOrDefault(kvp => kvp.Value == commandEventArgs.CommandId);
            switch (commandCode.Key)
            {
                case CustomCommand.CopyURL:
                    Clipboard.SetText(Url);
                    commandEventArgs.Handled = true;
                    break;
                case CustomCommand.NavigateToUrlFromClipboard:
                    try
                    {
                        // The clipboard text must parse as an absolute Uri; on failure a warning
                        // goes to the info bar instead, and Handled is left unset in both
                        // outcomes.
                        EOControl.WebView.Url = new Uri(Clipboard.GetText()).ToString();
                    }
                    catch (Exception)
                    {
                        ErrorHandler.HandleError(ResourceCode.ErrorDefault.GetErrorCode(), "Clipboard value is not a valid URL!", ErrorLevel.WARNING, false, MessageViewMethod.ForceInfoBar);
                    }
                    break;
                case CustomCommand.CopyEODLLVersion:
                    Clipboard.SetText(EODLLVersionStr);
                    commandEventArgs.Handled = true;
                    break;
                case CustomCommand.CopyEODLLDirectoryPath:
                    Clipboard.SetText(EODLLDirPath);
                    commandEventArgs.Handled = true;
                    break;
                case CustomCommand.CopyRunDirectoryPath:
                    Clipboard.SetText(AssemblyInfoHandler.AssemblyDirectory);
                    commandEventArgs.Handled = true;
                    break;
                case CustomCommand.CopyTempDirectoryPath:
                    Clipboard.SetText(ConfigManager.Path.MCCTempPath);
                    commandEventArgs.Handled = true;
                    break;
                case CustomCommand.Unknown:
                    // An id with no matching command throws rather than being ignored.
                    throw new NotImplementedException($"Command {commandEventArgs.CommandId} is not listed.");
                default:
                    throw new NotImplementedException($"Unhandled command {commandCode.ToString()}.");
            }
        }

        private void WebViewOnUrlChanged(object sender, EventArgs eventArgs)
        {
            // Runs on each URL change: logs the address now in the view, then runs the
            // connectivity check.
            string url = EOControl.WebView.Url;
            ErrorHandler.LogError("Navigating to: " + url, ErrorLevel.INFO);

            ConnectWebUtils.CheckAndWarnIfInternetConnectionIsNotWorking();
        }

        private void WebViewOnLoadCompleted(object sender, LoadCompletedEventArgs loadCompletedEventArgs)
        {
            ErrorHandler.LogError(
                $"Load completed with result: HTTP {loadCompletedEventArgs.HttpStatusCode}"
                , ErrorLevel.INFO);
        }

        private void WebViewOnLoadFailed(object sender, LoadFailedEventArgs loadFailedEventArgs)
        {
            //Specify internal error message to show InfoBar
            loadFailedEventArgs.UseDefaultMessage();

            //Use custom InfoBar error view instead of default load error view from EO.Webbrowser
            loadFailedEventArgs.ShouldShowError = false;

            //Do not show anything when navigation was stopped explicitly (when reload/stop called though UI element)
            if ((int) loadFailedEventArgs.ErrorCode != -3)
            {
                // The page-load warning is raised only when the connectivity check returns false;
                // the text includes the error code's name, its number and EO's message.
                if (!ConnectWebUtils.CheckAndWarnIfInternetConnectionIsNotWorking())
                {
                    string extraInfo = $"({loadFailedEventArgs.ErrorCode.ToString()} {((int) loadFailedEventArgs.ErrorCode).ToString()}: {loadFailedEventArgs.ErrorMessage})";
                    ErrorHandler.HandleError(MCCExceptionFactory.CreateMCCException(ResourceCode.WarningPageLoadFailed,
                        extraInfo, loadFailedEventArgs.ErrorMessage));
                }
            }
        }

        private void WebViewOnBeforeNavigate(object sender, BeforeNavigateEventArgs beforeNavigateEventArgs)
        {
            //Ignore sub-frame navigations
            if (!beforeNavigateEventArgs.IsMainFrame)
            {
                return;
            }

            //Cancel any navigation to unsupported or not valid domains
            if (!string.IsNullOrEmpty(beforeNavigateEventArgs.NewUrl) && !beforeNavigateEventArgs.NewUrl.StartsWith(@"about:blank") && !ConnectWebUtils.IsValidConnectUrl(beforeNavigateEventArgs.NewUrl))
            {
                // Empty URLs and about:blank pass through; any other main-frame target that
                // IsValidConnectUrl rejects is cancelled here and handed to the system browser.
                ErrorHandler.LogError("Navigation to not supported domain blocked, opening in default web browser instead...", ErrorLevel.INFO);
                beforeNavigateEventArgs.Cancel = true;
                WebBrowserUtils.TryLaunchInDefaultBrowser(beforeNavigateEventArgs.NewUrl);
            }
        }
        
        private void WebViewOnNewWindow(object sender, NewWindowEventArgs newWindowEventArgs)
        {
            //New Window event registered here should just come from Application hyperlinks that trying to open in a new window
            //Application's user cannot trigger new window request in other ways since control is implemented by EO WebBrowser
            //Always treat this event as it was intended to open new window, and cancel open in controller and redirect to browser
            ErrorHandler.LogError("New window popup request blocked, opening in default web browser instead...", ErrorLevel.INFO);
            // Only the target URL from the event is used; it is passed to the default browser.
            WebBrowserUtils.TryLaunchInDefaultBrowser(newWindowEventArgs.TargetUrl);
        }

        private void WebViewOnConsoleMessage(object sender, ConsoleMessageEventArgs consoleMessageEventArgs)
        {
            string errorMessage =
                $"{"An error occurred on EO Web Browser context."} Type='{consoleMessageEventArgs.Type.ToString()}' Severity='{consoleMessageEventArgs.Severity.ToString()}' Source='{consoleMessageEventArgs.Source}' Line='{consoleMessageEventArgs.LineNumber.ToString()}' Message='{consoleMessageEventArgs.Message}'";
            
            // The EO severity is converted to ErrorLevel and selects the matching resource code;
            // FATAL or any other level throws ArgumentOutOfRangeException.
            ErrorLevel severity = consoleMessageEventArgs.Severity.ToErrorLevel();
            ResourceCode consoleErrorCode;
            switch (severity)
            {
                case ErrorLevel.INFO:
                    consoleErrorCode = ResourceCode.InfoOnBrowserConsole;
                    break;                
                case ErrorLevel.WARNING:
                    consoleErrorCode = ResourceCode.WarningOnBrowserConsole;
                    break;
                case ErrorLevel.ERROR:
                    consoleErrorCode = ResourceCode.ErrorOnBrowserConsole;
                    break;
                // ReSharper disable once RedundantCaseLabel
                case ErrorLevel.FATAL:
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Messages whose ErrorLevel compares at or above the configured threshold are shown to
            // the user with the console text appended; lower ones are only logged with the full
            // detail string.
            if (severity>=ConfigManager.ShowWebErrorLevel)
            {
                ErrorHandler.HandleError(ResourceHandler.GetErrorCode(consoleErrorCode),
                    ResourceHandler.GetTextResourceUI(consoleErrorCode) + " " + consoleMessageEventArgs.Message, errorMessage,
                    severity, false);
            }
            else
            {
                ErrorHandler.LogError(MCCExceptionFactory.CreateMCCException(consoleErrorCode, errorMessage));
            }
        }

        private void WebViewOnCertificateError(object sender, CertificateErrorEventArgs certificateErrorEventArgs)
        {
            // Only logged; the event arguments are left unchanged.
            ErrorHandler.LogError($"A certificate error occurred! (Url='{certificateErrorEventArgs.Url}')", ErrorLevel.ERROR);
        }

        private void AddCustomCommands()
        {
            foreach (CustomCommand customCommand in new CustomCommand[0])
            {
                // Each command is registered under its enum name, and the returned id is stored
                // for the reverse lookup in WebViewOnCustomCommand.
                int customCommandCode = CommandIds.RegisterUserCommand(customCommand.ToString());
                CustomCommandCodesDictionary.Add(customCommand, customCommandCode);
            }
        }

        private void CreateShortcuts()
        {
            // Replaces the view's whole shortcut set: two bindings to ReloadCommandId and three to
            // ForceReloadCommandId, with the boolean arguments choosing modifier keys as EO's
            // Shortcut defines them.
            EOControl.WebView.Shortcuts = new Shortcut[] {
                new Shortcut(ReloadCommandId, KeyCode.F5),                                //Reload
                new Shortcut(ReloadCommandId, KeyCode.R, true),                            //Reload
                new Shortcut(ForceReloadCommandId, KeyCode.F5, true),                            //Force reload
                new Shortcut(ForceReloadCommandId, KeyCode.F5, false,false,true),                //Force reload
                new Shortcut(ForceReloadCommandId, KeyCode.R, true,false,true),                      //Force reload
            };
        }

        /// <summary>
        /// Wraps UpdateTokenIfRequired; on any exception, such as a last segment that is not Base64
        /// or not valid JSON, it logs a warning, sets url to null and returns false.
        /// </summary>
        public bool TryUpdateTokenIfRequired(ref string url)
        {
            try
            {
                url = UpdateTokenIfRequired(url);
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError("Updating authentication token failed. " + ex, ErrorLevel.WARNING);
                url = null;
                return false;
            }
        }

        /// <summary>
        /// Generates a new token from the authenticator if the url has the same connect information as the last url
        /// </summary>
        /// <returns>The url with the connect information with the new token</returns>
        public string UpdateTokenIfRequired(string url)
        {
            if (!IsBelviLixUser)
            {
                return url;
            }

            int encodedStringStartIndex = url.LastIndexOf('/') + 1;
            
            //EO can encode/decode automatically only in special characters, Base64 is failing in many cases
            //Instead have to manually convert and mimic Angular's btoa/atob automatic conversion functions
            string base64CodedConnectInfo = url.Substring(url.LastIndexOf('/') + 1);
            // Decoded as UTF-8, matching how StartBrowsingSession encoded the JSON.
            string codedConnectInfo = Encoding.UTF8.GetString(Convert.FromBase64String(base64CodedConnectInfo));
            
            var connInfo = JsonConvert.DeserializeObject<DalneNexConnectionInfo>(codedConnectInfo);

            // A new token is fetched only when the URL still carries the token last used; a URL
            // carrying some other token is returned unchanged, but that token becomes
            // lastTokenUsed.
            if (connInfo.Token == lastTokenUsed)
            {
                connInfo.Token = Authenticator.GetToken();

                string base64ConnInfo = JsonConvert.SerializeObject(connInfo);
                base64CodedConnectInfo = Convert.ToBase64String(Encoding.UTF8.GetBytes(base64ConnInfo));
                
                url = url.Substring(0, encodedStringStartIndex) + base64CodedConnectInfo;
            }

            lastTokenUsed = connInfo.Token;
            return url;
        }

        /// <summary>
        /// Clears the current web view context, unbind any image and stops current request
        /// </summary>
        private void ClearPage()
        {
            // Loading a minimal empty document replaces whatever page the view was showing.
            EOControl.WebView.LoadHtml("<!DOCTYPE html><HTML></HTML>");
            
            ErrorHandler.LogError("Web page cleared.", ErrorLevel.INFO);
        }
    }
}
