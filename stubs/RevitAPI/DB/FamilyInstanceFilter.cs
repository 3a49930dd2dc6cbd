// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FamilyInstanceFilter, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FamilyInstanceFilter : ElementSlowFilter
    {
        private readonly ElementId symbolId;
        public FamilyInstanceFilter(Document document, ElementId familySymbolId) : base(false) { symbolId = familySymbolId; }
        internal override bool Test(Element element) => element is FamilyInstance && element.GetTypeId() == symbolId;
    }
}
