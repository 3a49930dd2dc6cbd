// BelviLix element and calculation layer (Welvidor.BelviLix): a circuit of the project, its elements, where its cables enter it (a cable packet or a supply cable) and the wire paths from there.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.BelviLix
{
    public class CRevProjectCircuit
    {
        public CRevProjectCircuit(ElectricalSystem circuit)
        {
            this.circuit = circuit;
        }

        public ElectricalSystem circuit { get; }

        /// <summary>The elements of the circuit (its switchboard left out).</summary>
        public List<CRevElement> elements => circuit == null ? new List<CRevElement>() : circuit.Elements.Cast<Element>().Select(e => new CRevElement(e)).ToList();

        /// <summary>The first element of the circuit that is linked to a union of a cable packet, or null.</summary>
        public Element elementWithCablePacketConnection
        {
            get
            {
                if (circuit == null)
                    return null;
                var linked = new HashSet<string>(new FilteredElementCollector(circuit.Document).OfCategory(BuiltInCategory.OST_ConduitFitting)
                    .WhereElementIsNotElementType().Where(e => new CRevCablePacketPart(e).isUnion)
                    .SelectMany(CRevCablePacket.getLinkedDeviceIds));
                return elements.Select(e => e.element).FirstOrDefault(e => linked.Contains(e.UniqueId));
            }
        }

        /// <summary>The wires that run from the circuit's switchboard straight to an element of the circuit.</summary>
        public List<Element> supplyCables
        {
            get
            {
                Element panel = circuit?.BaseEquipment;
                if (panel == null)
                    return new List<Element>();
                var members = new HashSet<ElementId>(elements.Select(e => e.ElemID));
                return CRevWire.wiresAt(panel).Where(w => new CRevWire(w).connectedElements.Any(e => members.Contains(e.Id))).ToList();
            }
        }

        /// <summary>The element of the circuit its supply cable runs to, or null.</summary>
        public Element elementWithSupplyCable
        {
            get
            {
                Element panel = circuit?.BaseEquipment;
                var members = new HashSet<ElementId>(elements.Select(e => e.ElemID));
                return supplyCables.SelectMany(w => new CRevWire(w).connectedElements).FirstOrDefault(e => e.Id != panel.Id && members.Contains(e.Id));
            }
        }

        /// <summary>
        /// Every path along the wires from the element where the cables enter the circuit (the one
        /// linked to a cable packet, else the one the supply cable runs to) to an element where the
        /// wiring ends; each path is the ids of its elements in order. ClosedLoop when the wiring
        /// comes back to an element of the path, NoCablePacket when there is no such element.
        /// </summary>
        public GettingCircuitElementPathsResult getCircuitElementPathsFromCablePacketOwningDevice(ref List<List<ElementId>> paths)
        {
            Element start = elementWithCablePacketConnection ?? elementWithSupplyCable;
            if (start == null)
                return GettingCircuitElementPathsResult.NoCablePacket;
            var members = new HashSet<ElementId>(elements.Select(e => e.ElemID));
            var found = new List<List<ElementId>>();
            if (!walk(start, null, new List<ElementId>(), members, found))
                return GettingCircuitElementPathsResult.ClosedLoop;
            paths.AddRange(found);
            return GettingCircuitElementPathsResult.Success;
        }

        private static bool walk(Element element, ElementId cameFrom, List<ElementId> path, HashSet<ElementId> members, List<List<ElementId>> found)
        {
            var extended = new List<ElementId>(path) { element.Id };
            var next = new List<Element>();
            foreach (Element wire in CRevWire.wiresAt(element))
            {
                foreach (Element other in reachedElements(wire, element.Id, new HashSet<ElementId>()))
                {
                    if (members.Contains(other.Id) && other.Id != cameFrom && next.All(n => n.Id != other.Id))
                        next.Add(other);
                }
            }
            if (next.Count == 0)
            {
                found.Add(extended);
                return true;
            }
            foreach (Element other in next)
            {
                if (extended.Contains(other.Id))
                    return false;
                if (!walk(other, element.Id, extended, members, found))
                    return false;
            }
            return true;
        }

        /// <summary>The elements other than wires that the wire reaches, through wires joined end to end.</summary>
        private static List<Element> reachedElements(Element wire, ElementId cameFrom, HashSet<ElementId> visited)
        {
            var result = new List<Element>();
            if (!visited.Add(wire.Id))
                return result;
            foreach (Element next in new CRevWire(wire).connectedElements.Where(e => e.Id != cameFrom))
            {
                if (next is Wire)
                    result.AddRange(reachedElements(next, wire.Id, visited));
                else
                    result.Add(next);
            }
            return result;
        }
    }
}
