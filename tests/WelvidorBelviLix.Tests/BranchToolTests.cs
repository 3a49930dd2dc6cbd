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

        /// <summary>
        /// A branch of ducts alone, copied onto a duct that belongs to no system as branches sharing elements are
        /// copied: it is copied there, as where branches share nothing; only a branch with a terminal takes the main's system.
        /// </summary>
        [Fact]
        public void SharedBranchWithoutTerminalsIsCopiedOntoADuctInNoSystem()
        {
            var document = AddIn.Load("terminal-branch.txt");
            var tool = TerminalBranchCopy(document, 20L, new List<ElementId> { new ElementId(11L) });
            typeof(CopyBranchTool).GetMethod("CopyBranchAndCreateConnection_HasDuplicatedElementBetweenBranches", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tool, new object[] { XYZ.BasisZ, XYZ.BasisX, null });

            var copied = new FilteredElementCollector(document).OfClass(typeof(Duct)).Cast<Duct>().Single(d => d.Id.Value > 20 && d.Name == "Branch");
            Assert.True(((LocationCurve)copied.Location).Curve.GetEndPoint(1).IsAlmostEqualTo(new XYZ(5, 20, 9)));
        }

        /// <summary>A branch with an air terminal, copied as branches sharing elements are, takes the system type of its new main.</summary>
        [Fact]
        public void SharedBranchWithATerminalTakesTheSystemTypeOfItsNewMain()
        {
            var document = AddIn.Load("terminal-branch.txt");
            var tool = TerminalBranchCopy(document, 21L, new List<ElementId> { new ElementId(11L), new ElementId(13L) });
            typeof(CopyBranchTool).GetMethod("CopyBranchAndCreateConnection_HasDuplicatedElementBetweenBranches", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tool, new object[] { XYZ.BasisZ, XYZ.BasisX, null });

            var copied = new FilteredElementCollector(document).OfClass(typeof(Duct)).Cast<Duct>().Single(d => d.Id.Value > 30 && d.Name == "Branch");
            Assert.Equal(7L, copied.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM).AsElementId().Value);
        }

        /// <summary>
        /// A branch with an air terminal copied onto a duct that belongs to no system fails; the failure reaches the
        /// tool's run, which then reports no success and keeps nothing, instead of ending as if the copy were made.
        /// </summary>
        [Fact]
        public void AFailedBranchCopyIsPassedOnToTheToolsRun()
        {
            var document = AddIn.Load("terminal-branch.txt");
            var tool = TerminalBranchCopy(document, 20L, new List<ElementId> { new ElementId(11L), new ElementId(13L) });
            var copy = typeof(CopyBranchTool).GetMethod("CopyBranchAndCreateConnection", BindingFlags.NonPublic | BindingFlags.Instance);

            Assert.Throws<TargetInvocationException>(() => copy.Invoke(tool, new object[] { XYZ.BasisZ, XYZ.BasisX, null }));
            Assert.Equal(5, new FilteredElementCollector(document).OfClass(typeof(Duct)).Count());
        }

        /// <summary>The copy tool with the given branches picked at the duct Branch's end (5,0,9) and the duct mainId picked as their new main at X 5.</summary>
        private static CopyBranchTool TerminalBranchCopy(Document document, long mainId, params List<ElementId>[] branches)
        {
            var tool = new CopyBranchTool(new UIDocument(document).Application);
            var mainDuct = (Duct)document.GetElement(new ElementId(mainId));
            var start = ((Duct)document.GetElement(new ElementId(11L))).ConnectorManager.Connectors.Cast<Connector>().Single(c => c.Origin.IsAlmostEqualTo(new XYZ(5, 0, 9)));
            void set(string field, object value) => typeof(CopyBranchTool).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tool, value);
            set("elementIdsInBranches", branches.ToList());
            set("elementIdsFromBranchesToTrunks", branches.Select(b => new List<ElementId>()).ToList());
            set("oldMainSegmentIds", branches.Select(b => new List<ElementId> { new ElementId(10L), new ElementId(12L) }).ToList());
            set("groupBranchIndexes", new List<List<int>> { Enumerable.Range(0, branches.Length).ToList() });
            set("pointsOnMainSegments", branches.Select(b => new XYZ(5, 0, 9)).ToList());
            set("startConnectorsOfBranches", branches.Select(b => start).ToList());
            set("newMainSegmentReferences", new List<KeyValuePair<ElementId, XYZ>> { new KeyValuePair<ElementId, XYZ>(mainDuct.Id, ((LocationCurve)mainDuct.Location).Curve.Evaluate(0.5, true)) });
            set("copyBranchData", new Welvidor.BelviLix.ViewModels.CopyBranchData(0, false, true, false, false, false, false));
            return tool;
        }
    }
}
