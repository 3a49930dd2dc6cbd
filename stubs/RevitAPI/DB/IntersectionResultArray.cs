// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.IntersectionResultArray, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class IntersectionResultArray : APIObject, IEnumerable
    {
        private readonly List<IntersectionResult> items = new List<IntersectionResult>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IntersectionResult get_Item(int index) => items[index];
        [System.Runtime.CompilerServices.IndexerName("Items")]
        public IntersectionResult this[int index] => items[index];
        public void Append(IntersectionResult item) => items.Add(item);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
