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
        CableTrayConduit = 0,
        Communication = 1,
        Controls = 2,
        DataCircuit = 3,
        DomesticColdWater = 4,
        DomesticHotWater = 5,
        ElectricalCircuit = 6,
        ExhaustAir = 7,
        FireAlarm = 8,
        FireProtectWet = 9,
        GasSupply = 10,
        NurseCall = 11,
        OtherAir = 12,
        OtherPipe = 13,
        PowerCircuit = 14,
        ReturnAir = 15,
        ReturnHydronic = 16,
        Sanitary = 17,
        Security = 18,
        SupplyAir = 19,
        SupplyHydronic = 20,
        Telephone = 21,
        UndefinedSystemClassification = 22
    }
}
