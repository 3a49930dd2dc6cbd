// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.BoundingBoxIsInsideFilter, written from the add-ins' calls.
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
    public class BoundingBoxIsInsideFilter : ElementQuickFilter
    {
        private readonly Outline outline; private readonly double tolerance;
        public BoundingBoxIsInsideFilter(Outline outline) : this(outline, 0, false) { }
        public BoundingBoxIsInsideFilter(Outline outline, bool inverted) : this(outline, 0, inverted) { }
        public BoundingBoxIsInsideFilter(Outline outline, double tolerance, bool inverted) : base(inverted) { this.outline = outline; this.tolerance = tolerance; }
        internal override bool Test(Element element) { var b = element.get_BoundingBox(null); return b != null && outline.Contains(b.Min, tolerance) && outline.Contains(b.Max, tolerance); }
    }
}
