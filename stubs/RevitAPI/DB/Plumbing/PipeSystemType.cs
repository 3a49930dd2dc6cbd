// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Plumbing.PipeSystemType, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB.Plumbing
{
    public enum PipeSystemType
    {
        ReturnHydronic = 0,
        Sanitary = 1,
        SupplyHydronic = 2,
        UndefinedSystemType = 3,
        GasSupply = 4
    }
}
