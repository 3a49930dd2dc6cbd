// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.SolidCurveIntersection, written from the add-ins' calls.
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
    public class SolidCurveIntersection : APIObject, IEnumerable<Curve>
    {
        internal readonly List<Curve> segments = new List<Curve>();
        public int SegmentCount => segments.Count;
        public Curve GetCurveSegment(int index) => segments[index];
        public IEnumerator<Curve> GetEnumerator() => segments.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => segments.GetEnumerator();
    }
}
