// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ElementIntersectsSolidFilter, written from the add-ins' calls.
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
    public class ElementIntersectsSolidFilter : ElementSlowFilter
    {
        private readonly Solid solid;
        public ElementIntersectsSolidFilter(Solid solid) : this(solid, false) { }
        public ElementIntersectsSolidFilter(Solid solid, bool inverted) : base(inverted) { this.solid = solid; }
        /// <summary>
        /// Only bounding boxes are compared here; Revit tests the element's actual geometry against
        /// the solid.
        /// </summary>
        internal override bool Test(Element element) { var b = element.get_BoundingBox(null); var s = solid.GetBoundingBox(); return b != null && new Outline(s.Min, s.Max).Intersects(new Outline(b.Min, b.Max), 0); }
    }
}
