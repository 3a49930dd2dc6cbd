// BelviLix element and calculation layer (Welvidor.BelviLix): a wire of the model, the elements it joins and the circuits it carries.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitAPI.Electrical;

namespace Welvidor.BelviLix
{
    public class CRevWire : CRevElement
    {
        public CRevWire(Element wire) : base(wire)
        {
        }

        /// <summary>The elements (devices, switchboards or other wires) joined to the wire's ends.</summary>
        public List<Element> connectedElements => endConnectors.Select(c => c.neighbour()?.owner).Where(e => e != null).ToList();

        /// <summary>The circuits the wire carries: those its end devices share, or those of its one device.</summary>
        public List<ElectricalSystem> circuits
        {
            get
            {
                List<List<ElectricalSystem>> ends = connectedElements.OfType<FamilyInstance>()
                    .Select(f => ElectricalUtils.GetAllElectricalSystems(f.MEPModel) ?? new List<ElectricalSystem>())
                    .Where(l => l.Count > 0).ToList();
                if (ends.Count == 0)
                    return new List<ElectricalSystem>();
                return ends.Skip(1).Aggregate(ends[0], (common, next) => common.Where(s => next.Any(n => n.Id == s.Id)).ToList());
            }
        }

        /// <summary>
        /// The wire routes from one element to another: chains of wires joined end to end, passing
        /// no other element, that reach the final element. The wires of all routes are added to the
        /// list; wires in the ignored list are not followed. False when an element is missing.
        /// </summary>
        public static bool getWiresBetweenElements(Element fromElement, Element toElement, List<ElementId> ignoredWireIds,
            ref List<Element> wires, ref int numberOfWireRoutes, Element finalToElement)
        {
            if (fromElement == null || toElement == null)
                return false;
            Element target = finalToElement ?? toElement;
            var found = new List<List<Element>>();
            foreach (Element wire in wiresAt(fromElement))
                follow(wire, fromElement.Id, target.Id, new List<Element>(), ignoredWireIds, found);
            numberOfWireRoutes = found.Count;
            foreach (Element wire in found.SelectMany(r => r))
            {
                if (!wires.Any(w => w.Id == wire.Id))
                    wires.Add(wire);
            }
            return true;
        }

        /// <summary>The wires joined to the element.</summary>
        public static List<Element> wiresAt(Element element)
            => new CRevElement(element).endConnectors.Select(c => c.neighbour()?.owner).Where(e => e is Wire).GroupBy(e => e.Id).Select(g => g.First()).ToList();

        private static void follow(Element wire, ElementId cameFrom, ElementId targetId, List<Element> route, List<ElementId> ignoredWireIds, List<List<Element>> found)
        {
            if (route.Any(w => w.Id == wire.Id) || (ignoredWireIds != null && ignoredWireIds.Contains(wire.Id)))
                return;
            var extended = new List<Element>(route) { wire };
            foreach (Element next in new CRevWire(wire).connectedElements.Where(e => e.Id != cameFrom))
            {
                if (next.Id == targetId)
                    found.Add(extended);
                else if (next is Wire)
                    follow(next, wire.Id, targetId, extended, ignoredWireIds, found);
            }
        }
    }
}
