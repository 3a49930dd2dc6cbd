// BelviLix element and calculation layer (Welvidor.BelviLix): a duct type, offered by the duct connection tool.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace Welvidor.BelviLix
{
    public class CRevDuctType : CRevCurveType
    {
        public CRevDuctType(MEPCurveType curveType) : base(curveType)
        {
        }

        /// <summary>The document's duct types of the category (flexible ducts for OST_FlexDuctCurves, else rigid ones) with the shape, by name.</summary>
        public static List<CRevDuctType> ductTypes(Document document, BuiltInCategory category, ConnectorProfileType shape)
        {
            var typeClass = category == BuiltInCategory.OST_FlexDuctCurves ? typeof(FlexDuctType) : typeof(DuctType);
            return new FilteredElementCollector(document).OfClass(typeClass).Cast<MEPCurveType>()
                .Where(t => t.Shape == shape).OrderBy(t => t.Name).Select(t => new CRevDuctType(t)).ToList();
        }
    }
}
