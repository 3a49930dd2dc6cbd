// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FormatOptions, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FormatOptions : APIObject
    {
        public FormatOptions() : this(UnitTypeId.General) { }
        public FormatOptions(ForgeTypeId unitTypeId) { unit = unitTypeId; }
        private ForgeTypeId unit;
        public bool UseDefault { get; set; }
        public double Accuracy { get; set; } = 0.01;
        public ForgeTypeId GetUnitTypeId() => unit;
        public void SetUnitTypeId(ForgeTypeId unitTypeId) => unit = unitTypeId;
    }
}
