// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ElementLogicalFilter, written from the add-ins' calls.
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
    public abstract class ElementLogicalFilter : ElementFilter
    {
        internal readonly List<ElementFilter> filters;
        protected ElementLogicalFilter(IList<ElementFilter> filters) : base(false) { this.filters = filters.ToList(); }
        public IList<ElementFilter> GetFilters() => filters.ToList();
        public void SetFilters(IList<ElementFilter> filters) { this.filters.Clear(); this.filters.AddRange(filters); }
    }
}
