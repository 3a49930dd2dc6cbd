// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.VisibleInViewFilter, written from the add-ins' calls.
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
    public class VisibleInViewFilter : ElementQuickFilter
    {
        private readonly ElementId viewId; private readonly Document document;
        public VisibleInViewFilter(Document document, ElementId viewId) : this(document, viewId, false) { }
        public VisibleInViewFilter(Document document, ElementId viewId, bool inverted) : base(inverted) { this.document = document; this.viewId = viewId; }
        /// <summary>
        /// Checks only hidden elements and categories; Revit also applies crop and view range.
        /// </summary>
        internal override bool Test(Element element) { var v = document.GetElement(viewId) as View; return v != null && !element.IsHidden(v) && (element.Category == null || !v.GetCategoryHidden(element.Category.Id)); }
    }
}
