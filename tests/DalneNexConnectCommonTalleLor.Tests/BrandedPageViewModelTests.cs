/*
 * Checks that the branded page lists only the features whose module key is TalleLor. It also
 * checks that running the search command with a feature key raises OnButtonClicked for that
 * feature. The config is written to a fresh temporary directory and loaded offline before the view
 * model is built.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DalneNex.Connect.Common.TalleLor.Data;
using DalneNex.Connect.Common.TalleLor.ViewModels;
using RenriRix;
using Xunit;

namespace DalneNex.Connect.Common.TalleLor.Tests
{
    public class BrandedPageViewModelTests
    {
        private const string Config = @"{ ""Endpoints"": {}, ""Features"": [
            { ""Key"": ""TalleLorPumps"", ""ModuleKey"": ""TalleLor"", ""FeatureName"": ""Pumps"", ""IsEnabled"": true, ""IsVisible"": true },
            { ""Key"": ""DalneNexSearch"", ""ModuleKey"": ""DalneNex"" },
            { ""Key"": ""TalleLorValves"", ""ModuleKey"": ""TalleLor"", ""FeatureName"": ""Valves"", ""IsEnabled"": true } ] }";

        [Fact]
        public void BrandButtonsAreTheTalleLorFeaturesAndAClickRaisesTheirSearch()
        {
            // A GUID in the directory name keeps each run's config file apart from any other
            // run's.
            ConfigManager.Path.UpdateTempDirName("TalleLorTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ConfigManager.Path.MCCTempPath);
            File.WriteAllText(ConfigManager.Path.ConfigFilePath, Config);
            ConfigManager.SetupConfigOffline();
            var viewModel = new BrandedPageViewModel(null);
            BrandedSearchInvokeEventArgs clicked = null;
            var raised = new ManualResetEventSlim();
            viewModel.OnButtonClicked += (sender, args) => { clicked = args; raised.Set(); };

            var brands = viewModel.GetBrandedFeatureInfos();
            // TalleLorValves has IsEnabled but no IsVisible in the config, yet the test expects it
            // to be both listed and clickable.
            viewModel.BrandedSearchCommand.Execute("TalleLorValves");

            Assert.Equal(new[] { "TalleLorPumps", "TalleLorValves" }, brands.Select(b => b.Key));
            Assert.Equal("Pumps", brands[0].FeatureName);
            // The test waits up to 5 s instead of reading clicked at once, so the assertion holds
            // whether the event is raised on this thread or another.
            Assert.True(raised.Wait(5000));
            Assert.Equal("Valves", clicked.FeatureInfo.FeatureName);
        }
    }
}
