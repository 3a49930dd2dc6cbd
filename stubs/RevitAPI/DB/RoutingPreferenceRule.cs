// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.RoutingPreferenceRule, written from the add-ins' calls.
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
    public class RoutingPreferenceRule : APIObject
    {
        public RoutingPreferenceRule(ElementId MEPPartId, string description) { MEPPartId_ = MEPPartId; Description = description; }
        private readonly ElementId MEPPartId_;
        public ElementId MEPPartId => MEPPartId_;
        public string Description { get; set; }
        internal readonly List<RoutingCriterionBase> criteria = new List<RoutingCriterionBase>();
        public int NumberOfCriteria => criteria.Count;
        public RoutingCriterionBase GetCriterion(int index) => criteria[index];
        public void AddCriterion(RoutingCriterionBase criterion) => criteria.Add(criterion);
    }
}
