/*
 * Hosts a web app inside a WPF browser control and connects it to the plugin. InitRuntime sets up
 * the shared worker process, license and engine once per process, then registers context-menu
 * commands. The Register and AddEventHandler methods attach script functions and download
 * handlers. Script calls reach WebAppJsExtInvokeHandler, which either stores the page object and
 * starts a one-shot timer that pushes the stored inputs into it, or passes inserted data to the
 * plugin's callback. The download handlers share the openFile flag, so a file is opened only when
 * the ShouldForceDownload, BeforeDownload and DownloadCompleted events see the same rule for one
 * download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Timers;
using System.Windows;
using EO.WebBrowser;
using EO.WebEngine;
using BelviLix.Plugins.Application.Browser;
using BelviLix.Plugins.Application.Cursor;
using BelviLix.Plugins.Application.EssentialObjects.License;
using BelviLix.Plugins.Models.CustomerData;

namespace BelviLix.Plugins.Application.ConnectionModule
{
    /// <summary>
    /// Wraps one browser control, while the runtime flag and application name are static and shared
    /// by every instance in the process.
    /// </summary>
    public class ExtensionView
    {
        /// <summary>
        /// Default name of the function called on the loaded page object when the timer fires; the
        /// constructors copy it into pluginInsertFunc.
        /// </summary>
        private const string PluginInsertFuncName = "MCPluginWebAppInsertProduct";
        /// <summary>
        /// Internal keys that tell the two script callbacks apart in webAppFunctions, whatever
        /// function name the page actually uses.
        /// </summary>
        private const string WebAppLoadedKey = "JsWebAppLoaded";
        private const string WebAppLoadedFunc = "MCPluginWebAppLoaded";
        private const string WebAppInsertKey = "JsWebAppInsert";
        private const string WebAppInsertFunc = "MCPluginInsertProduct";

        /// <summary>
        /// Static, so only the first instance to call InitRuntime sets up the worker process and
        /// license; ClearBrowserEngineCache resets it so the next InitRuntime runs again.
        /// </summary>
        private static bool browserRuntimeInitialized;
        /// <summary>
        /// Kept static for use as the message box caption in HandleUserCommand.
        /// </summary>
        private static string pluginApplicationName;

        private readonly string manufacturerName;
        private readonly string pluginAppName;
        private readonly string pluginVersion;
        private readonly string browserWpName;
        /// <summary>
        /// Four-part version of the assembly that defines MenuItem, used only by the copy-version
        /// command.
        /// </summary>
        private readonly string browserVersion = Assembly.GetAssembly(typeof(MenuItem)).GetName().Version.ToString(4);
        private readonly string pluginInsertFunc;
        /// <summary>
        /// Maps each custom command to the numeric id that CommandIds.RegisterUserCommand returned,
        /// so the menu can be built from it and clicks mapped back to a command.
        /// </summary>
        private readonly Dictionary<CustomCommand, int> customCommandsDictionary = new Dictionary<CustomCommand, int>();
        /// <summary>
        /// Pairs of internal key and script function name; the handler looks up a call by its
        /// function name to find which key it belongs to.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> webAppFunctions = new List<KeyValuePair<string, string>>();

        private readonly EO.Wpf.WebControl eoWebControl;
        private object[] webAppInputs;
        private Delegate insertCallBack;
        private bool clearBrowserCache;
        /// <summary>
        /// Set by WebViewShouldForceDownloadHandler and cleared by the later handlers;
        /// WebViewDownloadCompletedHandler opens a file only while it is true.
        /// </summary>
        private bool openFile;
        private Timer timer;
        /// <summary>
        /// Defaults to an empty settings object; the download handlers stop loading and show an
        /// error only if SetFileHandlerSettings is given null.
        /// </summary>
        private FileHandlerSettings fileHandlerSettings = new FileHandlerSettings();

        /// <summary>
        /// A call with five arguments binds to this overload rather than the optional-parameter
        /// one, and it applies the same default insert function name.
        /// </summary>
        public ExtensionView(EO.Wpf.WebControl eoWebControl, string manufacturerName, string pluginAppName,
            string pluginVersion, string browserWpName)
        {
            this.eoWebControl = eoWebControl;
            this.manufacturerName = manufacturerName;
            this.pluginAppName = pluginAppName;
            this.pluginVersion = pluginVersion;
            this.browserWpName = browserWpName;
            this.pluginInsertFunc = PluginInsertFuncName;
        }

        public ExtensionView(EO.Wpf.WebControl eoWebControl, string manufacturerName, string pluginAppName,
            string pluginVersion, string browserWpName, string pluginInsertFunc = PluginInsertFuncName)
        {
            this.eoWebControl = eoWebControl;
            this.manufacturerName = manufacturerName;
            this.pluginAppName = pluginAppName;
            this.pluginVersion = pluginVersion;
            this.browserWpName = browserWpName;
            this.pluginInsertFunc = pluginInsertFunc;
        }

        public bool ReInitialize { get; set; }

        private JSRealObject WebAppObject { get; set; }

        /// <summary>
        /// Splits a form body such as "a=1&amp;b=2" on '&amp;' and then on '=', giving
        /// ["a","1","b","2"], and pairs adjacent items into {a:1, b:2}. Values are not URL-decoded,
        /// and a repeated name makes Dictionary.Add throw.
        /// </summary>
        public static Dictionary<string, string> GetNamesAndValuesForPostRequest(string requestData)
        {
            string[] requestDataStrings =
                requestData.Split(new[] { "&" }, StringSplitOptions.RemoveEmptyEntries).SelectMany(str => str.Split('=')).ToArray();
            Dictionary<string, string> namesAndValues = new Dictionary<string, string>();
            for (int i = 0; i < requestDataStrings.Length; i += 2) namesAndValues.Add(requestDataStrings[i], requestDataStrings[i + 1]);
            return namesAndValues;
        }

        /// <summary>
        /// Does the clearing only if the user asked for it from the context menu; returns true so
        /// the caller knows the view needs to be set up again.
        /// </summary>
        public bool ClearBrowserEngineCache()
        {
            // Clearing the browser cache won't work properly while browser view is open.

            if (!clearBrowserCache) return false;
            clearBrowserCache = false;
            // Stops the engine so that its cache is released.
            eoWebControl.WebView.Engine.Stop(true);
            // Initialize runtime to be able to open the browser component again.
            browserRuntimeInitialized = false;
            // Tells the host that InitRuntime and the handler registration must run again before
            // the browser is used.
            ReInitialize = true;
            return true;
        }

        /// <summary>
        /// Must run before the context menu is shown, because WebViewBeforeContextMenu reads the
        /// command ids that AddCustomCommands stores.
        /// </summary>
        public void InitRuntime()
        {
            if (browserRuntimeInitialized) return;
            pluginApplicationName = pluginAppName;
            // The worker process executable goes to the temp folder, under the name given as
            // browserWpName.
            EO.Base.Runtime.InitWorkerProcessExecutable(Path.Combine(Path.GetTempPath(), browserWpName));
            // The license text is stored Base64 encoded and is decoded to UTF-8 before it is
            // registered with the browser runtime.
            EO.WebBrowser.Runtime.AddLicense(Encoding.UTF8.GetString(Convert.FromBase64String(EoLicense.GetLicense(2024))));

            // Set up engine options.
            eoWebControl.WebView.Engine = Engine.Create(Guid.NewGuid().ToString());
            EngineOptions engineOptions = eoWebControl.WebView.Engine.Options;
            // The cache lives under the common application data folder, in manufacturer\plugin,
            // with a trailing separator so the path is treated as a folder.
            engineOptions.CachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), manufacturerName,
                pluginAppName) + Path.DirectorySeparatorChar;
            AddCustomCommands();

            eoWebControl.WebView.BeforeContextMenu += WebViewBeforeContextMenu;
            eoWebControl.WebView.Command += WebViewContextMenuCommand;
            browserRuntimeInitialized = true;
        }

        /// <summary>
        /// Both register methods point their script function at the same handler; the stored key is
        /// what tells the calls apart afterwards.
        /// </summary>
        public void RegisterWebAppExtensionFunctionWebAppLoaded(string functionName = WebAppLoadedFunc)
        {
            webAppFunctions.Add(new KeyValuePair<string, string>(WebAppLoadedKey, functionName));
            eoWebControl.WebView.RegisterJSExtensionFunction(functionName, WebAppJsExtInvokeHandler);
        }

        public void RegisterWebAppExtensionFunctionWebInsert(string functionName = WebAppInsertFunc)
        {
            webAppFunctions.Add(new KeyValuePair<string, string>(WebAppInsertKey, functionName));
            eoWebControl.WebView.RegisterJSExtensionFunction(functionName, WebAppJsExtInvokeHandler);
        }

        public void AddEventHandlerWebAppExtInvoke()
        {
            eoWebControl.WebView.JSExtInvoke += WebAppJsExtInvokeHandler;
        }

        public void AddEventHandlerShouldForceDownload()
        {
            eoWebControl.WebView.ShouldForceDownload += WebViewShouldForceDownloadHandler;
        }

        public void AddEventHandlerDownloadCompleted()
        {
            eoWebControl.WebView.DownloadCompleted += WebViewDownloadCompletedHandler;
        }

        public void AddEventHandlerWebViewLoadFailed()
        {
            eoWebControl.WebView.LoadFailed += WebViewLoadFailedEventHandler;
        }

        public void AddEventHandlerNewWindow()
        {
            eoWebControl.WebView.NewWindow += WebViewNewWindowEventHandler;
        }

        public void AddEventHandlerBeforeDownload()
        {
            eoWebControl.WebView.BeforeDownload += WebViewBeforeDownloadHandler;
        }

        public void AddEventHandlersForFileHandling()
        {
            AddEventHandlerNewWindow();
            AddEventHandlerShouldForceDownload();
            AddEventHandlerBeforeDownload();
            AddEventHandlerDownloadCompleted();
        }

        public void SetWebAppInsert(Delegate handlerMethod)
        {
            insertCallBack = handlerMethod;
        }

        public void SetWebAppInputs(object[] webAppInputs)
        {
            this.webAppInputs = webAppInputs;
        }

        public void SetFileHandlerSettings(FileHandlerSettings settings)
        {
            fileHandlerSettings = settings;
        }

        /// <summary>
        /// Builds a POST request. For a UTF-8 form the content type becomes, for example,
        /// "application/x-www-form-urlencoded;charset=utf-8;". Each name and value is URL-encoded
        /// and written after a leading '&amp;', so {q:"x y"} gives the body "&amp;q=x+y".
        /// </summary>
        public Request GeneratePostRequest(string url, string contentType, string contentEncoding, Dictionary<string, string> namesAndValues)
        {
            string contentTypeStr = contentType;
            if (contentEncoding.Equals("UTF-8")) contentTypeStr += ";charset=utf-8;";
            Request request = new Request(url)
            {
                Method = "POST",
                ContentType = contentTypeStr,
                ContentEncoding = contentEncoding
            };

            // Create byte array of POST data.
            byte[] postDataByteArray = new byte[4000]; // 4000 bytes is (more than enough) maximum required length.
            // Only form-encoded bodies are filled from namesAndValues; for any other content type
            // the buffer is set as the raw data unchanged.
            if (contentType.Equals("application/x-www-form-urlencoded"))
            {
                if (contentEncoding.Equals("UTF-8"))
                {
                    byte[] andByteArr = Encoding.UTF8.GetBytes("&");
                    byte[] equalsByteArr = Encoding.UTF8.GetBytes("=");

                    // Write position in the fixed buffer; each Array.Copy places bytes here and
                    // then moves it forward by the number of bytes copied.
                    int copyIndex = 0;
                    foreach (KeyValuePair<string, string> keyValuePair in namesAndValues)
                    {
                        Array.Copy(andByteArr, 0, postDataByteArray, copyIndex, andByteArr.Length);
                        copyIndex += andByteArr.Length;

                        byte[] nameByteArr = Encoding.UTF8.GetBytes(keyValuePair.Key);
                        byte[] encodedNameBytes = WebUtility.UrlEncodeToBytes(nameByteArr, 0, nameByteArr.Length);
                        Array.Copy(encodedNameBytes, 0, postDataByteArray, copyIndex, encodedNameBytes.Length);
                        copyIndex += encodedNameBytes.Length;

                        Array.Copy(equalsByteArr, 0, postDataByteArray, copyIndex, equalsByteArr.Length);
                        copyIndex += equalsByteArr.Length;

                        byte[] valueByteArr = Encoding.UTF8.GetBytes(keyValuePair.Value);
                        byte[] encodedValueBytes = WebUtility.UrlEncodeToBytes(valueByteArr, 0, valueByteArr.Length);
                        Array.Copy(encodedValueBytes, 0, postDataByteArray, copyIndex, encodedValueBytes.Length);
                        copyIndex += encodedValueBytes.Length;
                    }

                    // Remove empty bytes (from the array) resulting from the fact that the required array length is not known in advance.
                    postDataByteArray = postDataByteArray.Where(b => b != 0).ToArray();
                }
                else
                {
                    // For encodings other than UTF-8, names and values are joined without
                    // URL-encoding and turned into ASCII bytes, so characters outside ASCII become
                    // '?'.
                    string namesAndValuesStr = string.Empty;
                    foreach (KeyValuePair<string, string> keyValuePair in namesAndValues)
                    {
                        namesAndValuesStr += "&";
                        namesAndValuesStr += keyValuePair.Key;
                        namesAndValuesStr += "=";
                        namesAndValuesStr += keyValuePair.Value;
                    }
                    postDataByteArray = Encoding.ASCII.GetBytes(namesAndValuesStr);
                }
            }

            request.PostData.SetRawData(postDataByteArray);
            return request;
        }

        public void LoadRequest(Request request)
        {
            eoWebControl.WebView.LoadRequest(request);
        }
        
        /// <summary>
        /// Blocks under a wait cursor while the engine downloads to a file, then reads the file
        /// with the given encoding and deletes it. Any failure returns an empty string, and
        /// errorCode stays ERR_OTHER unless the engine gave a result.
        /// </summary>
        public string DownloadWithResult(string url, Encoding encoding, out ErrorCode errorCode) 
        {
            errorCode = ErrorCode.ERR_OTHER;
            try
            {
                // An empty URL returns an empty string with errorCode still ERR_OTHER.
                if (string.IsNullOrEmpty(url)) return string.Empty;
                DownloadResult result;
                using (new CursorWait())
                {
                    result = eoWebControl.WebView.DownloadWithResult(url, null); // Multiple secs.
                }
                errorCode = result.ErrorCode;
                if (errorCode != ErrorCode.OK) return string.Empty;
                string downloadedDataString = File.ReadAllText(result.FileName, encoding);
                File.Delete(result.FileName);
                return downloadedDataString;
            }
            catch 
            {
                return string.Empty;
            }
        }

        public void EmptyPage()
        {
            // Replaces the current page with a minimal empty document.
            eoWebControl.WebView.LoadHtml(@"<!DOCTYPE html><HTML></HTML>");
        }

        /// <summary>
        /// Called by the page's registered script functions. The loaded callback stores the page
        /// object and starts the timer; the insert callback passes (true, first argument as string)
        /// to the plugin. An unknown name or any error passes (false, "") instead.
        /// </summary>
        private void WebAppJsExtInvokeHandler(object sender, JSExtInvokeArgs e)
        {
            try
            {
                // For a name that is not registered, Find returns a default pair whose Key is
                // null, which falls through to the default case and throws.
                string name = webAppFunctions.Find(kvp => kvp.Value.Equals(e.FunctionName)).Key;
                switch (name)
                {
                    case WebAppLoadedKey:
                        WebAppObject = (JSRealObject) ((object[]) e.Arguments)[0];
                        SetTimer();
                        break;
                    case WebAppInsertKey:
                        // The second argument is null when the first script argument is not a
                        // string, because of the as cast.
                        insertCallBack.DynamicInvoke(new object[] { true, ((object[])e.Arguments)[0] as string });
                        break;
                    default:
                        throw new Exception($"Unknown event function name: {e.FunctionName}.");
                }
            }
            catch (Exception)
            {
                insertCallBack.DynamicInvoke(new object[] { false, string.Empty });
            }
        }

        private void WebViewLoadFailedEventHandler(object sender, LoadFailedEventArgs e)
        {
            e.UseDefaultMessage();
        }

        /// <summary>
        /// Decides whether a response becomes a download. A NotAllowed type is not forced, so it is
        /// handled as usual, and openFile records whether the finished download should be opened.
        /// </summary>
        private void WebViewShouldForceDownloadHandler(object sender, ShouldForceDownloadEventArgs e)
        {
            if (fileHandlerSettings == null)
            {
                MessageBox.Show("Error: File handler settings not specified by the plugin.", pluginAppName,
                    MessageBoxButton.OK, MessageBoxImage.Error);
                eoWebControl.WebView.StopLoad();
                return;
            }

            switch (fileHandlerSettings.GetRule(e.MimeType))
            {
                case FileRule.OpenInDefaultReader:
                    e.ForceDownload = true;
                    openFile = true;
                    break;
                case FileRule.NotAllowed:
                    openFile = false;
                    break;
                case FileRule.Save:
                default:
                    e.ForceDownload = true;
                    openFile = false;
                    break;
            }
        }

        /// <summary>
        /// Sets where the download is saved. For OpenInDefaultReader the file goes silently into
        /// the application temp folder, with its extension taken from the registry, so "report.bin"
        /// with ".pdf" registered becomes "report.pdf". With no registered extension the user is
        /// asked instead and the file will not be opened.
        /// </summary>
        private void WebViewBeforeDownloadHandler(object sender, BeforeDownloadEventArgs e)
        {
            if (fileHandlerSettings == null)
            {
                MessageBox.Show("Error: File handler settings not specified by the plugin.", pluginAppName,
                    MessageBoxButton.OK, MessageBoxImage.Error);
                eoWebControl.WebView.StopLoad();
                return;
            }

            switch (fileHandlerSettings.GetRule(e.Item.MimeType))
            {
                case FileRule.OpenInDefaultReader:
                    string registeredExtension = GetRegisteredExtension(e.Item.MimeType);
                    if (string.IsNullOrEmpty(registeredExtension))
                    {
                        openFile = false;
                        e.ShowDialog = true;
                        break;
                    }
                    string fileName = Path.GetFileName(e.FilePath);
                    if (!string.Equals(Path.GetExtension(fileName), registeredExtension, StringComparison.OrdinalIgnoreCase))
                        fileName = Path.ChangeExtension(fileName, registeredExtension);
                    e.ShowDialog = false;
                    e.FilePath = Path.Combine(CustomerSpecificData.GetApplicationTempFilePath(""), fileName);
                    break;
                case FileRule.NotAllowed:
                    break;
                case FileRule.Save:
                default:
                    e.ShowDialog = true;
                    break;
            }
        }

        /// <summary>
        /// Opens the file only when ShouldForceDownload asked for it, the rule is still
        /// OpenInDefaultReader and the saved file's extension matches the registered one. The flag
        /// is cleared first so a later download is not opened by mistake.
        /// </summary>
        private void WebViewDownloadCompletedHandler(object sender, DownloadEventArgs e)
        {
            if (!openFile) return;
            openFile = false;
            DownloadItem downloadItem = e.Item;
            if (fileHandlerSettings == null ||
                fileHandlerSettings.GetRule(downloadItem.MimeType) != FileRule.OpenInDefaultReader) return;
            string registeredExtension = GetRegisteredExtension(downloadItem.MimeType);
            if (string.IsNullOrEmpty(registeredExtension) ||
                !string.Equals(Path.GetExtension(downloadItem.FullPath), registeredExtension, StringComparison.OrdinalIgnoreCase)) return;
            // Starts the file by its path, so Windows opens it with whatever program is associated
            // with its extension.
            System.Diagnostics.Process.Start(downloadItem.FullPath);
        }

        /// <summary>
        /// Looks up the Extension value for a MIME type under HKCR\MIME\Database\Content Type. For
        /// "application/pdf; charset=x" it uses "application/pdf". It returns null if the key or
        /// value is missing, the value has no leading dot, or the registry read throws.
        /// </summary>
        private static string GetRegisteredExtension(string mimeType)
        {
            if (string.IsNullOrEmpty(mimeType)) return null;
            string contentType = mimeType.Split(';')[0].Trim();
            if (contentType.Length == 0) return null;
            try
            {
                using (Microsoft.Win32.RegistryKey key =
                    Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"MIME\Database\Content Type\" + contentType, false))
                {
                    string extension = key?.GetValue("Extension") as string;
                    return string.IsNullOrEmpty(extension) || !extension.StartsWith(".") ? null : extension;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the URL of any popup into this same view instead of opening a new window.
        /// </summary>
        private void WebViewNewWindowEventHandler(object sender, NewWindowEventArgs e)
        {
            Request request = new Request(e.TargetUrl);
            eoWebControl.WebView.LoadRequest(request);
        }

        /// <summary>
        /// Replaces the engine's menu items with just the two custom commands, using the ids that
        /// AddCustomCommands registered.
        /// </summary>
        private void WebViewBeforeContextMenu(object sender, BeforeContextMenuEventArgs eventArgs)
        {
            eventArgs.Menu.Items.Clear();
            eventArgs.Menu.Items.Add(new MenuItem("Clear cache", customCommandsDictionary[CustomCommand.ClearCache]));
            eventArgs.Menu.Items.Add(new MenuItem("Copy URL", customCommandsDictionary[CustomCommand.CopyUrl]));
        }

        private void AddCustomCommands()
        {
            // Custom commands are used for handling context menu clearing and inserting of new items.
            CustomCommand[] commands =
                { CustomCommand.ClearCache, CustomCommand.CopyUrl };
            foreach (CustomCommand command in commands)
            {
                // The engine assigns each command's id, so ids are looked up in the dictionary
                // rather than fixed in code.
                int commandId = CommandIds.RegisterUserCommand(command.ToString());
                customCommandsDictionary.Add(command, commandId);
            }
        }

        /// <summary>
        /// Handles the user's own commands here. The listed built-in ids are left for the engine to
        /// run, and every other built-in command is marked handled, so the engine does nothing for
        /// it.
        /// </summary>
        private void WebViewContextMenuCommand(object sender, CommandEventArgs eventArgs)
        {
            int commandId = eventArgs.CommandId;
            if (CommandIds.IsUserCommand(commandId))
            {
                HandleUserCommand(commandId);
                eventArgs.Handled = true;
            }
            else
                switch (commandId)
                {
                    case 102:
                    case 103:
                    case 110:
                    case 111:
                    case 112:
                    case 113:
                    case 114:
                    case 116:
                    case 131:
                        break;
                    default:
                        eventArgs.Handled = true;
                        break;
                }
        }

        private void HandleUserCommand(int commandId)
        {
            // A zero id is ignored; otherwise an id that is not in the dictionary maps to the
            // enum's default value through FirstOrDefault.
            if (commandId == 0) return;
            CustomCommand command =
                customCommandsDictionary.FirstOrDefault(kvp => kvp.Value == commandId).Key;
            switch (command)
            {
                case CustomCommand.CopyBrowserVersion:
                    Clipboard.SetText($"Essential Objects browser version {browserVersion}");
                    break;
                case CustomCommand.ClearCache:
                    // Clearing cache immediately won't work properly.
                    clearBrowserCache = true;
                    MessageBox.Show("Plugin browser cache will be cleared right after this browser view is closed.",
                        pluginApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
                    break;
                case CustomCommand.CopyUrl:
                    Clipboard.SetText(eoWebControl.WebView.Url);
                    break;
                default:
                    throw new NotImplementedException($"Unknown browser context menu command ({commandId}).");
            }
        }

        /// <summary>
        /// Fires once, 500 ms after the page reported it was loaded, and calls the page's insert
        /// function with the inputs set by SetWebAppInputs. Nothing happens if no page object has
        /// been stored.
        /// </summary>
        private void WebAppLoadedTimerEvent(object sender, ElapsedEventArgs e)
        {
            WebAppObject?.InvokeFunction(pluginInsertFunc, 
                webAppInputs);
        }

        private void SetTimer()
        {
            // AutoReset false makes this a one-shot timer; each loaded callback creates a new
            // timer in place of the old one.
            timer = new Timer(500);
            timer.Elapsed += WebAppLoadedTimerEvent;
            timer.AutoReset = false;
            timer.Enabled = true;
        }
    }
}
