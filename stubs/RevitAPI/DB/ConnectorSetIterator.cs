// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ConnectorSetIterator, written from the add-ins' calls.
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
    public class ConnectorSetIterator : APIObject, IEnumerator
    {
        private readonly List<Connector> items; private int index = -1;
        internal ConnectorSetIterator(List<Connector> items) { this.items = items; }
        public object Current => items[index];
        public bool MoveNext() => ++index < items.Count;
        public void Reset() => index = -1;
    }
}
