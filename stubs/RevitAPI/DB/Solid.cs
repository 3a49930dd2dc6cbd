// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Solid, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class Solid : GeometryObject
    {
        internal readonly List<Face> faces = new List<Face>();
        internal double volume;
        internal Solid() { }
        public double Volume => volume;
        public double SurfaceArea => faces.Sum(f => f.Area);
        public FaceArray Faces { get { var a = new FaceArray(); foreach (var f in faces) a.Append(f); return a; } }
        public EdgeArray Edges => new EdgeArray();
        public BoundingBoxXYZ GetBoundingBox() => box ?? new BoundingBoxXYZ();
        internal BoundingBoxXYZ box;
        public XYZ ComputeCentroid() => box == null ? XYZ.Zero : (box.Min + box.Max) / 2;
    }
}
