// BelviLix element and calculation layer (Welvidor.BelviLix): writes to each cable packet the circuits that run through it, and to each circuit the length of its supply cable.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public class CRevUpdateCablePacket
    {
        private readonly UIDocument uiDocument;

        public CRevUpdateCablePacket(UIDocument uiDocument)
        {
            this.uiDocument = uiDocument;
        }

        /// <summary>The elements to work on; with none, or with range 2, the whole project.</summary>
        public List<Element> preselectedElementList { get; set; } = new List<Element>();

        public int range { get; set; } = -1;

        public CRevOperationResult operationResult { get; } = new CRevOperationResult();

        /// <summary>
        /// The electrical elements to work on, cable trays, conduits and their fittings left out:
        /// the given ones, or all of the document when none are given or the range is 2.
        /// </summary>
        public static List<Element> filterCircuitAndDeviceElements(Document document, List<Element> elements, int range)
        {
            List<Element> candidates = elements == null || elements.Count == 0 || range == 2
                ? CRevElementIter.electricalElements(document, false) ?? new List<Element>()
                : elements;
            var excludeRule = new CRevCategoryFilterRule { inversed = true };
            excludeRule.addCondition(BuiltInCategory.OST_CableTray);
            excludeRule.addCondition(BuiltInCategory.OST_CableTrayFitting);
            excludeRule.addCondition(BuiltInCategory.OST_Conduit);
            excludeRule.addCondition(BuiltInCategory.OST_ConduitFitting);
            var filter = new CRevElementFilter();
            filter.addRule(excludeRule);
            return filter.filterElements(candidates);
        }

        /// <summary>
        /// The ids of the circuits of the elements (circuits themselves, the circuits of wires and
        /// of devices), each once; the circuits proper (not spares or spaces) are handed back too.
        /// </summary>
        public static List<long> fetchCircuitIds(List<Element> elements, ref List<Element> normalCircuitElements)
        {
            var ids = new List<long>();
            foreach (Element element in elements)
            {
                List<ElectricalSystem> circuits = element is ElectricalSystem system ? new List<ElectricalSystem> { system }
                    : element is Wire ? new CRevWire(element).circuits
                    : ElectricalUtils.GetAllElectricalSystems((element as FamilyInstance)?.MEPModel) ?? new List<ElectricalSystem>();
                foreach (ElectricalSystem circuit in circuits)
                {
                    if (ids.Contains(circuit.Id.Value))
                        continue;
                    ids.Add(circuit.Id.Value);
                    if (circuit.CircuitType == CircuitType.Circuit)
                        normalCircuitElements.Add(circuit);
                }
            }
            return ids;
        }

        /// <summary>Updates the cable packets of the circuits, or their supply cable lengths, in one transaction.</summary>
        public bool doTasks(bool updatePackets, bool updateSupplyLengths, bool isOwnCommand)
        {
            Document document = uiDocument.Document;
            var circuits = new List<Element>();
            fetchCircuitIds(filterCircuitAndDeviceElements(document, preselectedElementList, range), ref circuits);
            using (Transaction transaction = new Transaction(document, "Update cable packets"))
            {
                transaction.Start();
                CRevCablePacketPart.addParameterBindings(document);
                if (updatePackets)
                    updateCablePackets(document, circuits.Cast<ElectricalSystem>().ToList());
                if (updateSupplyLengths)
                    updateSupplyCableLengths(document, circuits.Cast<ElectricalSystem>().ToList());
                transaction.Commit();
            }
            return operationResult.isOverallSuccess;
        }

        /// <summary>
        /// Each conduit on the way from a union the circuits' devices are linked to, to the
        /// switchboard, gets the numbers and ids of the circuits that run through it.
        /// </summary>
        private void updateCablePackets(Document document, List<ElectricalSystem> circuits)
        {
            var circuitIds = new HashSet<ElementId>(circuits.Select(c => c.Id));
            var conduits = new Dictionary<ElementId, CRevCablePacketPart>();
            foreach (CRevCablePacketPart union in unionsOf(document, circuits))
            {
                var terminals = new List<CRevElement>();
                List<ElectricalSystem> unionCircuits = CRevCablePacketPart.getCircuitsAtPart(union, ref terminals).Where(c => circuitIds.Contains(c.Id)).ToList();
                var packet = new CRevCablePacket(new CRevNetWorkBuilderNew().buildNetwork(union, Domain.DomainCableTrayConduit, 0));
                try
                {
                    foreach (CRevCablePacketPart part in packet.getPathToPanelBoard(packet.cablePacketParts.First(p => p.Id64 == union.Id64)).Where(p => p.isConduit()))
                    {
                        if (!conduits.TryGetValue(part.ElemID, out CRevCablePacketPart conduit))
                            conduits[part.ElemID] = conduit = part;
                        unionCircuits.ForEach(conduit.addCircuit);
                    }
                }
                catch (ERevCablePacketInvalidOperationException ex)
                {
                    operationResult.addResultMessage(ex.MessageWithoutElementIds, ex.messageWithoutElementIdsCode, CRevResultMessage.ResultType.WARNING, union.element);
                }
            }
            foreach (CRevCablePacketPart conduit in conduits.Values)
            {
                List<ElectricalSystem> through = conduit.circuits.Select(id => document.GetElement(id) as ElectricalSystem).Where(c => c != null).ToList();
                conduit.Parameters.setValue(CSharedParamId.ParamIdElecCircuitNumber, string.Join(", ", through.Select(c => c.CircuitNumber)));
                conduit.Parameters.setValue(CSharedParamId.ParamIdElecCircuitIDs, string.Join(", ", through.Select(c => c.Id.Value)));
            }
        }

        /// <summary>
        /// Each circuit linked to a cable packet gets, as its supply cable length, the length of the
        /// conduits from the union to the switchboard (mm); a circuit with a single supply cable
        /// drawn from its switchboard gets that wire's cable length.
        /// </summary>
        private void updateSupplyCableLengths(Document document, List<ElectricalSystem> circuits)
        {
            CParamDefs.instance(document.Application).definition(MCElectFields.MCSupplyCableLength)?.bindToCategory(document, BuiltInCategory.OST_ElectricalCircuit);
            foreach (ElectricalSystem circuit in circuits)
            {
                var revCircuit = new CRevProjectCircuit(circuit);
                double length_mm = 0;
                if (revCircuit.elementWithCablePacketConnection != null)
                {
                    CRevCablePacketPart union = unionsOf(document, new List<ElectricalSystem> { circuit }).FirstOrDefault();
                    if (union == null)
                        continue;
                    var packet = new CRevCablePacket(new CRevNetWorkBuilderNew().buildNetwork(union, Domain.DomainCableTrayConduit, 0));
                    try
                    {
                        length_mm = packet.getPathToPanelBoard(packet.cablePacketParts.First(p => p.Id64 == union.Id64))
                            .Where(p => p.isConduit()).Sum(p => new CRevCurveElement(p.element).length_mm);
                    }
                    catch (ERevCablePacketInvalidOperationException ex)
                    {
                        operationResult.addResultMessage(ex.MessageWithoutElementIds, ex.messageWithoutElementIdsCode, CRevResultMessage.ResultType.WARNING, circuit);
                        continue;
                    }
                }
                else
                {
                    List<Element> supplyCables = revCircuit.supplyCables;
                    if (supplyCables.Count != 1 || !CElementParameters.tryGetValue(supplyCables[0], MCWireFields.MCCableLength, ref length_mm, UnitTypeId.Millimeters))
                        continue;
                }
                if (!CElementParameters.setValue(circuit, MCElectFields.MCSupplyCableLength, length_mm, UnitTypeId.Millimeters))
                    operationResult.addResultMessage("Supply cable length could not be written", -1, CRevResultMessage.ResultType.WARNING, circuit);
            }
        }

        /// <summary>The unions that devices of the circuits are linked to.</summary>
        private static List<CRevCablePacketPart> unionsOf(Document document, List<ElectricalSystem> circuits)
        {
            var devices = new HashSet<string>(circuits.SelectMany(c => c.Elements.Cast<Element>()).Select(e => e.UniqueId));
            return new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_ConduitFitting).WhereElementIsNotElementType()
                .Select(e => new CRevCablePacketPart(e))
                .Where(p => p.isUnion && CRevCablePacket.getLinkedDeviceIds(p.element).Any(devices.Contains)).ToList();
        }
    }
}
