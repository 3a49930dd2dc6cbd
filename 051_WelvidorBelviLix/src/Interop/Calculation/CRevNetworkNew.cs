// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): a network of joined elements, in the order they were reached.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevNetworkNew
    {
        public CRevNetworkNew(IEnumerable<CRevDetailedElement> elements)
        {
            revElements = elements.ToList();
        }

        public List<CRevDetailedElement> revElements { get; }

        public List<Element> elements => revElements.Select(e => e.element).ToList();

        /// <summary>The elements whose end connectors all lie level.</summary>
        public List<CRevDetailedElement> elementsByHorizontalConnectors() => revElements.Where(e => e.endConnectors.nonHorizontalConnectors().Count == 0).ToList();

        /// <summary>The elements with an end connector that does not lie level.</summary>
        public List<CRevDetailedElement> elementsByNonHorizontalConnectors() => revElements.Where(e => e.endConnectors.nonHorizontalConnectors().Count > 0).ToList();
    }
}
