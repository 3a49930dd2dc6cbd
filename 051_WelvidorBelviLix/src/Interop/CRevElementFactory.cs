// BelviLix element and calculation layer (Welvidor.BelviLix): makes the add-in's element of the right kind for a Revit element.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevElementFactory
    {
        public static CRevElementFactory instance { get; } = new CRevElementFactory();

        /// <summary>A curve element for a duct, pipe, cable tray or conduit; a product element for a family instance; else a plain detailed element.</summary>
        public CRevDetailedElement createDetailedElement(Element element)
        {
            if (element == null) return null;
            if (element is MEPCurve) return new CRevCurveElement(element);
            if (element is FamilyInstance) return new CRevProductElement(element);
            return new CRevDetailedElement(element);
        }
    }
}
