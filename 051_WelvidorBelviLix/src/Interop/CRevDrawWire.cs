// BelviLix element and calculation layer (Welvidor.BelviLix): the elements wires can be drawn to.
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static class CRevDrawWire
    {
        /// <summary>
        /// The selected element as a wire end: the element itself, or for an assembly its first
        /// member, when it has an electrical connector; else null.
        /// </summary>
        public static CRevElement checkSelectedElement(Element selectedElement)
        {
            Element candidate = selectedElement is AssemblyInstance assembly
                ? assembly.GetMemberIds().Select(id => assembly.Document.GetElement(id)).FirstOrDefault(e => e != null && new CRevElement(e).electricalConnector != null)
                : selectedElement;
            if (candidate == null)
                return null;
            var element = new CRevElement(candidate);
            return element.electricalConnector != null ? element : null;
        }
    }
}
