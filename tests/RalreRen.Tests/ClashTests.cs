/*
 * Checks RevitClashManager's clash and render results against a model file loaded by Model.Load,
 * in which element 10 is a duct and element 20 a pipe crossing it. Manager builds a new manager
 * whose clash settings pair the duct category (selection A) with the pipe category (selection B),
 * stored under the document's hash code. Each test calls UpdateDatabase, or ClashDealRealTime, and
 * reads the results back with GetClashDataBySelectedObjects or IsClashed. Between passes
 * Model.Move shifts elements to create or remove a crossing.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Xunit;

namespace RalreRen.Tests
{
    public class ClashTests
    {
        /// <summary>Selection A: the duct category; selection B: the pipe category, as the clash dialog stores them.</summary>
        internal static TreeFilterCollector VentilationAgainstPiping()
        {
            // Only the Category option is switched on, and the value tree has one leaf whose key
            // is the category's integer value as text, with a null child.
            TreeFilter Filter(TreeIndex index, BuiltInCategory category) => new TreeFilter
            {
                m_treeIdx = index,
                m_options = new Dictionary<TreeOption, bool> { { TreeOption.Category, true } },
                m_valueRoot = new TreeFilterValueNode { m_childs = new Dictionary<string, TreeFilterValueNode> { { ((int)category).ToString(), null } } },
            };
            return new TreeFilterCollector
            {
                m_allFilters = new Dictionary<TreeIndex, TreeFilter>
                {
                    { TreeIndex.SelectionAVentilation, Filter(TreeIndex.SelectionAVentilation, BuiltInCategory.OST_DuctCurves) },
                    { TreeIndex.SelectionBPiping, Filter(TreeIndex.SelectionBPiping, BuiltInCategory.OST_PipeCurves) },
                },
            };
        }

        private static RevitClashManager Manager(Document doc)
        {
            var manager = new RevitClashManager();
            // Settings are keyed by doc.GetHashCode(), so any later SetConfigureData for this
            // document must use the same key.
            manager.GetClashSettingData().SetTreeFilterCollector(VentilationAgainstPiping(), doc.GetHashCode());
            return manager;
        }

        [Fact]
        public void VentilationAgainstPipingFindsTheOneCrossingAsHardAndNoneOnceMovedApart()
        {
            var doc = Model.Load();
            var manager = Manager(doc);
            // Full pass with no report; the flags are the ones used by every test here that passes
            // no report.
            manager.UpdateDatabase(doc, null, false, false, true, false);

            var clash = Assert.Single(manager.GetClashDataBySelectedObjects(doc, null));
            var ids = new[] { clash.m_objectId1, clash.m_objectId2 };
            // The order of the two ids in a clash is not fixed, so the test only checks that both
            // are present.
            Assert.Contains(doc.GetElement(new ElementId(10)).UniqueId, ids);
            Assert.Contains(doc.GetElement(new ElementId(20)).UniqueId, ids);
            Assert.True(clash.m_bHardClash);
            // A tolerant comparison, since the view point comes from computed geometry.
            Assert.True(clash.m_viewPoint.IsAlmostEqualTo(new XYZ(10, 0, 9)));

            // Lowering the pipe by 3 ft clears the crossing, so the next pass must find no clash.
            Model.Move(doc, 20, new XYZ(0, 0, -3));
            manager.UpdateDatabase(doc, null, false, false, true, false);
            Assert.Empty(manager.GetClashDataBySelectedObjects(doc, null));
        }

        [Fact]
        public void AClashWithinTheSoftToleranceIsSoftAndBeyondItNone()
        {
            var doc = Model.Load();
            var manager = Manager(doc);
            // 0.1 ft between the pipe's top and the duct's bottom.
            Model.Move(doc, 20, new XYZ(0, 0, -0.85));
            // The 0.1 ft gap is within the 0.2 ft ventilation soft tolerance, so a clash is
            // reported but not as hard.
            manager.GetClashSettingData().SetConfigureData(doc.GetHashCode(), new ConfigureData { m_softClashToleranceOfVentilation = 0.2 });
            manager.UpdateDatabase(doc, null, false, false, true, false);
            Assert.False(Assert.Single(manager.GetClashDataBySelectedObjects(doc, null)).m_bHardClash);

            // With the tolerance at 0.05 ft, the same 0.1 ft gap exceeds it and no clash is
            // reported.
            manager.GetClashSettingData().SetConfigureData(doc.GetHashCode(), new ConfigureData { m_softClashToleranceOfVentilation = 0.05 });
            manager.UpdateDatabase(doc, null, false, false, true, false);
            Assert.Empty(manager.GetClashDataBySelectedObjects(doc, null));
        }

        [Fact]
        public void TheReportsPairIsRecheckedAndSolvedAfterAMove()
        {
            var doc = Model.Load();
            var manager = Manager(doc);
            string duct = doc.GetElement(new ElementId(10)).UniqueId, pipe = doc.GetElement(new ElementId(20)).UniqueId;
            // The report's elements and the pipe crossing it, which is no A against B pair.
            var report = new Dictionary<string, HashSet<string>> { { RevitCommon.CurrentProjectId, new HashSet<string> { duct, pipe, doc.GetElement(new ElementId(21)).UniqueId } } };
            bool hard = false;

            // This pass takes the report and swaps the last two flags relative to the full passes.
            manager.UpdateDatabase(doc, report, false, false, false, true);
            Assert.Single(manager.GetClashDataBySelectedObjects(doc, null));
            // IsClashed is called with the pair in opposite orders here and at the final check; it
            // sets hard through the ref argument.
            Assert.True(manager.IsClashed(doc, RevitCommon.CurrentProjectId, pipe, RevitCommon.CurrentProjectId, duct, ref hard));
            Assert.True(hard);

            // Raising the duct by 3 ft separates the pair, so the recheck must no longer find a
            // clash.
            Model.Move(doc, 10, new XYZ(0, 0, 3));
            manager.UpdateDatabase(doc, report, false, false, false, true);
            Assert.False(manager.IsClashed(doc, RevitCommon.CurrentProjectId, duct, RevitCommon.CurrentProjectId, pipe, ref hard));
        }

        [Fact]
        public void RealTimeTrackingPicksUpAMoveIntoTheDuct()
        {
            var doc = Model.Load();
            var manager = Manager(doc);
            // Start from a model with no clash so that only the real-time call can create one.
            Model.Move(doc, 20, new XYZ(0, 0, -3));
            manager.UpdateDatabase(doc, null, false, false, true, false);
            Assert.Empty(manager.GetClashDataBySelectedObjects(doc, null));

            Model.Move(doc, 20, new XYZ(0, 0, 3));
            var links = new List<string>();
            var changed = new Dictionary<string, List<string>>();
            // Element 20 is passed in the second of the three id lists; the call fills changed
            // with the UniqueIds it touched, keyed by project id.
            manager.ClashDealRealTime(doc, new List<ElementId>(), new List<ElementId> { new ElementId(20) }, new List<ElementId>(), false, links, changed);

            Assert.True(Assert.Single(manager.GetClashDataBySelectedObjects(doc, null)).m_bHardClash);
            Assert.Equal(new[] { doc.GetElement(new ElementId(20)).UniqueId }, changed[RevitCommon.CurrentProjectId]);
        }

        [Fact]
        public void RemovingTheClashDrawingsOfADocumentUnregistersItsViewsRenderServer()
        {
            var doc = Model.Load();
            // Getting the clash render manager for the active view registers a server with Revit's
            // DirectContext3D service, which the first assertion confirms.
            var server = (Dc3dRender.DirectContext3DServerBase)ZenvaTo.ClashDrawInterface.GetClashResultRenderMgr(doc.ActiveView);
            var service = (Autodesk.Revit.DB.ExternalService.MultiServerService)Autodesk.Revit.DB.ExternalService.ExternalServiceRegistry.GetService(
                Autodesk.Revit.DB.ExternalService.ExternalServices.BuiltInExternalServices.DirectContext3DService);
            Assert.Contains(server.Uid, service.GetRegisteredServerIds());

            // Removing the document's render objects must also unregister that view's server from
            // the service.
            Dc3dRender.DirectContext3DServerManager.Instance.RemoveAllRenderBusiness(doc);

            Assert.DoesNotContain(server.Uid, service.GetRegisteredServerIds());
        }
    }
}
