// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.UnitUtils, written from the add-ins' calls.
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
    /// Converts values through a table of factors and offsets, e.g. 1000 millimeters gives 1000 ×
    /// 0.001 / 0.3048 ≈ 3.2808 internal feet, and 20 celsius gives 293.15. Unlike Revit, it knows
    /// only the listed units and throws for any other. It checks unit against spec only for length,
    /// area and angle, and its DisplayUnitType overloads accept only DUT_MILLIMETERS.
    /// </summary>
    public static class UnitUtils
    {
        // Internal units: feet, seconds, kilograms, kelvin, amperes, radians. Each factor is how many
        // internal units one of the named unit makes; offsets are for temperature scales.
        private const double Ft = 0.3048;
        private static readonly Dictionary<string, (double factor, double offset)> units = new Dictionary<string, (double, double)>
        {
            ["feet"] = (1, 0), ["meters"] = (1 / Ft, 0), ["millimeters"] = (0.001 / Ft, 0),
            ["squareMeters"] = (1 / (Ft * Ft), 0), ["squareMillimeters"] = (1e-6 / (Ft * Ft), 0),
            ["liters"] = (0.001 / (Ft * Ft * Ft), 0),
            ["litersPerSecond"] = (0.001 / (Ft * Ft * Ft), 0), ["litersPerMinute"] = (0.001 / 60 / (Ft * Ft * Ft), 0),
            ["cubicMetersPerHour"] = (1 / 3600.0 / (Ft * Ft * Ft), 0),
            // power kg*ft^2/s^3; pressure kg/(ft*s^2); voltage kg*ft^2/(s^3*A)
            ["watts"] = (1 / (Ft * Ft), 0), ["voltAmperes"] = (1 / (Ft * Ft), 0), ["kilovoltAmperes"] = (1000 / (Ft * Ft), 0),
            ["volts"] = (1 / (Ft * Ft), 0),
            ["pascals"] = (Ft, 0), ["kilopascals"] = (1000 * Ft, 0), ["bars"] = (1e5 * Ft, 0),
            ["amperes"] = (1, 0), ["kiloamperes"] = (1000, 0), ["milliamperes"] = (0.001, 0),
            ["celsius"] = (1, 273.15), ["celsiusInterval"] = (1, 0),
            ["degrees"] = (Math.PI / 180, 0), ["radians"] = (1, 0),
            ["percentage"] = (0.01, 0), ["general"] = (1, 0),
            ["kilogramsPerMeter"] = (Ft, 0), ["kilogramsPerCubicMeter"] = (Ft * Ft * Ft, 0),
        };
        private static (double factor, double offset) Of(ForgeTypeId unit)
        {
            var name = unit.TypeId.Substring(unit.TypeId.IndexOf(':') + 1);
            var dash = name.IndexOf('-'); if (dash > 0) name = name.Substring(0, dash);
            if (!units.TryGetValue(name, out var f)) throw new Autodesk.Revit.Exceptions.ArgumentException("Unknown unit: " + unit.TypeId);
            return f;
        }
        public static bool IsValidUnit(ForgeTypeId unitTypeId) => unitTypeId != null && units.ContainsKey(unitTypeId.TypeId.Substring(unitTypeId.TypeId.IndexOf(':') + 1).Split('-')[0]);
        // the units that measure a spec; a spec not listed here takes any known unit
        private static readonly Dictionary<string, string[]> specUnits = new Dictionary<string, string[]>
        {
            ["length"] = new[] { "feet", "meters", "millimeters" }, ["area"] = new[] { "squareMeters", "squareMillimeters" },
            ["angle"] = new[] { "degrees", "radians" },
        };
        private static string Name(ForgeTypeId id) => id.TypeId.Substring(id.TypeId.IndexOf(':') + 1).Split('-')[0];
        public static bool IsValidUnit(ForgeTypeId specTypeId, ForgeTypeId unitTypeId) => IsValidUnit(unitTypeId) && (!specUnits.TryGetValue(Name(specTypeId), out var names) || names.Contains(Name(unitTypeId)));
        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId) { var f = Of(unitTypeId); return (value + f.offset) * f.factor; }
        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId) { var f = Of(unitTypeId); return value / f.factor - f.offset; }
        public static double Convert(double value, ForgeTypeId currentUnitTypeId, ForgeTypeId desiredUnitTypeId) => ConvertFromInternalUnits(ConvertToInternalUnits(value, currentUnitTypeId), desiredUnitTypeId);
        public static double ConvertToInternalUnits(double value, DisplayUnitType displayUnit) => ConvertToInternalUnits(value, Of(displayUnit));
        public static double ConvertFromInternalUnits(double value, DisplayUnitType displayUnit) => ConvertFromInternalUnits(value, Of(displayUnit));
        private static ForgeTypeId Of(DisplayUnitType unit) => unit == DisplayUnitType.DUT_MILLIMETERS ? UnitTypeId.Millimeters : throw new Autodesk.Revit.Exceptions.ArgumentException("Unknown unit: " + unit);
    }
}
