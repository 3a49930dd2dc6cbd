using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The branch tools of the drawing and routing group, run as commands.</summary>
    public class EraseBranchCommandTests
    {
        /// <summary>
        /// Erasing the branch the user picks takes away the branch and its tee, and joins the two
        /// pieces of the main run, of one size and in line, end to end.
        /// </summary>
        [Fact]
        public void EraseBranchRemovesTheBranchAndJoinsTheMainRun()
        {
            var document = AddIn.Load("branch.txt");
            CommandUser.Picks(12);

            var (result, message) = AddIn.Run(new CExtEraseBranch(), document);

            Assert.True(result == Result.Succeeded, message);
            Assert.Null(document.GetElement(new ElementId(12L)));
            Assert.Null(document.GetElement(new ElementId(30L)));
            var main1 = ((MEPCurve)document.GetElement(new ElementId(10L))).ConnectorManager.Connectors.Cast<Connector>();
            Assert.Contains(main1, c => c.AllRefs.Cast<Connector>().Any(o => o.Owner.Id.Value == 11));
        }
    }
}
