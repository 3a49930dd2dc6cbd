using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ClashDetection;
using Welvidor.BelviLix.Features.External;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The clash and clearance commands of the ribbon, run on clash-and-clearance.txt.</summary>
    public class ClashAndClearanceCommandTests
    {
        private static System.Collections.Generic.Queue<bool?> Answers
            => (System.Collections.Generic.Queue<bool?>)typeof(System.Windows.Window).GetField("Answers").GetValue(null);

        private static void Set(object viewModel, string property, object value)
            => viewModel.GetType().GetProperty(property).SetValue(viewModel, value);

        /// <summary>The clash checking's range dialog: the current view, its report kept (re-checked) or not.</summary>
        private static void ClashRange(bool keep)
        {
            CommandUser.Answer(w =>
            {
                Set(w.DataContext, "ReCalculateBeforeClearChecked", keep);
                Answers.Enqueue(true);
            });
        }

        private static string UniqueId(Document document, long id) => document.GetElement(new ElementId(id)).UniqueId;

        /// <summary>The clash settings a run of the clash tool leaves: ducts (selection A) against pipes (selection B).</summary>
        private static void DuctsAgainstPipes(Document document)
        {
            RalreRen.TreeFilter Filter(RalreRen.TreeIndex index, BuiltInCategory category) => new RalreRen.TreeFilter
            {
                m_treeIdx = index,
                m_options = new System.Collections.Generic.Dictionary<RalreRen.TreeOption, bool> { { RalreRen.TreeOption.Category, true } },
                m_valueRoot = new RalreRen.TreeFilterValueNode { m_childs = new System.Collections.Generic.Dictionary<string, RalreRen.TreeFilterValueNode> { { ((int)category).ToString(), null } } },
            };
            ClashInterface.GetClashManager().GetClashSettingData().SetTreeFilterCollector(new RalreRen.TreeFilterCollector
            {
                m_allFilters = new System.Collections.Generic.Dictionary<RalreRen.TreeIndex, RalreRen.TreeFilter>
                {
                    { RalreRen.TreeIndex.SelectionAVentilation, Filter(RalreRen.TreeIndex.SelectionAVentilation, BuiltInCategory.OST_DuctCurves) },
                    { RalreRen.TreeIndex.SelectionBPiping, Filter(RalreRen.TreeIndex.SelectionBPiping, BuiltInCategory.OST_PipeCurves) },
                },
            }, document.GetHashCode());
        }

        /// <summary>
        /// The clash checking over the current view reports the crossing pair alone; once the pipe is moved clear of the duct,
        /// the report run again and kept marks that issue solved.
        /// </summary>
        [Fact]
        public void TheClashReportFindsTheCrossingPairAndItsRecheckFollowsAnEdit()
        {
            var document = AddIn.Load("clash-and-clearance.txt");
            DuctsAgainstPipes(document);
            ClashRange(false);

            var (result, message) = AddIn.Run(new CExtClashReport(), document);

            Assert.True(result == Result.Succeeded, message);
            var clash = Assert.Single(ClashReport.Issues[document]);
            Assert.Equal(new[] { UniqueId(document, 10), UniqueId(document, 20) }.OrderBy(i => i), clash.clashElementIds.Select(p => p.Key).OrderBy(i => i));
            Assert.Equal(ClashStatus.open, clash.status);

            using (var t = new Transaction(document, "Move the pipe"))
            {
                t.Start();
                ElementTransformUtils.MoveElement(document, new ElementId(20), new XYZ(0, 0, 3));
                t.Commit();
            }
            ClashRange(true);
            (result, message) = AddIn.Run(new CExtClashReport(), document);

            Assert.True(result == Result.Succeeded, message);
            Assert.Same(clash, Assert.Single(ClashReport.Issues[document]));
            Assert.Equal(ClashStatus.solved, clash.status);
        }

        /// <summary>
        /// The grid clearance in the plan view, with the clearance settings made and the size its dialog shows (500 mm): one view
        /// of its own, with cells of that size.
        /// </summary>
        [Fact]
        public void TheGridClearanceWritesOneViewWithCellsOfTheDialogsSize()
        {
            var document = AddIn.Load("clash-and-clearance.txt");
            ClearanceInterface.GetClearanceManager().GetClearanceSettingData().SetTreeFilterCollector(new RalreRen.TreeFilterCollector(), document.GetHashCode());
            CommandUser.Answer(w => Answers.Enqueue(true));

            var (result, message) = AddIn.Run(new CExtClearanceAnalysisForGrids(), document);

            Assert.True(result == Result.Succeeded, message);
            Assert.Equal(new[] { "Level 1", "Level 1 - Grid Clearance", "{3D}" }, new FilteredElementCollector(document).OfClass(typeof(View)).Select(v => v.Name).OrderBy(n => n, StringComparer.Ordinal));
            var columns = new FilteredElementCollector(document, document.ActiveView.Id).OfClass(typeof(TextNote)).Cast<TextNote>().Select(t => t.Coord.X).Distinct().OrderBy(x => x).ToList();
            Assert.Equal(500 / 304.8, columns[1] - columns[0], 6);
        }

        /// <summary>The grid clearance needs a plan view: in the 3D view it says so and draws nothing.</summary>
        [Fact]
        public void TheGridClearanceIsRefusedInA3DViewWithItsMessage()
        {
            var document = AddIn.Load("3d-view.txt");
            RevitHost.Program.AnswerDialogs(null);
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                var (result, message) = AddIn.Run(new CExtClearanceAnalysisForGrids(), document);
                Assert.True(result == Result.Succeeded, message);
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("message box: BelviLix: " + BelviLix.Plugins.Clash.UI.MCClashRes.UI_CurrentViewTypeCheckTips, output.ToString());
            Assert.Equal(new[] { "Level 1", "{3D}" }, new FilteredElementCollector(document).OfClass(typeof(View)).Select(v => v.Name).OrderBy(n => n, StringComparer.Ordinal));
        }
    }
}
