using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The commands whose features nothing created, run as commands.</summary>
    public class UncreatedFeatureCommandTests
    {
        public UncreatedFeatureCommandTests() { StartedSession.Start(); }

        private static void Save<T>(T configs, string dir, string file)
        {
            using (var stream = File.Create(Path.Combine(dir, "BelviLix", file)))
                new XmlSerializer(typeof(T)).Serialize(stream, configs);
        }

        /// <summary>The interactive bill of materials runs the batch's export: the active configuration's rows are written.</summary>
        [Fact]
        public void BillOfMaterialWritesTheActiveConfiguration()
        {
            var (document, dir) = StartedSession.LoadInFolder("bill-of-materials.txt");
            string bom = Path.Combine(dir, "terminals.csv");
            var configs = new CRevBillOfMaterialsExportConfigurations();
            configs.items.Add(new CRevBillOfMaterialsExportConfiguration { name = "Terminals", path = bom, categories = { (int)BuiltInCategory.OST_DuctTerminal }, parameters = { "Size" } });
            Save(configs, dir, CRevBillOfMaterialsBatchExport.ConfigFileName);

            var (result, message) = AddIn.Run(new CExtBillOfMaterial(), document);

            Assert.True(result == Result.Succeeded, message);
            Assert.Equal(new[] { "Size;Count", "125;2", "160;1" }, File.ReadAllLines(bom));
        }

        /// <summary>The IFC batch export writes each active configuration's file, and logs it beside the file.</summary>
        [Fact]
        public void IfcBatchExportWritesEachActiveConfiguration()
        {
            var (document, dir) = StartedSession.LoadInFolder("bill-of-materials.txt");
            string folder = Path.Combine(dir, "ifc");
            var configs = new CRevIFCExportConfigurations();
            configs.items.Add(new CRevIFCExportConfiguration { name = "Terminals", path = folder, fileName = "terminals" });
            configs.items.Add(new CRevIFCExportConfiguration { name = "Off", path = folder, fileName = "off", isActive = false });
            Save(configs, dir, CRevIfcBatchExport.ConfigFileName);

            var (result, message) = AddIn.Run(new CExtIfcBatchExport(), document);

            Assert.True(result == Result.Succeeded, message);
            Assert.Equal(3, File.ReadAllLines(Path.Combine(folder, "terminals.ifc")).Count(l => l.Contains("'Duct Terminal'")));
            Assert.Contains("Terminals: exported", File.ReadAllText(Path.Combine(folder, "terminals.log")));
            Assert.False(File.Exists(Path.Combine(folder, "off.ifc")));
        }

        /// <summary>A panel border arrow is placed at the picked point and keeps the panel chosen in its dialog.</summary>
        [Fact]
        public void PanelBorderArrowIsPlacedWithTheChosenPanel()
        {
            var document = AddIn.Load("panel-border-arrows.txt");
            CommandUser.Picks(30);
            CommandUser.Answer(w =>
            {
                var vm = (PanelBorderArrowVM)w.DataContext;
                vm.SelectedPrimaryPanel = vm.Panels.Single(p => p.Text1 == "PK2");
                w.DialogResult = true;
            });

            var (result, message) = AddIn.Run(new CExtPanelBorderArrows(), document);

            Assert.True(result == Result.Succeeded, message);
            var arrow = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single(f => f.Symbol?.Id.Value == 6 && f.Id.Value != 40);
            Assert.True(((LocationPoint)arrow.Location).Point.IsAlmostEqualTo(new XYZ(10, 0, 0)));
            Assert.Equal(document.GetElement(new ElementId(21L)).UniqueId, new Welvidor.BelviLix.Common.Data.PanelBorderArrowSettings(arrow).PrimaryPanelElementId);
        }

        /// <summary>A selected arrow saved with the blank rows (no panel) loses its panel texts, and opens again.</summary>
        [Fact]
        public void PanelBorderArrowSavedBlankIsClearedAndOpensAgain()
        {
            var document = AddIn.Load("panel-border-arrows.txt");
            var arrow = document.GetElement(new ElementId(40L));
            var uiDocument = new UIDocument(document);
            uiDocument.Selection.SetElementIds(new System.Collections.Generic.List<ElementId> { arrow.Id });

            for (int run = 0; run < 2; run++)
            {
                CommandUser.Answer(w => w.DialogResult = true);
                var (result, message) = CommandUser.Run(new CExtPanelBorderArrows(), uiDocument);
                Assert.True(result == Result.Succeeded, message);
            }
            Assert.Equal("", arrow.LookupParameter("B2").AsString());
        }

        private static double X(Document document, long id) => ((LocationPoint)document.GetElement(new ElementId(id)).Location).Point.X;

        /// <summary>
        /// Moving the first two rows of the switchboard schematic to the last one's place shifts that row to the front; the
        /// command repeats until a pick is cancelled.
        /// </summary>
        [Fact]
        public void MoveMultipleCircuitsMovesThePickedRowsToTheTarget()
        {
            var document = AddIn.Load("switchboard-rows.txt");
            CommandUser.Picks(30, 31, 32);

            var (result, message) = AddIn.Run(new CExtMoveMultipleCircuits(), document);

            Assert.True(result == Result.Succeeded, message);
            Assert.Equal(new[] { 1.0, 2.0, 0.0 }, new[] { X(document, 30), X(document, 31), X(document, 32) });
        }

        /// <summary>
        /// The gas diversity takes gas pipes only (their system's classification): of a supply duct, a gas pipe and a heating pipe
        /// picked, the gas pipe alone gets the factor; the duct keeps its own, which the ducts' diversity would write.
        /// </summary>
        [Fact]
        public void GasDiversityTakesGasPipesOnly()
        {
            var document = AddIn.Load("diversity.txt");
            CommandUser.Answer(window =>
            {
                var vm = (DiversityFactorVM)window.DataContext;
                vm.DiversityFactor.Value = 0.8;
                vm.OKCloseCommand.Execute(null);
            });
            CommandUser.Picks(10, 20, 30);

            var (result, message) = AddIn.Run(new CExtGasDiversity(), document);

            Assert.True(result == Result.Succeeded, message);
            double Factor(long id, string name) => document.GetElement(new ElementId(id)).LookupParameter(name).AsDouble();
            Assert.Equal(new[] { 1, 0.8, 1 }, new[] { Factor(10, "DiversityFactor"), Factor(20, "GasDiversityFactor"), Factor(30, "GasDiversityFactor") });
        }

        /// <summary>
        /// A mapping made in the parameter map dialog (its editor opens on a new one while the map is empty), from a model parameter to a schematic symbol's parameter of the
        /// chosen document, is saved to the project's parameter map file.
        /// </summary>
        [Fact]
        public void MapParametersSavesTheAddedMapping()
        {
            var (document, dir) = StartedSession.LoadInFolder("parameter-mapping.txt");
            CommandUser.Answer(w =>
            {
                var vm = (ParameterMapConfigVM)w.DataContext;
                var edit = vm.EditVm;
                edit.CategoryList.SetSelectedItems(new[] { edit.CategoryList.Cast<SimpleItemVM>().First() }, false);
                edit.LocalSelection.SelectedParameter = edit.LocalSelection.ParameterList.Single(p => p.IdentifierString.Contains("Flow"));
                edit.RemoteSelection.SelectedSource = edit.RemoteSelection.Sources.Single(d => d.IsSelected);
                edit.RemoteSelection.SelectedParameter = edit.RemoteSelection.ParameterList.Single(p => p.IdentifierString.Contains("FlowText"));
                edit.OkCommand.Execute(null);
                vm.SaveMapping.Execute(null);
                w.DialogResult = true;
            });

            var (result, message) = AddIn.Run(new CExtMapParameters(), document);

            Assert.True(result == Result.Succeeded, message);
            string saved = File.ReadAllText(Path.Combine(dir, "BelviLix", "ParMaps.xml"));
            Assert.Contains("FlowText", saved);
        }
    }
}
