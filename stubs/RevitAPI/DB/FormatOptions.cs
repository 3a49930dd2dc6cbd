// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FormatOptions, written from the add-ins' calls.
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
    public partial class FormatOptions : APIObject
    {
        public FormatOptions() : this(UnitTypeId.General) { }
        public FormatOptions(ForgeTypeId unitTypeId) { unit = unitTypeId; }
        private ForgeTypeId unit;
        public bool UseDefault { get; set; }
        public double Accuracy { get; set; } = 0.01;
        public ForgeTypeId GetUnitTypeId() => unit;
        public void SetUnitTypeId(ForgeTypeId unitTypeId) => unit = unitTypeId;
        private ForgeTypeId symbol = new ForgeTypeId();
        public ForgeTypeId GetSymbolTypeId() => symbol;
        public void SetSymbolTypeId(ForgeTypeId symbolTypeId) => symbol = symbolTypeId;
    }
}
