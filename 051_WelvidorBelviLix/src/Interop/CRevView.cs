// BelviLix element and calculation layer (Welvidor.BelviLix): a view of the model, with its window in the user interface and zooming to elements.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.View;

namespace Welvidor.BelviLix
{
    public partial class CRevView
    {
        public CRevView(View view)
        {
            this.view = view;
        }

        /// <summary>The view of the document with the id.</summary>
        public CRevView(Document document, ElementId viewId) : this(document.GetElement(viewId) as View)
        {
        }

        public View view { get; }

        public XYZ ViewDirection => view.ViewDirection;

        public ViewType ViewType => view.ViewType;

        public static CRevView activeView(Document document) => document?.ActiveView == null ? null : new CRevView(document.ActiveView);

        /// <summary>A view commands can work in: a document is open and its active view is not a template.</summary>
        public static bool isValidView(UIDocument uiDocument) => uiDocument?.ActiveView != null && !uiDocument.ActiveView.IsTemplate;

        /// <summary>The open window of the view, or null when the view is not open.</summary>
        public UIView uiView(UIDocument uiDocument) => uiDocument.GetOpenUIViews().FirstOrDefault(v => v.ViewId == view.Id);

        public void activateView(UIDocument uiDocument) => uiDocument.ActiveView = view;

        /// <summary>
        /// The model point under the screen point, in whichever open view's window holds it (this
        /// view's when none does); null when no view is open.
        /// </summary>
        public XYZ toModelCoordinatesInAllViews(UIDocument uiDocument, System.Drawing.Point point)
        {
            var uiViews = uiDocument.GetOpenUIViews();
            var under = uiViews.FirstOrDefault(v =>
            {
                var rect = v.GetWindowRectangle();
                return point.X >= rect.Left && point.X <= rect.Right && point.Y >= rect.Top && point.Y <= rect.Bottom;
            }) ?? uiView(uiDocument);
            var underView = under == null ? null : uiDocument.Document.GetElement(under.ViewId) as View;
            return underView?.ToModelCoordinatesIn(under, point);
        }

        /// <summary>The screen point of the model point in this view's window (the origin when the view is not open).</summary>
        public System.Drawing.Point toPhysicalCoordinatesInAllViews(UIDocument uiDocument, XYZ point)
        {
            var open = uiView(uiDocument);
            if (open == null)
                return System.Drawing.Point.Empty;
            var rect = open.GetWindowRectangle();
            var corners = open.GetZoomCorners();
            XYZ min = corners.First(), max = corners.Last();
            var diagonal = max - min;
            var fx = (point - min).DotProduct(view.RightDirection) / diagonal.DotProduct(view.RightDirection);
            var fy = 1 - (point - min).DotProduct(view.UpDirection) / diagonal.DotProduct(view.UpDirection);
            return new System.Drawing.Point(rect.Left + (int)Math.Round(fx * (rect.Right - rect.Left)), rect.Top + (int)Math.Round(fy * (rect.Bottom - rect.Top)));
        }

        /// <summary>Shows the element in the view's window.</summary>
        public static void zoomToElement(Document document, UIView view, ElementId elementId) => zoomToElements(new UIDocument(document), view.ViewId, new List<ElementId> { elementId });

        public static void zoomToElements(UIDocument uiDocument, ElementId viewId, ICollection<ElementId> elementIds)
        {
            if (uiDocument.ActiveView == null || uiDocument.ActiveView.Id != viewId)
            {
                var view = uiDocument.Document.GetElement(viewId) as View;
                if (view != null) uiDocument.ActiveView = view;
            }
            uiDocument.ShowElements(elementIds);
        }

        /// <summary>Gives the view a work plane (the plane of its level) when it has none; true when it has one afterwards.</summary>
        public static bool ensureWorkplane(View view, string transactionName)
        {
            if (view.SketchPlane != null) return true;
            var elevation = view.GenLevel?.Elevation ?? 0;
            using (var transaction = new Transaction(view.Document, transactionName))
            {
                transaction.Start();
                view.SketchPlane = SketchPlane.Create(view.Document, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, elevation)));
                transaction.Commit();
            }
            return view.SketchPlane != null;
        }
    }
}
