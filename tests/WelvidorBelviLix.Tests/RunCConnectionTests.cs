using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The connections group, run as commands.</summary>
    public class RunCConnectionTests
    {
        /// <summary>Swapping the connectors of the reducer the user picks turns it end for end: each end stands where the other stood.</summary>
        [Fact]
        public void SwapConnectorsTurnsThePickedReducerEndForEnd()
        {
            var document = AddIn.Load("c-reducer.txt");
            RunAModel.Picks(30);

            var (result, message) = AddIn.Run(new CExtSwapConnectors(), document);

            Assert.True(result == Result.Succeeded, message);
            var ends = ((FamilyInstance)document.GetElement(new ElementId(30L))).MEPModel.ConnectorManager.Connectors.Cast<Connector>().ToList();
            Assert.True(ends[0].Origin.IsAlmostEqualTo(new XYZ(1, 0, 9)), ends[0].Origin.ToString());
            Assert.True(ends[1].Origin.IsAlmostEqualTo(new XYZ(0, 0, 9)), ends[1].Origin.ToString());
        }
    }
}
