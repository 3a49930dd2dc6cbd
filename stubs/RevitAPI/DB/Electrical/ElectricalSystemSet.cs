// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Electrical.ElectricalSystemSet, written from the add-ins' calls.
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
    public class ElectricalSystemSet : APIObject, IEnumerable
    {
        private readonly List<ElectricalSystem> items = new List<ElectricalSystem>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(ElectricalSystem item) { if (items.Contains(item)) return false; items.Add(item); return true; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
