using System.Diagnostics;
using System;
using Microsoft.Win32;

namespace RenriRix.Utils
{
    /// <summary>
    /// Provides utility methods for working with web browsers.
    /// </summary>
    public static class WebBrowserUtils
    {
        /// <summary>
        /// Tries to launch the specified URL in the default browser.
        /// </summary>
        /// <param name="url">The URL to be launched.</param>
        /// <param name="launchFeature">The feature data for launching the URL.</param>
        /// <returns>True if the URL is successfully launched; otherwise, false.</returns>
        internal static bool TryLaunchInDefaultBrowser(string url, Data.FeatureData launchFeature)
        {
            // Disposing the handler at the end of the method happens after Status is set on every
            // path, including the catch.
            using var ch = new Handlers.ControllerFeatureHandler(launchFeature);

            // bypass the 'SupportedApplicationsForFilesFactory' and ignore the 'WebFile.IsPreferedApplicationSet'.
            // https://learn.microsoft.com/en-us/dotnet/api/system.diagnostics.process.start
            // https://learn.microsoft.com/en-us/dotnet/api/system.diagnostics.processstartinfo.useshellexecute
            try
            {
                bool r = LaunchInDefaultBrowser(url);

                // LaunchInDefaultBrowser returns false without throwing when the shell start
                // fails.
                ch.Status = r ? Enums.FunctionEndStatus.Success : Enums.FunctionEndStatus.Failed;
            }
            catch (Exception ex)
            {
                ch.Status = Enums.FunctionEndStatus.Failed;

                Handlers.ErrorHandler.HandleError(Factories.MCCExceptionFactory.CreateMCCException(Enums.ResourceCode.WarningFailedToOpenDefaultWebBrowser, ex));
            }

            // PartialSuccess also counts as launched, though only Success or Failed is assigned in
            // this method.
            return ch.Status == Enums.FunctionEndStatus.Success || ch.Status == Enums.FunctionEndStatus.PartialSuccess;
        }

        /// <summary>
        /// Tries to launch the specified URL in the default web browser.
        /// </summary>
        /// <param name="url">The URL to launch.</param>
        /// <returns>True if the URL was successfully launched; otherwise, false.</returns>
        public static bool TryLaunchInDefaultBrowser(string url)
        {
            bool r = true;
            try
            {
                r = LaunchInDefaultBrowser(url);
            }
            catch (Exception ex)
            {
                r = false;
                Handlers.ErrorHandler.HandleError(Factories.MCCExceptionFactory.CreateMCCException(Enums.ResourceCode.WarningFailedToOpenDefaultWebBrowser, ex));
            }
            return r;
        }

        private static bool LaunchInDefaultBrowser(string url)
        {
            // An empty URL or one starting with "about:blank" is rejected by throwing, so callers
            // report it through the error handler instead of opening a blank page.
            if (string.IsNullOrEmpty(url) || url.StartsWith("about:blank"))
                throw new ArgumentNullException(nameof(url));

            // bypass the 'SupportedApplicationsForFilesFactory' and ignore the 'WebFile.IsPreferedApplicationSet'.
            // https://learn.microsoft.com/en-us/dotnet/api/system.diagnostics.process.start
            // https://learn.microsoft.com/en-us/dotnet/api/system.diagnostics.processstartinfo.useshellexecute
            Handlers.ErrorHandler.ShowInfoBar(Enums.ResourceCode.InfoOpenDefaultBrowser);
            // The URL is logged at INFO level before the launch is attempted, so it appears in the
            // log even when opening fails.
            Handlers.ErrorHandler.LogError($"The link to be opened in default web browser is: {url}.", Enums.ErrorLevel.INFO);

            bool b = TryOpenInDefaultWebBrowser(url, out var process);

            if (b && process is not null)
            {
                // Only a process handed back by the shell can be brought forward; a browser that
                // reuses an existing instance may give none.
                ProcessUtils.BringProcessToFront(process);
            }

            return b;
        }


        private static bool TryOpenInDefaultWebBrowser(string url, out Process? process)
        {
            bool started = false;
            try
            {
                // UseShellExecute lets the shell pick the handler registered for the URL scheme
                // rather than starting it as an executable.
                process = Process.Start(new ProcessStartInfo(url)
                {
                    UseShellExecute = true
                });
                started = true;
            }
            catch (Exception ex)
            {
                process = null;
                Handlers.ErrorHandler.LogError(ex);
            }

            // A null process still counts as success when the shell start did not throw, since the
            // shell may have handed the URL to a running browser.
            return started;
        }

        private static bool TryOpenInInternetExplorer(string url, out Process? process)
        {
            try
            {
                process = Process.Start("IExplore.exe", url);
            }
            catch (Exception ex)
            {
                process = null;
                Handlers.ErrorHandler.LogError(ex);
            }

            return process is not null;
        }

        private static bool TryOpenInEdge(string url, out Process? process)
        {
            try
            {
                process = Process.Start("microsoft-edge:" + url);

                if (process is null)
                {
                    foreach (var p in Process.GetProcessesByName("MicrosoftEdgeCP"))
                    {
                        // Keeps the most recently started Edge content process when the protocol
                        // launch returns none.
                        if (process is null || p.StartTime > process.StartTime)
                        {
                            process = p;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                process = null;
                Handlers.ErrorHandler.LogError(ex);
            }

            return process is not null;
        }
        [Obsolete("doesn't recognize Edge")]
        public static string GetSystemDefaultBrowser()
        {
            var name = string.Empty;
            RegistryKey? regKey = null;

            try
            {
                regKey = Registry.ClassesRoot.OpenSubKey("HTTP\\shell\\open\\command", false); //get default browser
                name = (regKey!.GetValue(null) as string)!.ToLower().Replace("\"", "");

                // The registry command often holds arguments after the executable path; everything
                // past the last ".exe" is cut off.
                if (!name.EndsWith("exe"))
                    name = name.Substring(0, name.LastIndexOf(".exe") + 4);
            }
            catch (Exception ex)
            {
                Handlers.ErrorHandler.LogError(ex);
            }
            finally //close used regkey
            {
                if (regKey is not null) regKey.Close();
            }

            return name;
        }
    }
}
