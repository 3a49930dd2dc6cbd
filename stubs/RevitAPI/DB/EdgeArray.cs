// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.EdgeArray, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class EdgeArray : APIObject, IEnumerable
    {
        private readonly List<Edge> items = new List<Edge>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public void Append(Edge item) => items.Add(item);
        public Edge get_Item(int index) => items[index];
        [System.Runtime.CompilerServices.IndexerName("Items")]
        public Edge this[int index] => items[index];
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
