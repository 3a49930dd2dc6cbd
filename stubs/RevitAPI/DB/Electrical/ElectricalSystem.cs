// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Electrical.ElectricalSystem, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Electrical
{
    public class ElectricalSystem : MEPSystem
    {
        internal ElectricalSystem() { }
        public ElectricalSystemType SystemType { get; internal set; }
        private string circuitNumber;
        public string CircuitNumber { get => circuitNumber ?? Name; internal set => circuitNumber = value; }
        public string LoadName { get; set; } = "";
        public string PanelName => BaseEquipment?.Name ?? "";
        public double Voltage { get; internal set; }
        public int PolesNumber { get; internal set; } = 1;
        public double ApparentLoad { get; internal set; }
        public double Length { get; internal set; }
        public void SelectPanel(FamilyInstance panel) { var old = BaseEquipment; Document?.Change(this, "panel", () => BaseEquipment = old); BaseEquipment = panel; }
        public void DisconnectPanel() { var old = BaseEquipment; Document?.Change(this, "panel", () => BaseEquipment = old); BaseEquipment = null; }
        /// <summary>
        /// Both this and RemoveFromCircuit only edit the member list and always return true in this
        /// stub, with none of the checks Revit makes on the components.
        /// </summary>
        public bool AddToCircuit(ElementSet components) { foreach (Element e in components) if (!members.Contains(e)) members.Add(e); return true; }
        public bool RemoveFromCircuit(ElementSet components) { foreach (Element e in components) members.Remove(e); return true; }
        public string StartSlot { get; internal set; } = "";
        public CircuitType CircuitType { get; internal set; } = CircuitType.Circuit;
    }
}
