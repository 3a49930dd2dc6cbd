// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FilterElementIdRule, written from the add-ins' calls.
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
    public class FilterElementIdRule : FilterRule
    {
        internal Func<ElementId, ElementId, bool> test; internal ElementId value;
        public override bool ElementPasses(Element element) { var p = Find(element); return p != null && test(p.AsElementId(), value); }
        public FilterElementIdRule(FilterableValueProvider valueProvider, FilterNumericRuleEvaluator evaluator, ElementId ruleValue)
        {
            parameterId = (valueProvider as ParameterValueProvider)?.Parameter ?? ElementId.InvalidElementId;
            value = ruleValue;
            test = (a, b) => evaluator.Compare(a.Value.CompareTo(b.Value));
        }
        internal FilterElementIdRule() { }
    }
}
