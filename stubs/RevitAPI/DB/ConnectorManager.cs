// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ConnectorManager, written from the add-ins' calls.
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
    public class ConnectorManager : APIObject
    {
        internal readonly List<Connector> list = new List<Connector>();
        internal ConnectorManager(Element owner) { Owner = owner; }
        public Element Owner { get; }
        public ConnectorSet Connectors { get { var s = new ConnectorSet(); foreach (var c in list) s.Insert(c); return s; } }
        public ConnectorSet UnusedConnectors { get { var s = new ConnectorSet(); foreach (var c in list.Where(c => !c.IsConnected)) s.Insert(c); return s; } }
        public Connector Lookup(int index) => list.FirstOrDefault(c => c.Id == index);
        internal Connector Add(Domain domain, XYZ origin, XYZ direction) { var c = new Connector(this, list.Count, domain, origin, direction); list.Add(c); return c; }
    }
}
