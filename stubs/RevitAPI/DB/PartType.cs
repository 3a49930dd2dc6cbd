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
        Cap = 0,
        Elbow = 1,
        PanelBoard = 2,
        SpudAdjustable = 3,
        SwitchBoard = 4,
        TapAdjustable = 5,
        TapPerpendicular = 6,
        Tee = 7,
        Transformer = 8,
        Transition = 9,
        TransitionPiece = 10,
        Undefined = 11,
        Union = 12
    }
}
