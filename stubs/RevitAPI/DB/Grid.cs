// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Grid, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// GetExtents fixes Z at -1000 to 1000 here, while Revit takes the grid's real vertical
    /// extents.
    /// </summary>
    public class Grid : DatumPlane
    {
        internal Grid() { }
        public Curve Curve => (Location as LocationCurve)?.Curve;
        public static Grid Create(Document document, Line line) { var g = new Grid { category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Grids) }; g.location = new LocationCurve(line); return document.AddElement(g); }
        public Outline GetExtents() { var c = Curve; var a = c.GetEndPoint(0); var b = c.GetEndPoint(1); return new Outline(new XYZ(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), -1000), new XYZ(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), 1000)); }
    }
}
