// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.MEPSystemClassification, written from the add-ins' calls.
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
    public enum MEPSystemClassification
    {
        CableTrayConduit = 100,
        Communication = 14,
        Controls = 13,
        DataCircuit = 5,
        DomesticColdWater = 101,
        DomesticHotWater = 102,
        ElectricalCircuit = 103,
        ExhaustAir = 104,
        FireAlarm = 11,
        FireProtectWet = 105,
        GasSupply = 106,
        NurseCall = 12,
        OtherAir = 107,
        OtherPipe = 108,
        PowerCircuit = 109,
        ReturnAir = 110,
        ReturnHydronic = 111,
        Sanitary = 112,
        Security = 10,
        SupplyAir = 113,
        SupplyHydronic = 114,
        Telephone = 9,
        UndefinedSystemClassification = 0
    }
}
