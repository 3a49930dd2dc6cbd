// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ElementTransformUtils, copying view-specific elements from one view to another.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public static partial class ElementTransformUtils
    {
        public static ICollection<ElementId> CopyElements(View sourceView, ICollection<ElementId> elementsToCopy, View destinationView, Transform additionalTransform, CopyPasteOptions options)
        {
            var ids = CopyElements(sourceView.Document, elementsToCopy, destinationView.Document, additionalTransform, options);
            foreach (var id in ids) destinationView.Document.GetElement(id).OwnerViewId = destinationView.Id;
            return ids;
        }
    }
}
