// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Analysis.AnalysisResultSchema, written from the add-ins' calls.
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
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Analysis
{
    public class AnalysisResultSchema
    {
        public AnalysisResultSchema(string name, string description) { Name = name; Description = description; }
        public string Name { get; set; }
        public string Description { get; set; }
        public ElementId AnalysisDisplayStyleId { get; set; } = ElementId.InvalidElementId;
        public bool IsVisible { get; set; } = true;
        /// <summary>
        /// The body is empty, so the unit names and multipliers are dropped, whereas Revit stores
        /// them for the result display.
        /// </summary>
        public void SetUnits(IList<string> names, IList<double> multipliers) { }
        public bool IsEqual(AnalysisResultSchema other) => other != null && other.Name == Name && other.Description == Description;
    }
}
