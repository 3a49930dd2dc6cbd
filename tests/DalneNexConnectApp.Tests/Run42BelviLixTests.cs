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
    public class Run42BelviLixTests
    {
        private static readonly System.Reflection.PropertyInfo RuntimeInitialized = typeof(RenriRix.ConfigManager).GetProperty(nameof(RenriRix.ConfigManager.RuntimeInitialized));

        /// <summary>A session of the runner; each is a Revit process of its own, whose Connect start sets up the controller's runtime anew.</summary>
        private static string Runner(params string[] args)
        {
            RuntimeInitialized.SetValue(null, false);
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
            var document = Model.Load(File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "m42-void.txt")));
            var command = new InsertForVoid();
            return command.GetProductSelectionBase().Initialize(Model.CommandData(document));
        }

        /// <summary>The user's answer to the document source dialog: the current model, OK.</summary>
        private static void TakeCurrentModel(object sender, EventArgs e)
        {
            foreach (var form in System.Windows.Forms.Application.OpenForms.OfType<DalneNex.Connect.Revit.ELTEZA.DocumentSelectionForm>().ToList())
            {
                System.Windows.Forms.Application.Idle -= TakeCurrentModel;
                Controls(form).OfType<System.Windows.Forms.RadioButton>().Single(r => r.TabIndex == 0).Checked = true;
                Controls(form).OfType<System.Windows.Forms.Button>().Single(b => b.Enabled && b.Text == "OK").PerformClick();
            }
        }

        private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> Controls(System.Windows.Forms.Control parent)
            => parent.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));

        private static void ResetHub() =>
            typeof(ConnectFeatureBase).GetField("OnFeatureCreated", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);

        [Fact]
        public void InsertForVoidIsRefusedWithoutBelviLixAndWithBothAddInsLoadedPlacesAProvisionProductOnTheProvision()
        {
            var model = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", "m42-void.txt");
            var access = typeof(McRevApiClient).GetProperty(nameof(McRevApiClient.ApiAccess));
            var runtimeInitialized = RenriRix.ConfigManager.RuntimeInitialized;
            try
            {
                // The Connect add-in alone: no API access; its start initialises the ELTEZA module.
                access.SetValue(null, null);
                Runner("DalneNexConnectApp.addin", "--command", typeof(InsertForVoid).FullName, "--model", model);
                Assert.False(McRevApiClient.ApiAccessGranted);
                Assert.False(SelectionStarts());

                // Both add-ins in one session: BelviLix's access service answers Connect's client once
                // Revit is up and the model is open.
                var output = Runner("WelvidorBelviLix.addin", "DalneNexConnectApp.addin", "--command", typeof(InsertForVoid).FullName, "--model", model);
                Assert.Contains("OnStartup Welvidor.BelviLix.BelviLixforRevit", output);
                Assert.True(McRevApiClient.ApiAccessGranted, output);
                Assert.Equal(5, new DalneNex.Connect.Revit.Product.BelviLixAPIAccessWrapper(McRevApiClient.ApiAccess).ApiVersion.Major);
                Assert.True(SelectionStarts());

                // The steps below run as the command's own (the hub of the runner's session is left out).
                ResetHub();

                // The user has the provision selected, clicks the button, takes the current model, picks the duct through it and
                // chooses a circular fire stop product in the catalogue: the product goes onto the provision.
                var document = Model.Load(File.ReadAllLines(model));
                using (var t = new Transaction(document, "settings"))
                {
                    t.Start();
                    new BelviLix.Plugins.Revit.ProvisionForVoid.PFVFamilySettings(document.GetElement(new ElementId(10L))) { FamilyType = BelviLix.Plugins.Revit.ProvisionForVoid.PFVFamilySettings.FamilyTypes.RoundHorizontal }.SaveSettings();
                    t.Commit();
                }
                var uiDocument = new UIDocument(document);
                uiDocument.Selection.SetElementIds(new[] { new ElementId(20L) });
                System.Windows.Forms.Application.Idle += TakeCurrentModel;
                InsertForVoid.FeatureInfo.IsEnabled = true;
                var command = new InsertForVoid();
                Model.Pick(30);
                var data = (ExternalCommandData)Activator.CreateInstance(typeof(ExternalCommandData), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { uiDocument.Application }, null);
                Assert.True(command.TryStartPreOperation(data), "pre");
                var provision = document.GetElement(new ElementId(20L));
                var products = "[{\"UniqueId\":\"" + provision.UniqueId + "\",\"ProductCode\":\"CIRC-125\",\"IsMepProduct\":true,\"IsValidCircular\":true,\"Size\":{\"DiameterOuterMm\":125,\"DiameterInnerMm\":100,\"LengthMm\":300}}]";
                command.GetProductSelectionBase().BrowseResult = new RenriRix.Data.BrowseResult
                {
                    ProductDataSet = new RenriRix.Data.ProductDataSet
                    {
                        CustomData = products,
                        ProductDataList = new System.Collections.Generic.List<RenriRix.Data.ProductData> { new RenriRix.Data.ProductData { ProductCode = "CIRC-125", RfaStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("category=OST_GenericModel")) } }
                    }
                };
                Assert.True(command.TryStartPostOperation(data), "post");
                var placed = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(i => i.Symbol.Name == "CIRC-125");
                Assert.Equal("ELTEZA - Circular", placed.Symbol.Family.Name);
                Assert.True(new XYZ(3, 4, 9).IsAlmostEqualTo(((LocationPoint)placed.Location).Point));
            }
            finally
            {
                access.SetValue(null, null);
                RuntimeInitialized.SetValue(null, runtimeInitialized);
                // Revit starts the add-ins once: later tests run their features without the hub.
                ResetHub();
            }
        }
    }
}
