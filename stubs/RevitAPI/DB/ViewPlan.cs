// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ViewPlan, written from the add-ins' calls.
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
    public class ViewPlan : View
    {
        internal ViewPlan() { }
        public static ViewPlan Create(Document document, ElementId viewFamilyTypeId, ElementId levelId) => document.AddElement(new ViewPlan { levelId = levelId, typeId = viewFamilyTypeId });
        private PlanViewRange viewRange = new PlanViewRange();
        public PlanViewRange GetViewRange() => viewRange;
        public void SetViewRange(PlanViewRange newViewRange) => viewRange = newViewRange;
        /// <summary>
        /// Fixed InvalidElementId here, unlike Revit, which returns the plan's underlay level.
        /// </summary>
        public ElementId GetUnderlayBaseLevel() => ElementId.InvalidElementId;
        public ElementId GetUnderlayTopLevel() => ElementId.InvalidElementId;
    }
}
