using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The connections group, and the spaces' link to switchboards, run as commands.</summary>
    public class ConnectionGroupCommandTests
    {
        /// <summary>Swapping the connectors of the reducer the user picks turns it end for end: each end stands where the other stood.</summary>
        [Fact]
        public void SwapConnectorsTurnsThePickedReducerEndForEnd()
        {
            var document = AddIn.Load("free-reducer.txt");
            CommandUser.Picks(30);

            var (result, message) = AddIn.Run(new CExtSwapConnectors(), document);

            Assert.True(result == Result.Succeeded, message);
            var ends = ((FamilyInstance)document.GetElement(new ElementId(30L))).MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();
            Assert.True(ends[0].Origin.IsAlmostEqualTo(new XYZ(1, 0, 9)), ends[0].Origin.ToString());
            Assert.True(ends[1].Origin.IsAlmostEqualTo(new XYZ(0, 0, 9)), ends[1].Origin.ToString());
        }

        /// <summary>
        /// Linking the picked space to the switchboard chosen in the dialog writes the switchboard's
        /// name and the phases to the space, after binding the feature's shared parameters, which
        /// come from the application's shared parameter file; the other space stays unlinked.
        /// </summary>
        [Fact]
        public void LinkSpacesWritesTheChosenSwitchboardToThePickedSpace()
        {
            var document = AddIn.Load("unlinked-spaces.txt");
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "link-spaces-shared-parameters.txt");
            System.IO.File.WriteAllLines(file, new[] { "GROUP\t1\tBelviLix" }.Concat(new[] { "MCPanelCode", "MCPhases", "SpacesHidden_1", "SpacesHidden_2" }
                .Select((name, i) => "PARAM\t" + new System.Guid(i + 1, 0, 0, new byte[8]) + "\t" + name + "\tautodesk.spec:spec.string-2.0.0\t\t1\t1\t\t1")));
            document.Application.SharedParametersFilename = file;
            CommandUser.Answer(window =>
            {
                var vm = (LinkSpacesToSwitchboardsVM)window.DataContext;
                vm.SwitchBoards.MoveCurrentToFirst();
                vm.OkButtonClickedCmd.Execute(null);
                window.DialogResult = true;
            });
            CommandUser.Picks(40);

            var (result, message) = AddIn.Run(new CExtLinkSpacesToSwitchboards(), document);

            Assert.True(result == Result.Succeeded, message);
            string Value(long id, string name) => document.GetElement(new ElementId(id)).LookupParameter(name).AsString();
            Assert.Equal("PK2", Value(40, "MCPanelCode"));
            Assert.Equal("L1L2L3", Value(40, "MCPhases"));
            Assert.Equal("", Value(41, "MCPanelCode"));
        }
    }
}
