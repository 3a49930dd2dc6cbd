namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    using System.Collections.Generic;
    using Autodesk.Revit.DB;
    using Welvidor.BelviLix.Electrical.Element;

    /// <summary>
    /// One part of a circuit split for drawing: the devices it holds and the circuit it comes from.
    /// </summary>
    public class PartialCircuit
    {
        public List<ElectricalDevice> Devices { get; } = new List<ElectricalDevice>();

        public ElementId MainCircuitId { get; set; }
    }
}
