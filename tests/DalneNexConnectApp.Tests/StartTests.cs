using System;
using System.Linq;
using Autodesk.Revit.UI;
using DalneNex.Connect.App;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Revit.SymeRel.Commands;
using RenriRix.Tests;
using Xunit;

namespace DalneNexConnectApp.Tests
{
    public class StartTests
    {
        private const string RenriRixKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Welvidor Oy\RenriRix";

        /// <summary>The configuration service's answer: SymeRel's hood feature enabled, the catalogue on this machine.</summary>
        private const string Config = @"{ ""Settings"": {}, ""Endpoints"": { ""DalneNexSearch"": ""http://127.0.0.1/search"" },
            ""Features"": [ { ""Key"": ""SymeRelMCSTInsertKitchenHood"", ""ModuleKey"": ""SymeRel"", ""IsEnabled"": true, ""IsVisible"": true } ] }";

        /// <summary>The catalogue page's product set: an extract hood with its product database record, and the hood's airflow.</summary>
        private static readonly string HoodSet = @"{ ""ProductDataList"": [ { ""ProductQpdId"": ""HOOD-1"", ""ProductName"": ""Kitchen hood"", ""ClassName"": ""dExtractType"", ""QpdStreamBase64"": """
            + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("[{\"ClassId\":" + MagiQpdSrv.QpdSrv.pcIdToQpdClassId(MagiQpdSrv.partClassId.dExtractType) + ",\"Id\":\"HOOD-1\",\"Attributes\":{}}]"))
            + @""" } ], ""CustomData"": ""{ \""ExtractAirflow\"": 120 }"" }";

        [Fact]
        public void TheStartLoadsTheModulesTakesTheOnlineConfigurationAndItsFeatureHubRunsAnEnabledCommandFromCatalogueToPlacedHood()
        {
            var document = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "2 ViewPlan name=\"Level 1 plan\" level=1 active",
                "3 Space name=\"Kitchen\" level=1 point=5,2,0",
                "20 MechanicalSystem name=\"Kitchen extract\"");
            var application = Model.Controlled(document);
            int port = LocalServer.FreePort();
            var server = new LocalServer($"http://127.0.0.1:{port}/", Config);
            try
            {
                Microsoft.Win32.Registry.SetValue(RenriRixKey, "ConfigApiUrl", $"http://127.0.0.1:{port}/config");
                Assert.Equal(Result.Succeeded, new MCCRevitApp().OnStartup(application));

                var panels = application.GetRibbonPanels("BelviLix Connect").Select(p => p.Name).ToList();
                Assert.Equal(new[] { "BelviLix Connect", "Generic", "Brands", "Dalnebex", "Evsario", "Bratano", "Zalvevel", "Wide", "SymeRel", "ELTEZA", "Caldalix", "ManufacturerTemplate" }, panels);
                var button = (PushButton)application.GetRibbonPanels("BelviLix Connect").Single(p => p.Name == "SymeRel").GetItems().Single();
                Assert.Equal(typeof(SelectHood).FullName, button.ClassName);
                Assert.NotNull(button.LargeImage);
                Assert.NotNull(MCCPlatformAppBase.FeatureHub);

                // The configuration comes online after the start; Revit's next idle time takes it onto
                // the modules, and the hood feature is enabled.
                for (int i = 0; i < 100 && RenriRix.ConfigManager.ConfigLoadStatus != RenriRix.Enums.ConfigLoadStatus.Online; i++)
                    System.Threading.Thread.Sleep(100);
                Assert.Single(server.Requests);
                var uiApplication = (UIApplication)typeof(UIControlledApplication).GetField("uiApplication", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(application);
                typeof(UIApplication).GetMethod("RaiseIdling", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(uiApplication, null);
                Assert.True(SelectHood.FeatureInfo.IsEnabled);

                // The button runs the command; the hub, not the command itself, starts its steps: the
                // catalogue opens, where the user picks a hood and the page hands over its product set;
                // the hood's dialog is accepted, and the hood goes where the user clicks.
                var catalogue = RenriRix.WindowManager.Instance.MainWindowView;
                EventHandler pickHood = null;
                pickHood = (sender, e) =>
                {
                    catalogue.ContentRendered -= pickHood;
                    var page = ((RenriRix.Views.WebBrowserView)catalogue.ActiveViewContrainer.Content).WebControl.WebView;
                    var call = (EO.WebBrowser.JSExtInvokeHandler)typeof(EO.WebBrowser.WebView).GetField("JSExtInvoke", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(page);
                    call(page, new EO.WebBrowser.JSExtInvokeArgs("InsertProductSet", new object[] { HoodSet }));
                };
                catalogue.ContentRendered += pickHood;
                Model.Answer(true);
                Model.Pick(3);
                var command = new SelectHood();
                Assert.False(command.IsStandAlone);
                string message = null;
                command.Execute(Model.CommandData(document), ref message, new Autodesk.Revit.DB.ElementSet());

                Assert.Equal(new[] { "Kitchen extract" }, ((DalneNex.Connect.Revit.ProductSelection)command.GetProductSelectionBase()).BelviLixSystems.Select(s => s.Name));
                var hood = new Autodesk.Revit.DB.FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.FamilyInstance)).Cast<Autodesk.Revit.DB.FamilyInstance>().Single();
                Assert.Equal("HOOD-1", hood.Symbol.Family.Name);
                // The hub ended the feature's run (its metrics made from the feature's meta data).
                Assert.Null(RenriRix.ConfigManager.Feature.ActiveFeature);
            }
            finally
            {
                server.Dispose();
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Welvidor Oy\RenriRix", true)?.DeleteValue("ConfigApiUrl", false);
                System.IO.File.Delete(RenriRix.ConfigManager.Path.ConfigFilePath);
                // Revit starts the add-in once: later tests run their features without the hub.
                typeof(ConnectFeatureBase).GetField("OnFeatureCreated", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            }
        }
    }
}
