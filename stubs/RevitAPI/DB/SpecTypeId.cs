// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.SpecTypeId, written from the add-ins' calls.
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
    public static class SpecTypeId
    {
        /// <summary>
        /// These identifiers end at the name, while Revit's carry a dash and a suffix. UnitUtils
        /// cuts that suffix off, so both kinds convert alike.
        /// </summary>
        private static ForgeTypeId S(string name) => new ForgeTypeId("autodesk.spec.aec:" + name);
        public static ForgeTypeId Length => S("length");
        public static ForgeTypeId AirFlow => S("airFlow");
        public static ForgeTypeId Flow => S("flow");
        public static ForgeTypeId HvacPressure => S("hvacPressure");
        public static ForgeTypeId HvacPower => S("hvacPower");
        public static ForgeTypeId ElectricalPower => S("electricalPower");
        public static ForgeTypeId PipingPressure => S("pipingPressure");
        public static ForgeTypeId PipingTemperature => S("pipingTemperature");
        public static ForgeTypeId PipingVolume => S("pipingVolume");
        public static ForgeTypeId PipingMass => S("pipingMass");
        public static ForgeTypeId HvacVelocity => S("hvacVelocity");
        public static ForgeTypeId PipingVelocity => S("pipingVelocity");
    }
}
