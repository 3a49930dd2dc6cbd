// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.BoundingBoxContainsPointFilter, written from the add-ins' calls.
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
    public class BoundingBoxContainsPointFilter : ElementQuickFilter
    {
        private readonly XYZ point; private readonly double tolerance;
        public BoundingBoxContainsPointFilter(XYZ point) : this(point, 0, false) { }
        public BoundingBoxContainsPointFilter(XYZ point, double tolerance, bool inverted) : base(inverted) { this.point = point; this.tolerance = tolerance; }
        internal override bool Test(Element element) { var b = element.get_BoundingBox(null); return b != null && new Outline(b.Min, b.Max).Contains(point, tolerance); }
    }
}
