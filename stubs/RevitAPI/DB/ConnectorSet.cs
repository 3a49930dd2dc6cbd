// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ConnectorSet, written from the add-ins' calls.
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
    public class ConnectorSet : APIObject, IEnumerable
    {
        private readonly List<Connector> items = new List<Connector>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(Connector item) { if (items.Contains(item)) return false; items.Add(item); return true; }
        public bool Erase(Connector item) => items.Remove(item);
        public bool Contains(Connector item) => items.Contains(item);
        public void Clear() => items.Clear();
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        public ConnectorSetIterator ForwardIterator() => new ConnectorSetIterator(items);
        public ConnectorSetIterator GetConnectorSetIterator() => new ConnectorSetIterator(items);
    }
}
