// BelviLix element and calculation layer (Welvidor.BelviLix): insulating an element with the insulation type its insulation text names.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static partial class CRevUtil
    {
        /// <summary>
        /// Insulates the element with the insulation type of the name, at the insulation thickness the
        /// element already has (its reference thickness); false when it has none or can't be insulated.
        /// </summary>
        public static bool insulate(Document document, Element element, string insulationTypeName)
        {
            double thickness = element.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS)?.AsDouble() ?? 0;
            return thickness > 0 && insulate(element, thickness, insulationTypeName);
        }
    }
}
