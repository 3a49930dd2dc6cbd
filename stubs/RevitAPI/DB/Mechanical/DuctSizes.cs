// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Mechanical.DuctSizes, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Mechanical
{
    public class DuctSizes : APIObject, IEnumerable<MEPSize>
    {
        internal readonly List<MEPSize> list = new List<MEPSize>();
        public int Count => list.Count;
        public IEnumerator<MEPSize> GetEnumerator() => list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }
}
