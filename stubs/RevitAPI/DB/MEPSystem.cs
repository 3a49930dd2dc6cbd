// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.MEPSystem, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;

namespace Autodesk.Revit.DB
{
    public class MEPSystem : Element
    {
        internal readonly List<Element> members = new List<Element>();
        internal MEPSystem() { }
        public ElementSet Elements { get { var s = new ElementSet(); foreach (var e in members) s.Insert(e); return s; } }
        public Element BaseEquipment { get; internal set; }
        public Connector BaseEquipmentConnector { get; internal set; }
        public ConnectorSet ConnectorManager_Connectors => new ConnectorSet();
        public bool IsEmpty => members.Count == 0;
        /// <summary>
        /// Always true in this stub, whereas Revit reports whether the system is currently valid.
        /// </summary>
        public bool IsValid => true;
        public void Add(ConnectorSet connectors) { foreach (Connector c in connectors) { c.MEPSystem = this; if (!members.Contains(c.Owner)) members.Add(c.Owner); } }
        public void Remove(ConnectorSet connectors) { foreach (Connector c in connectors) { if (c.MEPSystem == this) c.MEPSystem = null; members.Remove(c.Owner); } }
        public MEPSystemType GetSystemType() => Document?.GetElement(typeId) as MEPSystemType;
    }
}
