// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The 3D preview of a tool's window: the selected view's section box is kept around the
    /// elements of interest, padded by toleranceOffset (mm), and only the preview categories are
    /// shown. A temporary view it makes is deleted when it is disposed.
    /// </summary>
    public class CRevPreviewControl : IDisposable
    {
        private readonly Document document;
        private readonly CRevViewSelectorVM viewSelector;
        private View3D temporaryView;
        private BoundingBoxXYZ savedSectionBox;
        private readonly Dictionary<ElementId, BoundingBoxXYZ> originalSectionBoxes = new Dictionary<ElementId, BoundingBoxXYZ>();

        public CRevPreviewControl(Document document, Window window, CRevViewSelectorVM viewSelector, bool delayedLoading = false)
        {
            this.document = document;
            this.viewSelector = viewSelector;
            // With delayed loading, the tool is told once the window shows, so it can zoom then.
            if (delayedLoading && window != null)
                window.Loaded += (s, e) => delayedPreviewLoaded?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler delayedPreviewLoaded;

        public List<Element> sectionBoxElements { get; } = new List<Element>();

        /// <summary>The categories shown; null shows all.</summary>
        public List<BuiltInCategory> previewCategories { get; set; }

        public double toleranceOffset { get; set; } = 1000.0;

        private View3D selectedView => viewSelector.SelectedView as View3D;

        /// <summary>Makes an isometric 3D view for the preview, in its own transaction.</summary>
        public void createTemporary3DView()
        {
            var viewFamilyType = new FilteredElementCollector(document).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>()
                .FirstOrDefault(t => t.ViewFamily == ViewFamily.ThreeDimensional);
            if (viewFamilyType == null)
                return;
            using (var transaction = new Transaction(document, "Preview view"))
            {
                transaction.Start();
                temporaryView = View3D.CreateIsometric(document, viewFamilyType.Id);
                transaction.Commit();
            }
        }

        /// <summary>The views to choose from (the temporary view first), the first one selected.</summary>
        public void createViewList(IEnumerable<View> views)
        {
            var list = views.Where(v => !v.IsTemplate && v.Id != temporaryView?.Id).ToList();
            if (temporaryView != null)
                list.Insert(0, temporaryView);
            viewSelector.Views = list;
            viewSelector.SelectedView = list.FirstOrDefault();
        }

        public void initViewForConnectionTool() => updateView();

        public void onViewChanged(object sender, EventArgs e) => updateView();

        /// <summary>Shows only the preview categories and fits the section box.</summary>
        public void updateView()
        {
            var view = selectedView;
            if (view == null)
                return;
            if (previewCategories != null)
            {
                var shown = new HashSet<long>(previewCategories.Select(c => (long)c));
                foreach (Category category in document.Settings.Categories)
                    view.SetCategoryHidden(category.Id, !shown.Contains(category.Id.Value));
            }
            updateSectionBox();
        }

        /// <summary>Sets the section box around the section box elements, padded by the tolerance.</summary>
        public void updateSectionBox()
        {
            var view = selectedView;
            var boxes = sectionBoxElements.Where(e => e != null && e.IsValidObject).Select(e => e.get_BoundingBox(null)).Where(b => b != null).ToList();
            if (view == null || boxes.Count == 0)
                return;
            if (!originalSectionBoxes.ContainsKey(view.Id))
                originalSectionBoxes[view.Id] = view.IsSectionBoxActive ? view.GetSectionBox() : null;
            var pad = toleranceOffset / CRevConstants.feetToMM;
            view.SetSectionBox(new BoundingBoxXYZ
            {
                Min = new XYZ(boxes.Min(b => b.Min.X) - pad, boxes.Min(b => b.Min.Y) - pad, boxes.Min(b => b.Min.Z) - pad),
                Max = new XYZ(boxes.Max(b => b.Max.X) + pad, boxes.Max(b => b.Max.Y) + pad, boxes.Max(b => b.Max.Z) + pad),
            });
        }

        /// <summary>Remembers the section box, so that ZoomLastSettings returns to it.</summary>
        public void saveViewSettings() => savedSectionBox = selectedView?.GetSectionBox();

        public void ZoomLastSettings()
        {
            if (savedSectionBox != null && selectedView != null)
                selectedView.SetSectionBox(savedSectionBox);
            else
                updateSectionBox();
        }

        /// <summary>Keeps the views as the preview left them.</summary>
        public void finishPreview() => originalSectionBoxes.Clear();

        /// <summary>Gives the views back the section boxes they had before the preview.</summary>
        public void rollBackPreview()
        {
            foreach (var entry in originalSectionBoxes)
            {
                var view = document.GetElement(entry.Key) as View3D;
                if (view == null)
                    continue;
                if (entry.Value != null)
                    view.SetSectionBox(entry.Value);
                else
                    view.IsSectionBoxActive = false;
            }
            originalSectionBoxes.Clear();
        }

        public void Dispose()
        {
            if (temporaryView == null || !temporaryView.IsValidObject)
                return;
            using (var transaction = new Transaction(document, "Preview view"))
            {
                transaction.Start();
                document.Delete(temporaryView.Id);
                transaction.Commit();
            }
            temporaryView = null;
        }
    }
}
