// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Level, written from the add-ins' calls.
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
    /// ProjectElevation returns the stored elevation unchanged, while Revit measures it from the
    /// project base point.
    /// </summary>
    public class Level : Element
    {
        internal Level() { }
        private double elevation;
        public double Elevation { get => elevation; set { var old = elevation; Document?.Change(this, "Elevation", () => elevation = old); elevation = value; } }
        public double ProjectElevation => elevation;
        public static Level Create(Document document, double elevation) => document.AddElement(new Level { elevation = elevation, name = "Level", category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Levels) });
    }
}
