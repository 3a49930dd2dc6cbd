// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DocumentValidation, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public static class DocumentValidation
    {
        /// <summary>An element can be deleted when it exists in a document that is not read-only.</summary>
        public static bool CanDeleteElement(Document document, ElementId elementId) => !document.IsReadOnly && elementId != null && document.GetElement(elementId) != null;
    }
}
