// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.PlanViewRange, written from the add-ins' calls.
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
    public class PlanViewRange : APIObject
    {
        private readonly Dictionary<PlanViewPlane, double> offsets = new Dictionary<PlanViewPlane, double>();
        private readonly Dictionary<PlanViewPlane, ElementId> levels = new Dictionary<PlanViewPlane, ElementId>();
        public double GetOffset(PlanViewPlane planViewPlane) => offsets.TryGetValue(planViewPlane, out var v) ? v : 0;
        public void SetOffset(PlanViewPlane planViewPlane, double offset) => offsets[planViewPlane] = offset;
        public ElementId GetLevelId(PlanViewPlane planViewPlane) => levels.TryGetValue(planViewPlane, out var v) ? v : ElementId.InvalidElementId;
        public void SetLevelId(PlanViewPlane planViewPlane, ElementId levelId) => levels[planViewPlane] = levelId;
    }
}
