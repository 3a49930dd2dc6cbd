using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Features.Common.BranchTools;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>How the branch tools join a main run again once a branch is gone.</summary>
    public class BranchToolTests
    {
        /// <summary>Three segments left at one point get a tee whose branch end is the segment square to the other two, whatever their order.</summary>
        [Fact]
        public void ThreeMainSegmentsGetATeeWithTheSquareOneAsBranch()
        {
            var document = AddIn.Load("tee.txt");
            var ids = new List<ElementId> { new ElementId(11L), new ElementId(10L), new ElementId(12L) };
            using (var transaction = new Transaction(document, "Erase branch"))
            {
                // The erase tool calls it inside its command's transaction.
                transaction.Start();
                Assert.True(BranchToolUtils.ConnectMainSegments(document, new List<List<ElementId>> { ids }));
                transaction.Commit();
            }

            var tee = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().Single();
            var joined = tee.MEPModel.ConnectorManager.Connectors.Cast<Connector>()
                .Select(c => c.AllRefs.Cast<Connector>().Single().Owner.Id.Value).ToList();
            Assert.Equal(new long[] { 10, 12, 11 }, joined);
        }
    }
}
