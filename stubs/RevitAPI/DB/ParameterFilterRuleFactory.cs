// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ParameterFilterRuleFactory, written from the add-ins' calls.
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
    public static class ParameterFilterRuleFactory
    {
        private static FilterRule Str(ElementId id, string v, Func<string, string, bool> t) => new FilterStringRule { parameterId = id, value = v, test = t };
        private static FilterRule Dbl(ElementId id, double v, double eps, Func<double, double, bool> t) => new FilterDoubleRule { parameterId = id, value = v, test = t };
        public static FilterRule CreateEqualsRule(ElementId parameter, string value) => Str(parameter, value, (a, b) => a == b);
        public static FilterRule CreateEqualsRule(ElementId parameter, string value, bool caseSensitive) => Str(parameter, value, (a, b) => string.Equals(a, b, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));
        public static FilterRule CreateEqualsRule(ElementId parameter, int value) => new FilterIntegerRule { parameterId = parameter, value = value, test = (a, b) => a == b };
        public static FilterRule CreateEqualsRule(ElementId parameter, double value, double epsilon) => Dbl(parameter, value, epsilon, (a, b) => Math.Abs(a - b) <= epsilon);
        public static FilterRule CreateEqualsRule(ElementId parameter, ElementId value) => new FilterElementIdRule { parameterId = parameter, value = value, test = (a, b) => a == b };
        public static FilterRule CreateNotEqualsRule(ElementId parameter, string value) => Str(parameter, value, (a, b) => a != b);
        public static FilterRule CreateNotEqualsRule(ElementId parameter, string value, bool caseSensitive) => Str(parameter, value, (a, b) => !string.Equals(a, b, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));
        public static FilterRule CreateNotEqualsRule(ElementId parameter, int value) => new FilterIntegerRule { parameterId = parameter, value = value, test = (a, b) => a != b };
        public static FilterRule CreateNotEqualsRule(ElementId parameter, ElementId value) => new FilterElementIdRule { parameterId = parameter, value = value, test = (a, b) => a != b };
        public static FilterRule CreateContainsRule(ElementId parameter, string value) => Str(parameter, value, (a, b) => a.Contains(b));
        public static FilterRule CreateContainsRule(ElementId parameter, string value, bool caseSensitive) => Str(parameter, value, (a, b) => caseSensitive ? a.Contains(b) : a.ToLowerInvariant().Contains(b.ToLowerInvariant()));
        public static FilterRule CreateBeginsWithRule(ElementId parameter, string value, bool caseSensitive) => Str(parameter, value, (a, b) => a.StartsWith(b, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));
        public static FilterRule CreateGreaterRule(ElementId parameter, double value, double epsilon) => Dbl(parameter, value, epsilon, (a, b) => a > b + epsilon);
        public static FilterRule CreateLessRule(ElementId parameter, double value, double epsilon) => Dbl(parameter, value, epsilon, (a, b) => a < b - epsilon);
        public static FilterRule CreateHasValueParameterRule(ElementId parameter) => new FilterHasValueRule { parameterId = parameter };
    }
}
