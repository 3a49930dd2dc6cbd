// BelviLix element and calculation layer (Welvidor.BelviLix): the elements of a category in a view that an element or a point meets.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static partial class CRevElementIter
    {
        /// <summary>The view's elements of the category whose curves or boxes the element meets.</summary>
        public static List<Element> getIntersectedElements(Element element, BuiltInCategory category, ElementId viewId)
            => getIntersectedElements(element, new FilteredElementCollector(element.Document, viewId).OfCategory(category).WhereElementIsNotElementType().ToElements().ToList(),
                viewId, new List<Tuple<ElementId, List<XYZ>>>());

        /// <summary>The elements of the category whose boxes in the view hold the point (seen from above).</summary>
        public static List<Element> getIntersectedElements(Document document, XYZ point, BuiltInCategory category, ElementId viewId)
            => getIntersectedElements(document, point, new List<BuiltInCategory> { category }, viewId);
    }
}
