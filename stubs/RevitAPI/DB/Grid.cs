// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Grid, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class Grid : DatumPlane
    {
        internal Grid() { }
        public Curve Curve => (Location as LocationCurve)?.Curve;
        public static Grid Create(Document document, Line line) { var g = new Grid { category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Grids) }; g.location = new LocationCurve(line); return document.AddElement(g); }
    }
}
