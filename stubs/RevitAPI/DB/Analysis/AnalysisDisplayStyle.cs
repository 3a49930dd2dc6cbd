// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Analysis.AnalysisDisplayStyle, written from the add-ins' calls.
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
    public class AnalysisDisplayStyle : Element
    {
        internal AnalysisDisplayStyle() { }
        internal AnalysisDisplayColoredSurfaceSettings surface; internal AnalysisDisplayColorSettings color; internal AnalysisDisplayLegendSettings legend;
        public static ElementId FindByName(Document document, string name) => document.elements.Values.OfType<AnalysisDisplayStyle>().FirstOrDefault(s => s.Name == name)?.Id ?? ElementId.InvalidElementId;
        /// <summary>
        /// A name already used by another style is accepted and the duplicate is added, whereas
        /// Revit rejects a name that is not unique; FindByName then returns whichever match it
        /// meets first.
        /// </summary>
        public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document document, string name, AnalysisDisplayColoredSurfaceSettings coloredSurfaceSettings, AnalysisDisplayColorSettings colorSettings, AnalysisDisplayLegendSettings legendSettings)
            => document.AddElement(new AnalysisDisplayStyle { name = name, surface = coloredSurfaceSettings, color = colorSettings, legend = legendSettings });
        public AnalysisDisplayColorSettings GetColorSettings() => color;
        public AnalysisDisplayColoredSurfaceSettings GetColoredSurfaceSettings() => surface;
        public void SetColoredSurfaceSettings(AnalysisDisplayColoredSurfaceSettings settings) => surface = settings;
        public void SetColorSettings(AnalysisDisplayColorSettings settings) => color = settings;
        public AnalysisDisplayLegendSettings GetLegendSettings() => legend;
        public void SetLegendSettings(AnalysisDisplayLegendSettings settings) => legend = settings;
    }
}
