// BelviLix element and calculation layer (Welvidor.BelviLix): an electrical circuit's own settings.
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.BelviLix
{
    public static class CRevCircuit
    {
        /// <summary>The wire type the circuit is set to, or null.</summary>
        public static WireType getCircuitWireType(ElectricalSystem circuit)
            => circuit.Document.GetElement(circuit.get_Parameter(BuiltInParameter.RBS_ELEC_CIRCUIT_WIRE_TYPE_PARAM)?.AsElementId() ?? ElementId.InvalidElementId) as WireType;
    }
}
