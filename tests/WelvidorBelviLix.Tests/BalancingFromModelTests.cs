using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    public class BalancingFromModelTests
    {
        /// <summary>Balancing straight from the model file: each pipe's connectors have the diameter the file gives it.</summary>
        [Fact]
        public void BalancingWritesThePressureDropsOfThePipesSizedInTheModelFile()
        {
            var document = AddIn.Load("pipe-network.txt");
            CommandUser.Picks(20);
            Assert.Equal(Result.Succeeded, AddIn.Run(new CExtPipeWorkBalancingNew(), document).result);
            Assert.All(new long[] { 10, 11, 12 }, id => Assert.True(((Pipe)document.GetElement(new ElementId(id))).ConnectorManager.Connectors.Cast<Connector>().All(c => c.PressureDrop > 0)));
        }
    }
}
