/*
 * Runs the whole Revit host program once with a configuration served from a local HTTP server. It
 * shows that a feature enabled only by that configuration is let through in the same run. The
 * registry points RenriRix at the local server, the runtime-initialised flag is reset so the
 * configuration is fetched again, and console output is captured to find the dialog the command
 * opens. Everything changed is restored in the finally block before the assertions.
 */
using System;
using System.IO;
using DalneNex.Connect.Common.Data;
using RenriRix.Tests;
using DalneNex.Connect.Revit.SymeRel.Commands;
using Xunit;

namespace DalneNexConnectApp.Tests
{
    /// <summary>The runner is idle before the command as Revit is, so the configuration that comes online after the start reaches the command of the same run.</summary>
    public class RunIdleTests
    {
        private const string RenriRixKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Welvidor Oy\RenriRix";

        /// <summary>
        /// Served configuration: one endpoint, and the SymeRel hood feature enabled and visible.
        /// </summary>
        private const string Config = @"{ ""Settings"": {}, ""Endpoints"": { ""DalneNexSearch"": ""http://127.0.0.1/search"" },
            ""Features"": [ { ""Key"": ""SymeRelMCSTInsertKitchenHood"", ""ModuleKey"": ""SymeRel"", ""IsEnabled"": true, ""IsVisible"": true } ] }";

        [Fact]
        public void AFeatureEnabledByTheServedConfigurationRunsInTheSameRun()
        {
            int port = LocalServer.FreePort();
            var server = new LocalServer($"http://127.0.0.1:{port}/", Config);
            var runtimeInitialized = RenriRix.ConfigManager.RuntimeInitialized;
            var initialized = typeof(RenriRix.ConfigManager).GetProperty(nameof(RenriRix.ConfigManager.RuntimeInitialized));
            var output = new StringWriter();
            var console = Console.Out;
            try
            {
                Microsoft.Win32.Registry.SetValue(RenriRixKey, "ConfigApiUrl", $"http://127.0.0.1:{port}/config");
                // False makes the configuration manager initialise again in this run; the saved
                // value is restored afterwards.
                initialized.SetValue(null, false);
                Console.SetOut(output);
                RevitHost.Program.Main(new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalneNexConnectApp.addin"),
                    "--command", typeof(SelectHood).FullName, "--model", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "void-provision.txt") });
            }
            finally
            {
                Console.SetOut(console);
                server.Dispose();
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Welvidor Oy\RenriRix", true)?.DeleteValue("ConfigApiUrl", false);
                // Removes the configuration file written during the run.
                File.Delete(RenriRix.ConfigManager.Path.ConfigFilePath);
                initialized.SetValue(null, runtimeInitialized);
                // Clears the static OnFeatureCreated event, so handlers attached in this run do
                // not stay attached.
                typeof(ConnectFeatureBase).GetField("OnFeatureCreated", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            }
            // The command was let through: its catalogue window opened (closed here, as no one answers it).
            Assert.True(SelectHood.FeatureInfo.IsEnabled, output.ToString());
            Assert.Contains("dialog: BelviLix Connect", output.ToString());
        }
    }
}
