// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ElementTypeGroup, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Electrical;

namespace Autodesk.Revit.DB
{
    public enum ElementTypeGroup
    {
        WallType = 0, FloorType = 1, DuctType = 20, PipeType = 21, CableTrayType = 22, ConduitType = 23, ViewTypeFloorPlan = 30, ViewType3D = 31, TextNoteType = 40, DimensionType = 41
    }
}
