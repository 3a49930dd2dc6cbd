// BelviLix element and calculation layer (Welvidor.BelviLix): one element of a cable packet (a conduit, a union or other fitting, or the switchboard it starts from) and the circuits that run through it.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public class CRevCablePacketPart : CRevElement
    {
        /// <summary>The family of the unions that link devices to a cable packet.</summary>
        public const string UnionFamilyName = "Union-PACKET";

        public CRevCablePacketPart(Element element) : base(element)
        {
        }

        /// <summary>The ids of the circuits that run through the part.</summary>
        public HashSet<ElementId> circuits { get; } = new HashSet<ElementId>();

        /// <summary>True for a union of a cable packet, the fitting devices are linked to.</summary>
        public bool isUnion => Is(BuiltInCategory.OST_ConduitFitting) && Symbol?.Family?.Name == UnionFamilyName;

        public bool isConduit() => Is(BuiltInCategory.OST_Conduit);

        public void addCircuit(ElectricalSystem circuit) => circuits.Add(circuit.Id);

        /// <summary>
        /// The circuits of the devices linked to the part (a union); the devices are added to the
        /// terminal elements.
        /// </summary>
        public static List<ElectricalSystem> getCircuitsAtPart(CRevCablePacketPart part, ref List<CRevElement> terminalElements)
        {
            var result = new List<ElectricalSystem>();
            foreach (string deviceId in CRevCablePacket.getLinkedDeviceIds(part.element))
            {
                Element device = part.element.Document.GetElement(deviceId);
                if (device == null)
                    continue;
                terminalElements.Add(new CRevElement(device));
                List<ElectricalSystem> systems = ElectricalUtils.GetAllElectricalSystems((device as FamilyInstance)?.MEPModel);
                if (systems == null)
                    continue;
                result.AddRange(systems.Where(s => result.All(r => r.Id != s.Id)));
            }
            return result;
        }

        /// <summary>
        /// The cable of the circuit's wire type: the type's name, its weight and its section (the
        /// diameter as width; a height only for a flat cable), all in internal units.
        /// </summary>
        public static void getCableData(ElectricalSystem circuit, WireType wireType, ref string cableType, ref double weight, ref double width, ref double height)
        {
            cableType = wireType.Name;
            CElementParameters.tryGetValue(wireType, CSharedParamId.ElectricalCableWeight, ref weight, null);
            CElementParameters.tryGetValue(wireType, CSharedParamId.ElectricalCableDiameter, ref width, null);
            CElementParameters.tryGetValue(wireType, CSharedParamId.ElectricalCableHeight, ref height, null);
        }

        /// <summary>
        /// Binds the parameters of cable packets in the document: the one that keeps a union's
        /// linked devices to the conduit fittings, and the circuit numbers and ids to the conduits.
        /// </summary>
        public static void addParameterBindings(Document document)
        {
            CParamDefs definitions = CParamDefs.instance(document.Application);
            definitions.definition(CSharedParamId.arg09ElementCircuitSelectionRuleHidden)?.bindToCategory(document, BuiltInCategory.OST_ConduitFitting);
            definitions.definition(CSharedParamId.ParamIdElecCircuitNumber)?.bindToCategory(document, BuiltInCategory.OST_Conduit);
            definitions.definition(CSharedParamId.ParamIdElecCircuitIDs)?.bindToCategory(document, BuiltInCategory.OST_Conduit);
        }
    }
}
