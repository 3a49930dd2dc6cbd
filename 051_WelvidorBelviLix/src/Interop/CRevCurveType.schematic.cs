// BelviLix element and calculation layer (Welvidor.BelviLix): the curve types of a category in a project.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveType
    {
        /// <summary>The project's types of the curves of the category, by name.</summary>
        public static List<CRevCurveType> curveTypes(Document document, BuiltInCategory category)
            => new FilteredElementCollector(document).OfClass(typeof(MEPCurveType)).Cast<MEPCurveType>()
                .Select(t => new CRevCurveType(t)).Where(t => t.category == category).OrderBy(t => t.typeName).ToList();
    }
}
