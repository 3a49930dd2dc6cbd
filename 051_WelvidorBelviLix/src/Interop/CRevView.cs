// BelviLix element and calculation layer (Welvidor.BelviLix): a view of the model, with its window in the user interface and zooming to elements.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public class CRevView
    {
        public CRevView(View view)
        {
            this.view = view;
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

        /// <summary>Shows the element in the view's window.</summary>
        public static void zoomToElement(Document document, View view, ElementId elementId) => zoomToElements(new UIDocument(document), view.Id, new List<ElementId> { elementId });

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
