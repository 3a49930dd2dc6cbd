using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The connection commands whose work the managed code carries, run as commands.</summary>
    public class RunKTests
    {
        private static Connector End(Document document, long id, XYZ at)
            => ((MEPCurve)document.GetElement(new ElementId(id))).ConnectorManager.Connectors.Cast<Connector>().OrderBy(c => c.Origin.DistanceTo(at)).First();

        /// <summary>
        /// The standard connection of two picked ducts that lie square to each other draws both to the corner
        /// where their lines meet and joins them there with an elbow: each duct's near connector is joined to one of
        /// the elbow's.
        /// </summary>
        [Fact]
        public void StandardConnectionJoinsTwoPickedDuctsWithAnElbowAtTheirCorner()
        {
            var document = AddIn.Load("k-corner.txt");
            RunAModel.Picks(10, 11);

            var (result, message) = AddIn.Run(new CExtSpecialConnections(), document);

            Assert.True(result == Result.Succeeded, message);
            var corner = new XYZ(10, 0, 9);
            Connector east = End(document, 10, corner), north = End(document, 11, corner);
            Assert.True(east.Origin.IsAlmostEqualTo(corner), east.Origin.ToString());
            Assert.True(north.Origin.IsAlmostEqualTo(corner), north.Origin.ToString());
            var elbow = east.AllRefs.Cast<Connector>().Single().Owner;
            Assert.Equal(elbow.Id, north.AllRefs.Cast<Connector>().Single().Owner.Id);
            Assert.Equal(BuiltInCategory.OST_DuctFitting, (BuiltInCategory)elbow.Category.Id.Value);
        }
    }
}
