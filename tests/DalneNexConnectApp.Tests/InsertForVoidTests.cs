using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.McRevClient;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Revit;
using DalneNex.Connect.Revit.ELTEZA.Commands;
using Xunit;

namespace DalneNexConnectApp.Tests
{
    /// <summary>ELTEZA's insert for a void needs BelviLix: its API access, granted when both add-ins run in one session of the runner; then the product chosen goes onto the provision.</summary>
    public class InsertForVoidTests
    {
        private static readonly System.Reflection.PropertyInfo RuntimeInitialized = typeof(RenriRix.ConfigManager).GetProperty(nameof(RenriRix.ConfigManager.RuntimeInitialized));

        /// <summary>A session of the runner; each is a Revit process of its own, whose Connect start sets up the controller's runtime anew.</summary>
        private static string Runner(params string[] args)
        {
            RuntimeInitialized.SetValue(null, false);
            ResetHub();
            for (int i = 0; i < args.Length && args[i].EndsWith(".addin"); i++)
                args[i] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, args[i]);
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { RevitHost.Program.Main(args); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        /// <summary>The product selection's start of InsertForVoid, as its first step runs it.</summary>
        private static bool SelectionStarts()
        {
            var document = Model.Load(File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "void-provision.txt")));
            var command = new InsertForVoid();
            return command.GetProductSelectionBase().Initialize(Model.CommandData(document));
        }

        /// <summary>The last runner session's Revit, as Connect's start was given it.</summary>
        private static UIApplication Session() =>
            (UIApplication)typeof(UIControlledApplication).GetField("uiApplication", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(MCCRevitUtils.Application);

        private static void ResetHub() =>
            typeof(ConnectFeatureBase).GetField("OnFeatureCreated", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);

        private const string RenriRixKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Welvidor Oy\RenriRix";
        private const string AccountKey = @"SOFTWARE\Welvidor Oy\DalneNex Connect\Account";

        /// <summary>The catalogue page (not in the code base) as the user works it: it reads the provision it is given and hands over a circular
        /// fire stop product for it, whose family the product service sends; the page keeps the token it was opened with.</summary>
        private static void ChooseCircularProduct(System.Windows.Window catalogue, Action<string> token)
        {
            var page = ((RenriRix.Views.WebBrowserView)((RenriRix.MainWindowView)catalogue).ActiveViewContrainer.Content).WebControl.WebView;
            var call = (EO.WebBrowser.JSExtInvokeHandler)typeof(EO.WebBrowser.WebView).GetField("JSExtInvoke", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(page);
            var ask = new EO.WebBrowser.JSExtInvokeArgs("GetOperationData", new object[0]);
            call(page, ask);
            var provision = (string)Newtonsoft.Json.Linq.JArray.Parse((string)ask.ReturnValue)[0]["UniqueId"];
            token((string)Newtonsoft.Json.Linq.JObject.Parse(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(page.Url.Substring(page.Url.LastIndexOf('/') + 1))))["token"]);
            var products = "[{\"UniqueId\":\"" + provision + "\",\"ProductCode\":\"CIRC-125\",\"IsMepProduct\":true,\"IsValidCircular\":true,\"Size\":{\"DiameterOuterMm\":125,\"DiameterInnerMm\":100,\"LengthMm\":300}}]";
            call(page, new EO.WebBrowser.JSExtInvokeArgs("InsertProductSet", new object[] { Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                CustomData = products,
                ProductDataList = new[] { new { ProductCode = "CIRC-125", ProductRef = "CIRC-125", CustomData = products } }
            }) }));
        }

        /// <summary>The product service's family download: a zip of the product's family file.</summary>
        private static byte[] FamilyZip()
        {
            var zip = new MemoryStream();
            using (var archive = new System.IO.Compression.ZipArchive(zip, System.IO.Compression.ZipArchiveMode.Create, true))
            using (var writer = new StreamWriter(archive.CreateEntry("CIRC-125.rfa").Open()))
                writer.Write("category=OST_GenericModel");
            return zip.ToArray();
        }

        [Fact]
        public void InsertForVoidAsksForTheDocumentSourceAgainAfterTheFirstAskIsCancelled()
        {
            var model = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "void-provision.txt");
            int port = RenriRix.Tests.LocalServer.FreePort();
            var temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "InsertForVoidTests-" + Guid.NewGuid().ToString("N"))).FullName;
            var config = new RenriRix.Tests.LocalServer($"http://127.0.0.1:{port}/", @"{ ""Settings"": {}, ""Endpoints"": {},
                ""Features"": [ { ""Key"": ""HILTIMCSTInsertForVoid"", ""ModuleKey"": ""ELTEZA"", ""IsEnabled"": true, ""IsVisible"": true } ] }");
            try
            {
                // A new Revit session (BelviLix starts once a process): the user cancels the document source form, show-again
                // left unticked, then clicks the button again.
                using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Welvidor Oy\RenriRix"))
                {
                    key.SetValue("ConfigApiUrl", $"http://127.0.0.1:{port}/config");
                    key.Flush();
                }
                string Built(string part, string file) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory.Replace(Path.Combine("tests", "DalneNexConnectApp.Tests"), part), file);
                string command = typeof(InsertForVoid).FullName;
                var start = new System.Diagnostics.ProcessStartInfo("mono", string.Join(" ", new[] { Built(Path.Combine("stubs", "RevitHost"), "RevitHost.exe"),
                    Built("033_WelvidorBelviLix", "WelvidorBelviLix.addin"), Built("034_DalneNexConnectApp", "DalneNexConnectApp.addin"), "--model", model,
                    "--command", command, "--select", "20", "--dialog", "cancel", "--command", command, "--select", "20", "--dialog", "ok" }.Select(a => "\"" + a + "\""))) { UseShellExecute = false, RedirectStandardOutput = true };
                // the session's own temporary folder, where Connect keeps the configuration it was served
                start.EnvironmentVariables["TMPDIR"] = temp;
                var runner = System.Diagnostics.Process.Start(start);
                var output = runner.StandardOutput.ReadToEnd();
                runner.WaitForExit();
                Assert.Contains("Document source selection: cancel", output);
                Assert.Contains("Document source selection: ok", output);
            }
            finally
            {
                config.Dispose();
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Welvidor Oy\RenriRix", true)?.DeleteValue("ConfigApiUrl", false);
                Directory.Delete(temp, true);
            }
        }

        [Fact]
        public void InsertForVoidIsRefusedWithoutBelviLixAndWithBothAddInsLoadedPlacesAProvisionProductOnTheProvision()
        {
            var model = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "void-provision.txt");
            var access = typeof(McRevApiClient).GetProperty(nameof(McRevApiClient.ApiAccess));
            var runtimeInitialized = RenriRix.ConfigManager.RuntimeInitialized;
            int port = RenriRix.Tests.LocalServer.FreePort(), accountPort = RenriRix.Tests.LocalServer.FreePort(), productPort = RenriRix.Tests.LocalServer.FreePort();
            var config = new RenriRix.Tests.LocalServer($"http://127.0.0.1:{port}/", @"{ ""Settings"": {}, ""Endpoints"": { ""DalneNexSearch"": ""http://127.0.0.1/search"", ""QpdApi"": ""http://127.0.0.1:" + productPort + @"/"" },
                ""Features"": [ { ""Key"": ""HILTIMCSTInsertForVoid"", ""ModuleKey"": ""ELTEZA"", ""IsEnabled"": true, ""IsVisible"": true },
                    { ""Key"": ""HILTIMCSTInsert"", ""ModuleKey"": ""ELTEZA"", ""IsEnabled"": true, ""IsVisible"": true } ] }");
            var accounts = new AccountService.AccountServer($"http://127.0.0.1:{accountPort}/", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.json"));
            var productService = new System.Net.HttpListener();
            try
            {
                // The Connect add-in alone: no API access; its start initialises the ELTEZA module.
                access.SetValue(null, null);
                Runner("DalneNexConnectApp.addin", "--command", typeof(InsertForVoid).FullName, "--model", model);
                Assert.False(McRevApiClient.ApiAccessGranted);
                Assert.False(SelectionStarts());

                // Both add-ins in one session, the configuration served, the user's cloud account set: the user has the provision
                // selected, clicks the button, takes the current model in the document source form, picks the duct through the
                // provision and chooses a circular fire stop product in the catalogue: the product goes onto the provision.
                Microsoft.Win32.Registry.SetValue(RenriRixKey, "ConfigApiUrl", $"http://127.0.0.1:{port}/config");
                accounts.Start();
                var account = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(AccountKey);
                account.SetValue("LoginApi", $"http://127.0.0.1:{accountPort}/connect/token");
                account.SetValue("AccessItemApi", $"http://127.0.0.1:{accountPort}/api/accessitems");
                account.SetValue("RoleApi", $"http://127.0.0.1:{accountPort}/api/projectmember/{{projectId}}/rights");
                account.SetValue("ClientCredentials", "dGVzdC1jbGllbnQ6c2VjcmV0");
                account.SetValue("User", "designer@example.com");
                account.SetValue("Password", "pass-123");
                productService.Prefixes.Add($"http://127.0.0.1:{productPort}/");
                productService.Start();
                var family = FamilyZip();
                System.Threading.Tasks.Task.Run(() =>
                {
                    try { while (true) { var c = productService.GetContext(); c.Response.OutputStream.Write(family, 0, family.Length); c.Response.Close(); } }
                    catch (Exception) { }
                });
                string token = null;
                ((System.Collections.Generic.Queue<Action<System.Windows.Window>>)typeof(System.Windows.Window).GetField("UserActions").GetValue(null)).Enqueue(w => ChooseCircularProduct(w, t => token = t));
                var output = Runner("WelvidorBelviLix.addin", "DalneNexConnectApp.addin", "--command", typeof(InsertForVoid).FullName, "--model", model,
                    "--select", "20", "--pick", "30", "--dialog", "ok");

                Assert.Contains("OnStartup Welvidor.BelviLix.BelviLixforRevit", output);
                Assert.True(McRevApiClient.ApiAccessGranted, output);
                Assert.Equal(5, new DalneNex.Connect.Revit.Product.BelviLixAPIAccessWrapper(McRevApiClient.ApiAccess).ApiVersion.Major);
                // The catalogue was opened with the token of the user's sign-in.
                Assert.Contains("designer@example.com", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(token.Split('.')[1] + "==".Substring(0, (4 - token.Split('.')[1].Length % 4) % 4))));
                Assert.Contains("dialog: ELTEZA BelviLix Connect Selection Tool 1.0.0 - Document source selection: ok", output);
                Assert.Contains("1 product inserted to project.", output);
                Assert.Contains("Result: Succeeded", output);
                var placed = new FilteredElementCollector(Session().ActiveUIDocument.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(i => i.Symbol.Name == "CIRC-125");
                Assert.Equal("ELTEZA - Circular", placed.Symbol.Family.Name);
                Assert.True(new XYZ(3, 4, 9).IsAlmostEqualTo(((LocationPoint)placed.Location).Point));

                // Insert, with the provision the duct runs through selected, does the same without asking for the duct.
                ((System.Collections.Generic.Queue<Action<System.Windows.Window>>)typeof(System.Windows.Window).GetField("UserActions").GetValue(null)).Enqueue(w => ChooseCircularProduct(w, t => token = t));
                output = Runner("WelvidorBelviLix.addin", "DalneNexConnectApp.addin", "--command", typeof(Insert).FullName, "--model", model, "--select", "20");
                Assert.Contains("1 product inserted to project.", output);
                placed = new FilteredElementCollector(Session().ActiveUIDocument.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(i => i.Symbol.Name == "CIRC-125");
                Assert.True(new XYZ(3, 4, 9).IsAlmostEqualTo(((LocationPoint)placed.Location).Point));

                // README's runner line as the user runs it, from the build folders (the controller loaded from the first add-in's):
                // with the password refused the user is told, and the catalogue opens without its token.
                account.SetValue("Password", "wrong");
                account.Flush();
                string Built(string part, string file) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory.Replace(Path.Combine("tests", "DalneNexConnectApp.Tests"), part), file);
                var runner = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", string.Join(" ", new[] { Built(Path.Combine("stubs", "RevitHost"), "RevitHost.exe"),
                    Built("033_WelvidorBelviLix", "WelvidorBelviLix.addin"), Built("034_DalneNexConnectApp", "DalneNexConnectApp.addin"), "--command", typeof(InsertForVoid).FullName,
                    "--model", model, "--select", "20", "--pick", "30", "--dialog", "ok" }.Select(a => "\"" + a + "\""))) { UseShellExecute = false, RedirectStandardOutput = true });
                output = runner.StandardOutput.ReadToEnd();
                runner.WaitForExit();
                Assert.Contains("message box: BelviLix Connect 1.0.0: Error get token failed.", output);
                Assert.DoesNotContain("Error failed to browse", output);
                Assert.Contains("dialog: BelviLix Connect 1.0.0: Cancel", output);
            }
            finally
            {
                config.Dispose();
                accounts.Dispose();
                productService.Close();
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Welvidor Oy\RenriRix", true)?.DeleteValue("ConfigApiUrl", false);
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(AccountKey, false);
                File.Delete(RenriRix.ConfigManager.Path.ConfigFilePath);
                access.SetValue(null, null);
                RuntimeInitialized.SetValue(null, runtimeInitialized);
                // Revit starts the add-ins once: later tests run their features without the hub.
                ResetHub();
            }
        }
    }
}
