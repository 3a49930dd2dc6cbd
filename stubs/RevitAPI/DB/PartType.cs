// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.PartType, written from the add-ins' calls.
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
    public enum PartType
    {
        Cap = 100,
        Elbow = 101,
        PanelBoard = 102,
        SpudAdjustable = 103,
        SwitchBoard = 104,
        TapAdjustable = 105,
        TapPerpendicular = 106,
        Tee = 107,
        Transformer = 108,
        Transition = 109,
        TransitionPiece = 110,
        Undefined = 0,
        Union = 111,
        Tap = 112,
        SpudPerpendicular = 113,
        PipeFlange = 114
    }
}
