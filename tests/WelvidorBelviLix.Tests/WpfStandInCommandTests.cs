using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Xunit;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The commands that ran on to WPF members the run-time stand-ins lacked, run as commands.</summary>
    public class WpfStandInCommandTests
    {
        public WpfStandInCommandTests() { StartedSession.Start(); }

        /// <summary>The user's answer after the steps given (the WPF stand-in's answers: true presses the dialog's default button).</summary>
        private static void Then(bool? answer)
            => ((Queue<bool?>)typeof(System.Windows.Window).GetField("Answers").GetValue(null)).Enqueue(answer);

        /// <summary>
        /// In the piping system type manager the user changes one type's abbreviation (the type is then marked edited, its colour
        /// compared with the one it was read with) and deletes another; OK writes both in the model.
        /// </summary>
        [Fact]
        public void SystemTypeManagerWritesTheEditAndTheDeletion()
        {
            var (document, _) = StartedSession.LoadInFolder("system-types.txt");
            CommandUser.Answer(w =>
            {
                var types = ((SystemTypeManagerVM)w.DataContext).PipingSystemTypes.SystemTypes;
                types[0].Abbreviation = "DCW";
                types[0].CheckEdited();
                types[1].IsDeleted = true;
                w.DialogResult = true;
            });

            var (result, message) = AddIn.Run(new CExtPipeSystemTypeManager(), document);

            Assert.True(result == Result.Succeeded, message);
            Assert.Equal("DCW", document.GetElement(new ElementId(10L)).get_Parameter(BuiltInParameter.RBS_SYSTEM_ABBREVIATION_PARAM).AsString());
            Assert.Null(document.GetElement(new ElementId(11L)));
        }

        /// <summary>
        /// The selected valve symbols and line become an assembly: the first valve picked as its primary element, named and grouped
        /// in the dialog that shows its preview (OK presses its default button, which takes the name and group).
        /// </summary>
        [Fact]
        public void SchematicCreateAssemblyTakesTheNamedAssemblyFromItsDialog()
        {
            var (document, _) = StartedSession.LoadInFolder("valve-assembly.txt");
            var groups = new CRevSymbolGroupManager(document);
            var stored = groups.readGroups();
            stored.AddGroup().Name = "Valves";
            using (var t = new Transaction(document, "Groups"))
            {
                t.Start();
                groups.saveGroups(stored);
                t.Commit();
            }
            var uiDocument = new UIDocument(document);
            uiDocument.Selection.SetElementIds(new List<ElementId> { new ElementId(20L), new ElementId(21L), new ElementId(22L) });
            CommandUser.Picks(20);
            CommandUser.Answer(w =>
            {
                var parts = new List<object>();
                foreach (var part in ((StackPanel)w.Content).Children) parts.Add(part);
                Assert.NotNull(parts.OfType<Image>().Single().Source);
                parts.OfType<TextBox>().Single().Text = "Valve pair";
                parts.OfType<ComboBox>().Single().SelectedIndex = 0;
            });
            Then(true);

            var (result, message) = CommandUser.Run(new CExtSchematicCreateAssembly(), uiDocument);

            Assert.True(result == Result.Succeeded, message);
            Assert.Equal("Valve pair", Assert.Single(CRevSchematicAssembly.allAssemblies(document)).description);
        }

        private static void Check(TreeItemVM node)
        {
            node.IsChecked = true;
            foreach (var child in node.Nodes) Check(child);
        }

        /// <summary>The terminals' branch checked in the selection filter's tree selects the view's terminals, not its fan.</summary>
        [Fact]
        public void GenericSelectionFilterSelectsTheCheckedBranch()
        {
            var (document, _) = StartedSession.LoadInFolder("selection-filter.txt");
            var uiDocument = new UIDocument(document);
            CommandUser.Answer(w =>
            {
                var vm = (GenericSelectionFilterVM)w.DataContext;
                TreeItemVM level = vm.SelectionTree.Items.Single().Nodes.Single();
                level.IsChecked = true;
                Check(level.Nodes.Single(n => n.Text1 == "Duct Terminal"));
                // OK: the button's Click closes the window, its Command (bound in the markup, which the stand-in does not read) takes the choice
                vm.OKCloseCommand.Execute(null);
                vm.OkCommand.Execute(null);
            });

            var (result, message) = CommandUser.Run(new CExtGenericSelectionFilter(), uiDocument);

            Assert.True(result == Result.Succeeded, message);
            Assert.Equal(new long[] { 30, 31 }, uiDocument.Selection.GetElementIds().Select(id => id.Value).OrderBy(v => v));
        }

        /// <summary>
        /// The space update from IDA-ICE: the IFC file chosen in the file dialog gives the space A101 "Office" a heat loss of
        /// 1500 W; OK in the update dialog (its columns ticked) writes it as the space's design heating load.
        /// </summary>
        [Fact]
        public void SpaceParameterUpdateWritesTheChosenFilesHeatLoad()
        {
            var (document, dir) = StartedSession.LoadInFolder("space-heating-load.txt");
            string ifc = System.IO.Path.Combine(dir, "spaces.ifc");
            System.IO.File.WriteAllText(ifc, "ISO-10303-21;\nHEADER;\nENDSEC;\nDATA;\n"
                + "#1=IFCSPACE('2N1qr5Fbz0Bv0aP2lYzN8x',$,'A101',$,$,$,$,'Office',.ELEMENT.,.INTERNAL.,$);\n"
                + "#2=IFCPROPERTYSINGLEVALUE('TotalHeatLoss',$,IFCREAL(1500.),$);\n"
                + "#3=IFCPROPERTYSET('0mPx2dYbP3uf6Yz1l0aL7k',$,'Loads',$,(#2));\n"
                + "#4=IFCRELDEFINESBYPROPERTIES('1kTt9mXc51nQ0aQ3r4bG2s',$,$,$,(#1),#3);\nENDSEC;\nEND-ISO-10303-21;\n");
            ((Queue<string>)typeof(Microsoft.Win32.FileDialog).GetField("FileNames").GetValue(null)).Enqueue(ifc);
            CommandUser.Answer(w => w.DialogResult = true);

            var (result, message) = AddIn.Run(new CExtSpaceParameterUpdate(), document);

            Assert.True(result == Result.Succeeded, message);
            var space = (Autodesk.Revit.DB.Mechanical.Space)document.GetElement(new ElementId(40L));
            Assert.Equal(1500, UnitUtils.ConvertFromInternalUnits(space.DesignHeatingLoad, UnitTypeId.Watts), 6);
        }
    }
}
