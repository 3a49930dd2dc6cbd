// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Plumbing.PipingSystemType, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipingSystemType : MEPSystemType
    {
        internal PipingSystemType() { }
        /// <summary>Fluid temperature in internal units (kelvin).</summary>
        public double FluidTemperature { get; set; } = 293.15;
        public ElementId FluidType { get; set; } = ElementId.InvalidElementId;
    }
}
