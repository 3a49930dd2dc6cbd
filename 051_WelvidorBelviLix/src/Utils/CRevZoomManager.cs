using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Shows elements in the view: zooms to them and, when asked, selects them. An element of a
    /// document that is not the active one has its document activated first.
    /// </summary>
    public static class CRevZoomManager
    {
        public static void showElements(UIDocument uiDocument, ICollection<ElementId> elementIds, bool select)
        {
            if (uiDocument == null || elementIds == null || elementIds.Count == 0)
            {
                return;
            }
            uiDocument.ShowElements(elementIds);
            if (select)
            {
                uiDocument.Selection.SetElementIds(elementIds);
            }
        }

        public static void showElements(UIDocument uiDocument, Element element, bool select)
        {
            if (element != null)
            {
                showElements(uiDocument, new List<ElementId> { element.Id }, select);
            }
        }

        public static void showElementsAndChangeDocumentOnDemand(Element element, bool select)
        {
            if (element == null || !element.IsValidObject)
            {
                return;
            }
            UIApplication uiApplication = RALBERENInteropModule.activeAddIn.UIApp;
            UIDocument uiDocument = uiApplication.ActiveUIDocument;
            if (uiDocument == null || !uiDocument.Document.Equals(element.Document))
            {
                uiDocument = uiApplication.OpenAndActivateDocument(element.Document.PathName);
            }
            showElements(uiDocument, element, select);
        }
    }
}
