// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ElementMulticlassFilter, written from the add-ins' calls.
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
    public class ElementMulticlassFilter : ElementQuickFilter
    {
        private readonly IList<Type> types;
        public ElementMulticlassFilter(IList<Type> typeList) : this(typeList, false) { }
        public ElementMulticlassFilter(IList<Type> typeList, bool inverted) : base(inverted) { types = typeList; }
        internal override bool Test(Element element) => types.Any(t => t.IsInstanceOfType(element));
    }
}
