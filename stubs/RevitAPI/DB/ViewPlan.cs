// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ViewPlan, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ViewPlan : View
    {
        internal ViewPlan() { }
        public static ViewPlan Create(Document document, ElementId viewFamilyTypeId, ElementId levelId) => document.AddElement(new ViewPlan { levelId = levelId, typeId = viewFamilyTypeId });
    }
}
