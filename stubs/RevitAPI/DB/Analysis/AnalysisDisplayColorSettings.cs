// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Analysis.AnalysisDisplayColorSettings, written from the add-ins' calls.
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
    public class AnalysisDisplayColorSettings
    {
        internal readonly List<AnalysisDisplayColorEntry> entries = new List<AnalysisDisplayColorEntry>();
        public Color MinColor { get; set; } = new Color(0, 0, 255);
        public Color MaxColor { get; set; } = new Color(255, 0, 0);
        public AnalysisDisplayStyleColorSettingsType ColorSettingsType { get; set; } = AnalysisDisplayStyleColorSettingsType.GradientColor;
        public void SetIntermediateColors(IList<AnalysisDisplayColorEntry> map) { entries.Clear(); entries.AddRange(map); }
        public IList<AnalysisDisplayColorEntry> GetIntermediateColors() => entries.ToList();
    }
}
