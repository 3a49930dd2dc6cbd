using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Dimension types of the routing tools' previews: found or made by name, scaled and coloured.
    /// </summary>
    public static class DimensionTypeUtils
    {
        /// <summary>
        /// The dimension type of the given style and name; made, when missing, as a copy of the first
        /// type of that style. Its tick mark, when it has one, becomes a copy named arrowTypeName.
        /// Null when the document holds no type of that style.
        /// </summary>
        public static DimensionType GetOrCreateDimensionType(this Document doc, DimensionStyleType styleType, string typeName, string arrowTypeName)
        {
            var types = new FilteredElementCollector(doc).OfClass(typeof(DimensionType)).Cast<DimensionType>()
                .Where(t => t.StyleType == styleType).ToList();
            var found = types.FirstOrDefault(t => t.Name == typeName);
            if (found != null || types.Count == 0)
                return found;

            var created = (DimensionType)types[0].Duplicate(typeName);
            var tickMark = created.LookupParameter("Tick Mark");
            var arrowType = tickMark == null ? null : doc.GetElement(tickMark.AsElementId()) as ElementType;
            if (arrowType != null)
            {
                var arrow = new FilteredElementCollector(doc).OfClass(arrowType.GetType()).Cast<ElementType>()
                    .FirstOrDefault(t => t.Name == arrowTypeName) ?? arrowType.Duplicate(arrowTypeName);
                tickMark.Set(arrow.Id);
            }
            return created;
        }

        /// <summary>
        /// Multiplies the type's text size by the coefficient.
        /// </summary>
        public static void Scale(this DimensionType dimensionType, double coefficient)
        {
            var textSize = dimensionType.get_Parameter(BuiltInParameter.TEXT_SIZE);
            textSize?.Set(textSize.AsDouble() * coefficient);
        }

        /// <summary>
        /// Sets the type's line colour (0x00BBGGRR).
        /// </summary>
        public static void SetColor(this DimensionType dimensionType, long color)
        {
            dimensionType.get_Parameter(BuiltInParameter.LINE_COLOR)?.Set((int)color);
        }
    }
}
