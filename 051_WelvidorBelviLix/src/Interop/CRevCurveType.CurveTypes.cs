// BelviLix element and calculation layer (Welvidor.BelviLix): the document's curve types of a category.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveType
    {
        /// <summary>The document's types of the curves of the category (pipes, flexible pipes, ducts, ...), by name.</summary>
        public static List<CRevCurveType> curveTypes(Document document, BuiltInCategory category)
            => new FilteredElementCollector(document).OfClass(typeof(MEPCurveType)).Cast<MEPCurveType>()
                .Select(t => new CRevCurveType(t)).Where(t => t.category == category).OrderBy(t => t.typeName).ToList();
    }
}
