// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.SelectableInViewFilter, written from the add-ins' calls.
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
    public class SelectableInViewFilter : ElementSlowFilter
    {
        private readonly VisibleInViewFilter visible;
        public SelectableInViewFilter(Document document, ElementId viewId) : this(document, viewId, false) { }
        public SelectableInViewFilter(Document document, ElementId viewId, bool inverted) : base(inverted) { visible = new VisibleInViewFilter(document, viewId); }
        internal override bool Test(Element element) => visible.PassesElement(element) && !(element is ElementType);
    }
}
