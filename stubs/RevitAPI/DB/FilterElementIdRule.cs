// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FilterElementIdRule, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FilterElementIdRule : FilterRule
    {
        internal Func<ElementId, ElementId, bool> test; internal ElementId value;
        public override bool ElementPasses(Element element) { var p = Find(element); return p != null && test(p.AsElementId(), value); }
    }
}
