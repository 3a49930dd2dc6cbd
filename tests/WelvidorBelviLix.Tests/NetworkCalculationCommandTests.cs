using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The network calculations, run as commands on a small network with terminals.</summary>
    public class NetworkCalculationCommandTests
    {
        private static double Millimeters(Document document, long id, System.Func<Element, double> size)
            => System.Math.Round(UnitUtils.ConvertFromInternalUnits(size(document.GetElement(new ElementId(id))), UnitTypeId.Millimeters));

        /// <summary>
        /// Duct sizing gives each duct the smallest round size that keeps the air at 4 m/s at most;
        /// when a terminal's flow grows, the ducts that carry it grow with it and the others stay.
        /// </summary>
        [Fact]
        public void DuctSizesFollowTheTerminalFlows()
        {
            var document = AddIn.Load("duct-network.txt");
            CommandUser.Picks(21);
            Assert.Equal(Result.Succeeded, AddIn.Run(new CExtDuctWorkSizingNew(), document).result);
            double Diameter(long id) => Millimeters(document, id, e => ((Duct)e).Diameter);
            Assert.Equal(new double[] { 250, 200, 160 }, new[] { Diameter(10), Diameter(11), Diameter(12) });

            CommandUser.Set(document, 21, BuiltInParameter.RBS_DUCT_FLOW_PARAM, UnitUtils.ConvertToInternalUnits(300, UnitTypeId.LitersPerSecond));
            CommandUser.Picks(21);
            Assert.Equal(Result.Succeeded, AddIn.Run(new CExtDuctWorkSizingNew(), document).result);
            Assert.Equal(new double[] { 400, 315, 160 }, new[] { Diameter(10), Diameter(11), Diameter(12) });
            Assert.Equal(350, System.Math.Round(UnitUtils.ConvertFromInternalUnits(document.GetElement(new ElementId(10L)).get_Parameter(BuiltInParameter.RBS_DUCT_FLOW_PARAM).AsDouble(), UnitTypeId.LitersPerSecond)));
        }

        /// <summary>
        /// Pipe sizing, then balancing: each pipe's pressure drop (Darcy-Weisbach) is written on its
        /// connectors; the 32 mm branch carrying 0.5 l/s over 3 m loses about 470 Pa.
        /// </summary>
        [Fact]
        public void PipeBalancingWritesThePressureDropsOfTheSizedPipes()
        {
            var document = AddIn.Load("pipe-network.txt");
            CommandUser.Picks(20);
            Assert.Equal(Result.Succeeded, AddIn.Run(new CExtPipeWorkSizingNew(), document).result);
            Assert.Equal(new double[] { 32, 32, 20 }, new long[] { 10, 11, 12 }.Select(id => Millimeters(document, id, e => ((Pipe)e).Diameter)));

            CommandUser.Picks(20);
            Assert.Equal(Result.Succeeded, AddIn.Run(new CExtPipeWorkBalancingNew(), document).result);
            double Drop(long id) => ((Pipe)document.GetElement(new ElementId(id))).ConnectorManager.Connectors.Cast<Connector>()
                .Select(c => UnitUtils.ConvertFromInternalUnits(c.PressureDrop, UnitTypeId.Pascals)).Max();
            Assert.InRange(Drop(11), 450, 500);
            Assert.True(Drop(12) > Drop(11));
        }

        /// <summary>A network whose terminals have no flow is refused, and the sizes stay.</summary>
        [Fact]
        public void NetworkWithoutFlowIsRefused()
        {
            var document = AddIn.Load("duct-network.txt");
            CommandUser.Set(document, 21, BuiltInParameter.RBS_DUCT_FLOW_PARAM, 0);
            CommandUser.Set(document, 22, BuiltInParameter.RBS_DUCT_FLOW_PARAM, 0);
            CommandUser.Picks(10);
            Assert.NotEqual(Result.Succeeded, AddIn.Run(new CExtDuctWorkSizingNew(), document).result);
            Assert.Equal(250, Millimeters(document, 11, e => ((Duct)e).Diameter));
        }
    }
}
