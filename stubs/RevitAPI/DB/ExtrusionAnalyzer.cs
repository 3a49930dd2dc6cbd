// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ExtrusionAnalyzer, written from the add-ins' calls.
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
    /// Ignores the direction and reads the solid's bounding box, so results fit only extrusions
    /// along Z, while Revit analyzes along the given direction.
    /// </summary>
    public class ExtrusionAnalyzer : APIObject
    {
        private readonly Solid solid; private readonly Plane plane;
        private ExtrusionAnalyzer(Solid solid, Plane plane) { this.solid = solid; this.plane = plane; }
        public static ExtrusionAnalyzer Create(Solid solid, Plane plane, XYZ direction) => new ExtrusionAnalyzer(solid, plane);
        public double StartParameter => solid.GetBoundingBox().Min.Z - plane.Origin.Z;
        public double EndParameter => solid.GetBoundingBox().Max.Z - plane.Origin.Z;
        public Face GetExtrusionBase()
        {
            var b = solid.GetBoundingBox();
            return new PlanarFace { origin = new XYZ(b.Min.X, b.Min.Y, plane.Origin.Z), xDir = XYZ.BasisX, yDir = XYZ.BasisY, Area = (b.Max.X - b.Min.X) * (b.Max.Y - b.Min.Y) };
        }
    }
}
