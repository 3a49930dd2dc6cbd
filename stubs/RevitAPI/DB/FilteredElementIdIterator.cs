// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FilteredElementIdIterator, written from the add-ins' calls.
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
    public class FilteredElementIdIterator : IEnumerator<ElementId>
    {
        private readonly List<ElementId> items; private int index = -1;
        internal FilteredElementIdIterator(List<ElementId> items) { this.items = items; }
        public ElementId Current => items[index];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++index < items.Count;
        public void Reset() => index = -1;
        public void Dispose() { }
    }
}
