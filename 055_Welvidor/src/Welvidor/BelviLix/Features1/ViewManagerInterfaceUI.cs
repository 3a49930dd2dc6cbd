/*
 * Builds and shows a plain WPF grid of the document's views, then writes back the edited rows.
 * showUI fills StaticData's shared lists and culture and makes one ViewManagerBaseModel per view.
 * It links dependent views to their primaries, reads each model's starting values, sorts the rows
 * and shows the window modally. Only an OK result leads to the transaction, and the method returns
 * whether it ran.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using NorroVan.Models;
using NorroVan.Utils;
using NorroVan.ViewModels.ViewManager;

namespace Welvidor.BelviLix.Features1
{
    /// <summary>
    /// The view manager's window: the document's views (templates left out), each dependent view after its primary,
    /// in a grid; on OK the edited views' parameters are written back in one transaction.
    /// </summary>
    public partial class ViewManagerInterface
    {
        private bool showUI()
        {
            // The culture is taken from the current UI culture only the first time; a value
            // already set is kept.
            if (StaticData.RevitCulture == null)
                StaticData.RevitCulture = CultureInfo.CurrentUICulture;
            // The rows' phase, phase filter and template choices are the document's ("none" first where a row may have none).
            StaticData.Phases = new FilteredElementCollector(_doc).OfClass(typeof(Phase)).Cast<Phase>().Select(p => new SimpleItemData<Phase>(p)).ToList();
            StaticData.PhaseFilters = new[] { new SimpleItemData<PhaseFilter>(null) }.Concat(new FilteredElementCollector(_doc).OfClass(typeof(PhaseFilter)).Cast<PhaseFilter>().Select(f => new SimpleItemData<PhaseFilter>(f))).ToList();
            StaticData.ViewTemplates = new[] { new SimpleItemData<View>(null) }.Concat(new FilteredElementCollector(_doc).OfClass(typeof(View)).Cast<View>().Where(v => v.IsTemplate).Select(v => new SimpleItemData<View>(v))).ToList();

            List<View> views = new FilteredElementCollector(_doc).OfClass(typeof(View)).Cast<View>().Where(v => !v.IsTemplate).ToList();
            Dictionary<long, ViewManagerBaseModel> models = views.ToDictionary(v => v.Id.Value, v => new ViewManagerBaseModel(v) { Name = new SimpleItemData<string>(v.Name) });
            foreach (View view in views)
            {
                ElementId primary = view.GetPrimaryViewId();
                // Independent views report InvalidElementId, and a primary that is not among the
                // collected views leaves the view unlinked.
                if (primary != null && primary != ElementId.InvalidElementId && models.TryGetValue(primary.Value, out ViewManagerBaseModel parent))
                {
                    models[view.Id.Value].Parent = parent;
                    models[view.Id.Value].DuplicateOption = ViewDuplicateOption.AsDependent;
                    parent.ChildrenCount++;
                }
            }
            // Each row starts from its view's values: the baseline that tells its edits on OK, and what an edited row writes back.
            foreach (ViewManagerBaseModel model in models.Values)
            {
                View view = model.CView;
                // A parameter with no element id reads as InvalidElementId, which is also what the
                // null "none" entries compare as, so a view without a filter or template lands on
                // "none".
                ElementId Id(BuiltInParameter parameter) => view.GetParameterElementId(parameter) ?? ElementId.InvalidElementId;
                // Where no choice matches, phase, detail level, parts visibility and discipline
                // keep the model's own value, while phase filter and template take whatever
                // FirstOrDefault returns.
                model.PhaseSelected = StaticData.Phases.FirstOrDefault(p => p.Data.Id == Id(BuiltInParameter.VIEW_PHASE)) ?? model.PhaseSelected;
                model.PhaseFilter = StaticData.PhaseFilters.FirstOrDefault(f => (f.Data?.Id ?? ElementId.InvalidElementId) == Id(BuiltInParameter.VIEW_PHASE_FILTER));
                model.TitleOnSheet = new SimpleItemData<string>(view.GetParameterString(BuiltInParameter.VIEWPORT_DETAIL_NUMBER) ?? "");
                if (view.GetParameter(BuiltInParameter.VIEW_SCALE) != null)
                    model.ViewScale = new SimpleItemData<int>(view.GetParameterInt(BuiltInParameter.VIEW_SCALE));
                model.DetailedLevel = StaticData.DetailLevel.FirstOrDefault(d => d.Data == view.GetParameterInt(BuiltInParameter.VIEW_DETAIL_LEVEL)) ?? model.DetailedLevel;
                model.PartsVisibility = StaticData.PartVisibility.FirstOrDefault(d => d.Data == view.GetParameterInt(BuiltInParameter.VIEW_PARTS_VISIBILITY)) ?? model.PartsVisibility;
                model.Discipline = StaticData.Discipline.FirstOrDefault(d => d.Data == view.GetParameterInt(BuiltInParameter.VIEW_DISCIPLINE)) ?? model.Discipline;
                model.ViewTemplateSelected = StaticData.ViewTemplates.FirstOrDefault(t => (t.Data?.Id ?? ElementId.InvalidElementId) == Id(BuiltInParameter.VIEW_TEMPLATE));
                // SaveDefaultValue runs after every field is set, so the saved values match what
                // the grid first shows.
                model.SaveDefaultValue();
            }
            List<ViewManagerBaseModel> rows = models.Values.ToList();
            rows.Sort(new DependencyComparer());

            Window window = new Window { Title = "View Manager", Width = 900, Height = 600, Tag = _configPath };
            DataGrid grid = new DataGrid { ItemsSource = rows, AutoGenerateColumns = true };
            Button ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(4) };
            Button cancel = new Button { Content = "Cancel", IsCancel = true, Width = 80, Margin = new Thickness(4) };
            // OK sets DialogResult to true, which closes the window; Cancel, as the cancel button,
            // closes it without a true result.
            ok.Click += (s, e) => window.DialogResult = true;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            DockPanel panel = new DockPanel();
            // The buttons are docked before the grid is added, so the grid, as the last child,
            // fills the rest of the panel.
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(grid);
            window.Content = panel;
            // Closing the window any way other than OK returns false with nothing written.
            if (window.ShowDialog() != true)
                return false;

            using (Transaction trans = new Transaction(_doc, "View Manager"))
            {
                trans.Start();
                // All edited rows are written in one transaction and committed together; unedited
                // rows are not touched.
                foreach (ViewManagerBaseModel model in rows.Where(m => m.IsExistEdited()))
                    model.UpdateParameterToRevit();
                trans.Commit();
            }
            return true;
        }
    }
}
