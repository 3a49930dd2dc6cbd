// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ViewFamily, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public enum ViewFamily
    {
        Invalid = 0, ThreeDimensional = 102, Walkthrough = 103, ImageView = 104, Schedule = 106, CostReport = 107, LoadsReport = 108, PressureLossReport = 109, Legend = 110, PanelSchedule = 111, GraphicalColumnSchedule = 112, StructuralPlan = 113, Elevation = 114, Section = 115, Detail = 116, FloorPlan = 117, CeilingPlan = 118, AreaPlan = 119, Drafting = 120, Sheet = 121, SystemsAnalysisReport = 122
    }
}
