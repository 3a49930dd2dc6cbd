// BelviLix element and calculation layer (Welvidor.BelviLix): makes the add-in's element of the right kind for a Revit element.
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>The add-in's elements of the given ones (with validOnly, deleted ones left out).</summary>
        public static List<CRevDetailedElement> convertToRevDetailElements(List<Element> elements, bool validOnly)
            => elements.Where(e => e != null && (!validOnly || e.IsValidObject)).Select(e => instance.createDetailedElement(e)).ToList();
    }
}
