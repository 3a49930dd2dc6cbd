// ReSharper disable once CheckNamespace
namespace Welvidor.BelviLix.Features.Electrical
{
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using BelviLix.Common.Geometry;
    using RevitAPI.Common;
    using RevitAPI.Element;
    using RevitAPI.Geometry;

    /// <summary>
    /// Collects non-horizontal curve elements of one category. For each it draws an arrow from the
    /// high end to the low end through ArrowTools, records the arrow curve ids in the element's
    /// settings, and later deletes arrows through those stored ids.
    /// </summary>
    public class RiseArrowManager
    {
        public RiseArrowManager(UIApplication uiApp)
        {
            this.UiDocument = uiApp.ActiveUIDocument;
            // Starts empty. SelectElements appends to it and nothing here clears it, so the create
            // and delete methods act on every curve gathered since construction.
            this.CurveElements = new List<Element>();
        }

        /// <summary>
        /// Gets or sets the Curve element to have the arrows placed to.
        /// </summary>
        public List<Element> CurveElements { get; set; }

        /// <summary>
        /// Gets or sets the session UIDocument.
        /// </summary>
        public UIDocument UiDocument { get; set; }

        /// <summary>
        /// Checks that the current view is not a section, elevation or 3D view.
        /// </summary>
        /// <returns>False if active view is a section, elevation or 3D view, true otherwise.</returns>
        public bool CheckCurrentView()
        {
            if (this.UiDocument.ActiveView.ViewType == ViewType.Section || this.UiDocument.ActiveView.ViewType == ViewType.Elevation || this.UiDocument.ActiveView.ViewType == ViewType.ThreeD)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if selected items exists and have non horizontal curves.
        /// </summary>
        /// <param name="category">Element category.</param>
        /// <returns>False if no item is selected or if there are no elements with non horiontal curve, true otherwise.</returns>
        public bool SelectElements(BuiltInCategory category)
        {
            List<BuiltInCategory> categories = new List<BuiltInCategory>();
            categories.Add(category);

            CRevSelection pickedSelection = new CRevSelection(this.UiDocument);
            pickedSelection.filter.addRule(new CRevCategoryFilterRule(categories));

            List<Element> curveElements = null;
            // With a non-empty editor selection, elements come from the category-filtered
            // CRevSelection. Otherwise every instance of the category in the active view is used.
            if (this.UiDocument.Selection.Count() > 0)
            {
                curveElements = pickedSelection.selectElements(true, string.Empty);
            }
            else
            {
                curveElements = RevitAPI.Element.ElementIter.ElementInstances(this.UiDocument.Document, categories, this.UiDocument.ActiveView.Id);
            }

            // A null or empty result both return false. The null-conditional gives null, and the
            // ?? operator turns that into true.
            if (!curveElements?.Any() ?? true)
            {
                return false;
            }

            foreach (Element curveElement in curveElements)
            {
                CRevCurveElement curve = new CRevCurveElement(curveElement);
                // Horizontal curves get no arrow. If every candidate is horizontal, the method
                // returns false.
                if (curve.isHorizontal() == true)
                {
                    continue;
                }

                this.CurveElements.Add(curveElement);
            }

            if (this.CurveElements.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates rise arrows to the selected curves.
        /// </summary>
        public void CreateRiseArrows(LineStyle lineStyle)
        {
            foreach (Element curveElement in this.CurveElements)
            {
                CRevCurveElement curve = new CRevCurveElement(curveElement);
                // The connector at the curve's start point supplies the width that sizes the
                // arrow.
                CRevConnector lowConnector = curve.endConnectors.connectorByPos(curve.startPoint);
                double arrowAngle = System.Math.PI / 4.0;
                double arrowBase = lowConnector.connector.Width;
                // Half the connector width divided by cos 45°. For example, width 0.5 gives 0.25 /
                // 0.7071 ≈ 0.354, which is then checked against the minimum below.
                arrowBase = (arrowBase / 2.0) / System.Math.Cos(arrowAngle);

                // Enforce a minimum arrow base
                if (arrowBase < 0.32808398950131235)
                {
                    arrowBase = 0.32808398950131235;
                }

                // The arrow runs from the curve's high point to its low point, with the computed
                // base and a 45° angle.
                List<DetailCurve> arrowCurves = ArrowTools.DrawArrow(this.UiDocument, curve.highPoint, curve.lowPoint, arrowBase, arrowAngle, lineStyle);
                if (arrowCurves.Count > 0)
                {
                    CRevElementSettings settings = new CRevElementSettings(curve.element);
                    // k cycles 0, 1, 2, so the first three curves go to ArrowCurve1 to ArrowCurve3
                    // and a fourth would overwrite ArrowCurve1. Ids are stored as doubles.
                    int k = 0;
                    foreach (DetailCurve detailCurve in arrowCurves)
                    {
                        if (k == 0)
                        {
                            settings.setValue("ArrowCurve1", (double)RevitAPI.Element.ElemId.GetValue(detailCurve.Id));
                        }
                        else if (k == 1)
                        {
                            settings.setValue("ArrowCurve2", (double)RevitAPI.Element.ElemId.GetValue(detailCurve.Id));
                        }
                        else if (k == 2)
                        {
                            settings.setValue("ArrowCurve3", (double)RevitAPI.Element.ElemId.GetValue(detailCurve.Id));
                        }

                        k++;

                        if (k == 3)
                        {
                            k = 0;
                        }
                    }

                    // Settings are saved only when at least one arrow curve was drawn for this
                    // element.
                    settings.saveWithoutCommit();
                }
            }
        }

        /// <summary>
        /// Deletes rise arrows from the selected curves that have rise arrows.
        /// </summary>
        public void DeleteRiseArrows(string lineStyleName)
        {
            // With a selection, only the arrows recorded on curves already gathered by
            // SelectElements are deleted.
            if (this.UiDocument.Selection.Count() > 0)
            {
                List<ElementId> ids = new List<ElementId>();
                foreach (Element element in this.CurveElements)
                {
                    CRevElementSettings settings = new CRevElementSettings(element);
                    settings.load();
                    double c1 = 0;
                    double c2 = 0;
                    double c3 = 0;
                    settings.tryGetValue("ArrowCurve1", ref c1);
                    settings.tryGetValue("ArrowCurve2", ref c2);
                    settings.tryGetValue("ArrowCurve3", ref c3);
                    // A stored 0 means no arrow curve. An id is queued only if its element still
                    // exists, but the slot is reset to 0 either way, so an id whose element is
                    // gone is also cleared.
                    if (c1 != 0)
                    {
                        ElementId elementId = RevitAPI.Element.ElemId.Create((long)c1);
                        Element elem = null;
                        elem = this.UiDocument.Document.GetElement(elementId);
                        if (elem != null)
                        {
                            ids.Add(elementId);
                        }

                        settings.setValue("ArrowCurve1", 0.0);
                    }

                    if (c2 != 0)
                    {
                        ElementId elementId = RevitAPI.Element.ElemId.Create((long)c2);
                        Element elem = null;
                        elem = this.UiDocument.Document.GetElement(elementId);
                        if (elem != null)
                        {
                            ids.Add(elementId);
                        }

                        settings.setValue("ArrowCurve2", 0.0);
                    }

                    if (c3 != 0)
                    {
                        ElementId elementId = RevitAPI.Element.ElemId.Create((long)c3);
                        Element elem = null;
                        elem = this.UiDocument.Document.GetElement(elementId);
                        if (elem != null)
                        {
                            ids.Add(elementId);
                        }

                        settings.setValue("ArrowCurve3", 0.0);
                    }

                    settings.saveWithoutCommit();
                }

                // DeleteArrows is called only when at least one recorded arrow still exists.
                if (ids.Count > 0)
                {
                    ArrowTools.DeleteArrows(this.UiDocument, ids, this.UiDocument.ActiveView, lineStyleName);
                }
            }
            else
            {
                // Without a selection an empty id list is passed, so the helper has only the
                // active view and the line style name to work from.
                ArrowTools.DeleteArrows(this.UiDocument, new List<ElementId>(), this.UiDocument.ActiveView, lineStyleName);
            }
        }
    }
}
