// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DetailCurveArray, written from the add-ins' calls.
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
    public class DetailCurveArray : APIObject, IEnumerable
    {
        private readonly List<DetailCurve> items = new List<DetailCurve>();
        public int Size => items.Count;
        public void Append(DetailCurve item) => items.Add(item);
        public DetailCurve get_Item(int index) => items[index];
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
