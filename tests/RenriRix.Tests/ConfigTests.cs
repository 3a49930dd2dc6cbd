/*
 * Checks that ConfigManager first loads its configuration from the URL stored in the registry,
 * sending language and market area with the request. Once the server is gone, it must reload the
 * same settings from the file that the online load left behind. The fresh temp directory name
 * keeps any file from an earlier run from being found offline.
 */
using System.Linq;
using Microsoft.Win32;
using RenriRix.Data;
using RenriRix.Data.Config;
using RenriRix.Enums;
using Xunit;

namespace RenriRix.Tests
{
    public class ConfigTests
    {
        private const string Config = @"{ ""Settings"": { ""ShowWebErrorLevel"": 2 },
            ""Endpoints"": { ""DalneNexSearch"": ""http://127.0.0.1/search"", ""DalneNexHelp"": ""http://127.0.0.1/help"" },
            ""Features"": [ { ""Key"": ""DalneNexSearch"", ""IsEnabled"": true, ""IsVisible"": true },
                            { ""Key"": ""TalleLorSearch"", ""HelpKey"": ""TalleLorHelp"", ""IsEnabled"": true } ] }";

        [Fact]
        public void ConfigLoadsFromLocalEndpointThenFromItsFileOffline()
        {
            ConfigManager.Path.UpdateTempDirName("RenriRixTests-" + System.Guid.NewGuid().ToString("N"));
            int port = LocalServer.FreePort();
            using (var server = new LocalServer($"http://127.0.0.1:{port}/", Config))
            {
                // Writing under HKEY_LOCAL_MACHINE needs rights to that key; the URL points at the
                // LocalServer just started, on the port picked above.
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Welvidor Oy\RenriRix", "ConfigApiUrl", $"http://127.0.0.1:{port}/config");

                ConfigManager.SetupConfig(new ConfigParameter { Language = "fi-FI", MarketArea = "FI" });

                Assert.Equal(ConfigLoadStatus.Online, ConfigManager.ConfigLoadStatus);
                // Single also asserts that setup made exactly one request.
                Assert.Contains("lang=fi-FI", server.Requests.Single());
                Assert.Contains("area=FI", server.Requests.Single());
            }
            // These reads happen after the server is disposed, so they come from the configuration
            // already held in memory.
            Assert.Equal(new[] { "DalneNexSearch", "TalleLorSearch" }, ConfigManager.Feature.GetFeatures<FeatureData>().Select(f => f.Key));
            Assert.Equal("http://127.0.0.1/search", ConfigManager.Endpoint.GetUrl(DalneNexUrl.DalneNexSearch));
            // DalneNexSearch has no HelpKey, yet its help URL resolves to the DalneNexHelp
            // endpoint.
            Assert.Equal("http://127.0.0.1/help", ConfigManager.Endpoint.GetFeatureHelpUrl("DalneNexSearch"));

            ConfigManager.SetupConfigOffline();

            Assert.Equal(ConfigLoadStatus.Offline, ConfigManager.ConfigLoadStatus);
            // False here means the saved file was read rather than built-in fallback values; the
            // lower-case key below shows GetFeature lookups ignore case.
            Assert.False(ConfigManager.Loader.UseConfigFallbackValues);
            Assert.Equal("TalleLorHelp", ConfigManager.Feature.GetFeature("talleLorSearch").HelpKey);
        }
    }
}
