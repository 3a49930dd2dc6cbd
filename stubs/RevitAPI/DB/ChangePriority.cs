// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ChangePriority, written from the add-ins' calls.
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
    public enum ChangePriority
    {
        FloorsRoofsStructuralWalls = 0, GridsLevelsReferencePlanes = 1, MEPAccessoriesFittingsSegmentsWires = 2, MEPCalculations = 3, MEPFixtures = 4, MEPSystems = 5, Annotations = 6, RoomsSpacesZones = 7, Rebar = 8, Structure = 9, Views = 10, DoorsOpeningsWindows = 11, FreeStandingComponents = 12, InteriorWalls = 13, Mass = 14, AnalyticalModel = 15
    }
}
