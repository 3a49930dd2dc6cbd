using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using NorroVan.ViewModels.ViewManager;
using Welvidor.BelviLix;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The view manager run from its command on view-manager-edit.txt, its rows edited in the window.</summary>
    public class ViewManagerEditTests
    {
        /// <summary>
        /// The user renames the plan (2) and gives it another phase, a phase filter and the template (30), then presses OK:
        /// the plan's parameters take them; its scale and detail level, not edited, keep the view's own values,
        /// and the other plan (3), not edited, is left as it was.
        /// </summary>
        [Fact]
        public void TheEditedRowIsWrittenBackToItsViewOnOk()
        {
            Document document = RunViewManager(true, EditPlan);

            Element plan = document.GetElement(new ElementId(2L));
            Assert.Equal("Level 1 mechanical", plan.get_Parameter(BuiltInParameter.VIEW_NAME).AsString());
            Assert.Equal(10, plan.get_Parameter(BuiltInParameter.VIEW_PHASE).AsElementId().Value);
            Assert.Equal(20, plan.get_Parameter(BuiltInParameter.VIEW_PHASE_FILTER).AsElementId().Value);
            Assert.Equal(30, plan.get_Parameter(BuiltInParameter.VIEW_TEMPLATE).AsElementId().Value);
            Assert.Equal(50, plan.get_Parameter(BuiltInParameter.VIEW_SCALE).AsInteger());
            Assert.Equal(3, plan.get_Parameter(BuiltInParameter.VIEW_DETAIL_LEVEL).AsInteger());
            Element ceiling = document.GetElement(new ElementId(3L));
            Assert.Equal("Level 1 ceiling", ceiling.get_Parameter(BuiltInParameter.VIEW_NAME).AsString());
            Assert.Equal(20, ceiling.get_Parameter(BuiltInParameter.VIEW_PHASE_FILTER).AsElementId().Value);
        }

        /// <summary>The same edits, the window cancelled: no view changes.</summary>
        [Fact]
        public void CancelledEditsReachNoView()
        {
            Document document = RunViewManager(false, EditPlan);

            Element plan = document.GetElement(new ElementId(2L));
            Assert.Equal("Level 1 plan", plan.get_Parameter(BuiltInParameter.VIEW_NAME).AsString());
            Assert.Equal(11, plan.get_Parameter(BuiltInParameter.VIEW_PHASE).AsElementId().Value);
            Assert.Equal(ElementId.InvalidElementId, plan.get_Parameter(BuiltInParameter.VIEW_TEMPLATE).AsElementId());
        }

        /// <summary>
        /// The window lists the views (the template left out) with each dependent view, marked as such, right after its primary,
        /// and the primaries that have dependents after those that have none.
        /// </summary>
        [Fact]
        public void DependentViewsFollowTheirPrimaryAfterTheViewsWithoutDependents()
        {
            List<ViewManagerBaseModel> rows = null;
            RunViewManager(false, shown => rows = shown);

            Assert.Equal(new[] { "Level 1 plan", "Level 1 ceiling", "Level 1 ceiling - part A" }, rows.Select(r => r.Name.Data));
            Assert.Equal(ViewDuplicateOption.AsDependent, rows[2].DuplicateOption);
            Assert.Same(rows[1], rows[2].Parent);
        }

        /// <summary>The user clears the plan's template box, then presses OK: the plan keeps no template.</summary>
        [Fact]
        public void AClearedTemplateBoxLeavesTheViewWithoutTemplate()
        {
            Document document = RunViewManager(true, rows => rows.Single(r => r.CView.Id.Value == 2).ViewTemplateSelected = null);

            Assert.Equal(ElementId.InvalidElementId, document.GetElement(new ElementId(2L)).get_Parameter(BuiltInParameter.VIEW_TEMPLATE).AsElementId());
        }

        private static void EditPlan(List<ViewManagerBaseModel> rows)
        {
            ViewManagerBaseModel row = rows.Single(r => r.CView.Id.Value == 2);
            row.Name.Data = "Level 1 mechanical";
            row.PhaseSelected = StaticData.Phases.Single(p => p.Data.Name == "Existing");
            row.PhaseFilter = StaticData.PhaseFilters.Single(f => f.Data?.Name == "Show New");
            row.ViewTemplateSelected = StaticData.ViewTemplates.Single(t => t.Data?.Name == "Plan template");
        }

        /// <summary>Runs the command; in its window the user acts on the grid's rows, then presses OK or Cancel.</summary>
        private static Document RunViewManager(bool ok, Action<List<ViewManagerBaseModel>> user)
        {
            Document document = AddIn.Load("view-manager-edit.txt");
            // the start's last step binds the WPF windows' owner, which WPF alone does (see AhuSegmentWizardAndViewManagerTests)
            Record.Exception(() => new BelviLixforRevit().OnStartup(AddIn.Controlled(document.Application)));
            typeof(View).GetProperty("IsTemplate").SetValue(document.GetElement(new ElementId(30L)), true);
            CommandUser.Picks();
            CommandUser.Answer(w =>
            {
                DataGrid grid = null;
                foreach (object child in ((DockPanel)w.Content).Children)
                    grid = child as DataGrid ?? grid;
                user(((IEnumerable<ViewManagerBaseModel>)grid.ItemsSource).ToList());
            });
            RevitHost.Program.AnswerDialogs(ok ? "ok" : "cancel");

            Assert.Equal(Result.Succeeded, AddIn.Run(new CExtViewManager(), document).result);
            return document;
        }
    }
}
