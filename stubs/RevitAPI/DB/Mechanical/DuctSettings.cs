// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Mechanical.DuctSettings, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Mechanical
{
    public class DuctSettings : Element
    {
        internal DuctSettings() { }
        public double AirDensity { get; set; } = 1.2 * 0.3048 * 0.3048 * 0.3048;
        public double AirDynamicViscosity { get; set; } = 1.81e-5 * 0.3048;
        public static DuctSettings GetDuctSettings(Document document) => document.elements.Values.OfType<DuctSettings>().FirstOrDefault() ?? document.AddHidden(new DuctSettings());
        public FittingAngleUsage FittingAngleUsage { get; set; } = FittingAngleUsage.UseAllAngles;
    }
}
