// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FilterHasValueRule, written from the add-ins' calls.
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
    public class FilterHasValueRule : FilterRule
    {
        public override bool ElementPasses(Element element) { var p = Find(element); return p != null && p.HasValue; }
    }
}
