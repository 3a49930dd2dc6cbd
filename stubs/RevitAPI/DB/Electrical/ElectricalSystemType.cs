// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Electrical.ElectricalSystemType, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB.Electrical
{
    public enum ElectricalSystemType
    {
        Communication = 0,
        Data = 1,
        FireAlarm = 2,
        NurseCall = 3,
        PowerBalanced = 4,
        PowerCircuit = 5,
        PowerUnBalanced = 6,
        Security = 7,
        Telephone = 8,
        UndefinedSystemType = 9
    }
}
