// BelviLix element and calculation layer (Welvidor.BelviLix): finds the circuits whose supply cable is drawn as wires from the switchboard, and reports those drawn more than once.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public class CRevUpdateSupplyCableLengths
    {
        private readonly Document document;
        private readonly List<long> circuitIds;
        private readonly List<Element> supplyWiresWithSeveralCircuits = new List<Element>();

        public CRevUpdateSupplyCableLengths(UIDocument uiDocument, List<long> circuitIdsWithCablePacket, List<long> circuitIdsWithoutCablePacket)
        {
            document = uiDocument.Document;
            circuitIds = circuitIdsWithCablePacket.Concat(circuitIdsWithoutCablePacket).Distinct().ToList();
        }

        public CRevOperationResult operationResult { get; } = new CRevOperationResult();

        /// <summary>The circuits with exactly one supply cable drawn from their switchboard.</summary>
        public List<long> circuitIdsWithForcedSupplyCable { get; } = new List<long>();

        /// <summary>The circuits with more than one supply cable drawn from their switchboard.</summary>
        public List<long> circuitIdsWithMultipleForcedSupplyCables { get; } = new List<long>();

        /// <summary>Sorts the circuits by the number of their supply cables, and notes the supply cables that carry several circuits.</summary>
        public void filterCircuitsWithForcedSupplyCable()
        {
            foreach (long id in circuitIds)
            {
                if (!(document.GetElement(new ElementId(id)) is ElectricalSystem circuit))
                    continue;
                List<Element> supplyCables = new CRevProjectCircuit(circuit).supplyCables;
                if (supplyCables.Count == 1)
                    circuitIdsWithForcedSupplyCable.Add(id);
                else if (supplyCables.Count > 1)
                    circuitIdsWithMultipleForcedSupplyCables.Add(id);
                foreach (Element wire in supplyCables.Where(w => new CRevWire(w).circuits.Count > 1))
                {
                    if (supplyWiresWithSeveralCircuits.All(w => w.Id != wire.Id))
                        supplyWiresWithSeveralCircuits.Add(wire);
                }
            }
        }

        public void notifyAboutMultipleForcedSupplyCablesInCircuits()
        {
            foreach (long id in circuitIdsWithMultipleForcedSupplyCables)
                operationResult.addResultMessage("Circuit has several supply cables", -1, CRevResultMessage.ResultType.WARNING, document.GetElement(new ElementId(id)));
        }

        public void notifyAboutMultipleForcedSupplyCablesInWires()
        {
            foreach (Element wire in supplyWiresWithSeveralCircuits)
                operationResult.addResultMessage("Supply cable carries several circuits", -1, CRevResultMessage.ResultType.WARNING, wire);
        }
    }
}
