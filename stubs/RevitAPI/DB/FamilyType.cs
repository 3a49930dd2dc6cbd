// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FamilyType, written from the add-ins' calls.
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
    public class FamilyType : APIObject
    {
        internal readonly Dictionary<FamilyParameter, object> values = new Dictionary<FamilyParameter, object>();
        internal FamilyType(string name) { Name = name; }
        public string Name { get; internal set; }
        public bool HasValue(FamilyParameter familyParameter) => values.ContainsKey(familyParameter);
        public double? AsDouble(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out var v) && v is double d ? d : (double?)null;
        public int? AsInteger(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out var v) && v is int i ? i : (int?)null;
        public string AsString(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out var v) ? v as string : null;
        public ElementId AsElementId(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out var v) ? v as ElementId : null;
        /// <summary>
        /// This stub gives the raw value as invariant text, whereas Revit formats it with the
        /// document's units.
        /// </summary>
        public string AsValueString(FamilyParameter familyParameter) => values.TryGetValue(familyParameter, out var v) ? Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) : null;
    }
}
