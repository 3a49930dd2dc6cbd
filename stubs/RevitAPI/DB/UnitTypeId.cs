// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.UnitTypeId, written from the add-ins' calls.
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
    /// <summary>
    /// Builds unit identifiers in the "autodesk.unit.unit:" namespace with no version suffix after
    /// a dash. Revit's own identifiers carry one, and UnitUtils here drops anything after a dash
    /// before it looks a name up. Each access returns a new ForgeTypeId.
    /// </summary>
    public static class UnitTypeId
    {
        private static ForgeTypeId U(string name) => new ForgeTypeId("autodesk.unit.unit:" + name);
        public static ForgeTypeId Millimeters => U("millimeters");
        public static ForgeTypeId Meters => U("meters");
        public static ForgeTypeId Feet => U("feet");
        public static ForgeTypeId SquareMeters => U("squareMeters");
        public static ForgeTypeId SquareMillimeters => U("squareMillimeters");
        public static ForgeTypeId Liters => U("liters");
        public static ForgeTypeId LitersPerSecond => U("litersPerSecond");
        public static ForgeTypeId LitersPerMinute => U("litersPerMinute");
        public static ForgeTypeId CubicMetersPerHour => U("cubicMetersPerHour");
        public static ForgeTypeId Watts => U("watts");
        public static ForgeTypeId VoltAmperes => U("voltAmperes");
        public static ForgeTypeId KilovoltAmperes => U("kilovoltAmperes");
        public static ForgeTypeId Pascals => U("pascals");
        public static ForgeTypeId Kilopascals => U("kilopascals");
        public static ForgeTypeId Bars => U("bars");
        public static ForgeTypeId Amperes => U("amperes");
        public static ForgeTypeId Kiloamperes => U("kiloamperes");
        public static ForgeTypeId Milliamperes => U("milliamperes");
        public static ForgeTypeId Volts => U("volts");
        public static ForgeTypeId Celsius => U("celsius");
        public static ForgeTypeId CelsiusInterval => U("celsiusInterval");
        public static ForgeTypeId Degrees => U("degrees");
        public static ForgeTypeId Radians => U("radians");
        public static ForgeTypeId Percentage => U("percentage");
        public static ForgeTypeId General => U("general");
        public static ForgeTypeId KilogramsPerMeter => U("kilogramsPerMeter");
        public static ForgeTypeId KilogramsPerCubicMeter => U("kilogramsPerCubicMeter");
        public static ForgeTypeId MetersPerSecond => U("metersPerSecond");
        public static ForgeTypeId Kilowatts => U("kilowatts");
        public static ForgeTypeId Kilograms => U("kilograms");
    }
}
