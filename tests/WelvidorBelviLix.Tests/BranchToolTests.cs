using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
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

        /// <summary>
        /// Two branches sharing a duct, copied to two free points one after the other: each copy holds
        /// each duct once, and the branches stay as they were picked.
        /// </summary>
        [Fact]
        public void BranchesSharingADuctAreCopiedOnceAtEachPoint()
        {
            var document = AddIn.Load("tee.txt");
            var tool = new CopyBranchTool(new UIDocument(document).Application);
            var branches = new List<List<ElementId>>
            {
                new List<ElementId> { new ElementId(11L), new ElementId(10L) },
                new List<ElementId> { new ElementId(11L), new ElementId(12L) },
            };
            var start = ((Duct)document.GetElement(new ElementId(11L))).ConnectorManager.Connectors.Cast<Connector>().First();
            void set(string field, object value) => typeof(CopyBranchTool).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tool, value);
            set("elementIdsInBranches", branches);
            set("hasDuplicatedElementBetweenBranches", true);
            set("pointsOnMainSegments", new List<XYZ> { new XYZ(5, 0, 9) });
            set("startConnectorsOfBranches", new List<Connector> { start });
            set("copyBranchData", new Welvidor.BelviLix.ViewModels.CopyBranchData(0, false, true, false, true, false, false));
            var copy = typeof(CopyBranchTool).GetMethod("CopyBranchesToFreePoint", BindingFlags.NonPublic | BindingFlags.Instance);
            var level = (Level)document.GetElement(new ElementId(1L));

            copy.Invoke(tool, new object[] { XYZ.BasisZ, XYZ.BasisX, new XYZ(5, 20, 9), level, false });
            copy.Invoke(tool, new object[] { XYZ.BasisZ, XYZ.BasisX, new XYZ(5, 40, 9), level, false });

            Assert.Equal(9, new FilteredElementCollector(document).OfClass(typeof(Duct)).Count());
            Assert.Equal(2, branches[0].Count);
        }
    }
}
