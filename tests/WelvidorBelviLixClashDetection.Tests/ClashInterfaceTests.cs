/*
 * Tests the clash detection entry points on a model loaded from a text file, with ducts as side A
 * and pipes as side B. One test runs a full clash test, then rechecks a report issue built from
 * the found clash before and after moving element 10. The other turns on real-time tracking and
 * lets committed moves of element 20 update the stored clashes without a new clash test. Settings
 * are kept per document hash code, so the same hash is used for the filters and for the real-time
 * switch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RalreRen;
using Welvidor.BelviLix.ClashDetection;
using Xunit;

// Revit calls its add-ins on one thread; the tests drive the same API one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelvidorBelviLixClashDetection.Tests
{
    public class ClashInterfaceTests
    {
        private static Document Load()
        {
            // Passing true to Activator allows the Application's non-public constructor.
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            var doc = RevitHost.ModelFile.Load(application, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "clash-model.txt"));
            // The clash dialog's choice: ventilation (A) against piping (B).
            TreeFilter Filter(TreeIndex index, BuiltInCategory category) => new TreeFilter
            {
                m_treeIdx = index,
                m_options = new Dictionary<TreeOption, bool> { { TreeOption.Category, true } },
                m_valueRoot = new TreeFilterValueNode { m_childs = new Dictionary<string, TreeFilterValueNode> { { ((int)category).ToString(), null } } },
            };
            ClashInterface.GetClashManager().GetClashSettingData().SetTreeFilterCollector(new TreeFilterCollector
            {
                m_allFilters = new Dictionary<TreeIndex, TreeFilter>
                {
                    { TreeIndex.SelectionAVentilation, Filter(TreeIndex.SelectionAVentilation, BuiltInCategory.OST_DuctCurves) },
                    { TreeIndex.SelectionBPiping, Filter(TreeIndex.SelectionBPiping, BuiltInCategory.OST_PipeCurves) },
                },
            }, doc.GetHashCode());
            return doc;
        }

        private static void Move(Document doc, long id, XYZ by)
        {
            // Moves need a transaction, and its commit is what the real-time test relies on to
            // update the clashes.
            using (var t = new Transaction(doc, "move"))
            {
                t.Start();
                ElementTransformUtils.MoveElement(doc, new ElementId(id), by);
                t.Commit();
            }
        }

        [Fact]
        public void TheClashTestReportsTheCrossingAndItsRecheckIsSolvedAfterAMove()
        {
            var doc = Load();
            Assert.True(ClashInterface.ClashTest(doc));
            var found = Assert.Single(ClashInterface.GetClashManager().GetClashDataBySelectedObjects(doc, null));
            // The report's issue, as the report export makes it from the clash.
            var clash = new ClashData { status = ClashStatus.open, type = ClashType.soft };
            clash.clashElementIds.Add(new KeyValuePair<string, string>(found.m_objectId1, found.m_linkId1));
            clash.clashElementIds.Add(new KeyValuePair<string, string>(found.m_objectId2, found.m_linkId2));

            ClashInterface.UpdateClashes(doc, new List<ClashData> { clash });
            Assert.Equal(ClashStatus.open, clash.status);
            Assert.Equal(ClashType.hard, clash.type);

            // Raising element 10 by 3 separates the two elements, so the same issue rechecks as
            // solved.
            Move(doc, 10, new XYZ(0, 0, 3));
            ClashInterface.UpdateClashes(doc, new List<ClashData> { clash });
            Assert.Equal(ClashStatus.solved, clash.status);
        }

        [Fact]
        public void RealTimeTrackingFollowsTheModelThroughTheClashUpdater()
        {
            var doc = Load();
            var uidoc = new UIDocument(doc);
            // Events are subscribed and real time is turned on before the first clash test, so the
            // later moves are tracked.
            ClashInterface.SubscribeRevitEventForClash(uidoc);
            ClashInterface.GetClashManager().GetClashSettingData().SetRealTimeON(doc.GetHashCode(), true);
            ClashInterface.ClashTest(doc);
            Assert.Single(ClashInterface.GetClashManager().GetClashDataBySelectedObjects(doc, null));

            // Lowering element 20 by 3 clears the clash, and raising it back restores it as a hard
            // clash, with no call to ClashTest in between.
            Move(doc, 20, new XYZ(0, 0, -3));
            Assert.Empty(ClashInterface.GetClashManager().GetClashDataBySelectedObjects(doc, null));

            Move(doc, 20, new XYZ(0, 0, 3));
            Assert.True(Assert.Single(ClashInterface.GetClashManager().GetClashDataBySelectedObjects(doc, null)).m_bHardClash);
        }
    }
}
