// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Solid, written from the add-ins' calls.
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
    /// Edges is always empty and IntersectWithCurve ignores its options. It samples 101 points and
    /// returns at most one straight segment, unlike Revit, which gives the exact parts of the curve
    /// inside the solid.
    /// </summary>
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
        /// <summary>Gives a solid with volume the six faces of its box (the stand-in keeps solids as boxes).</summary>
        internal Solid WithBoxFaces()
        {
            faces.Clear();
            if (box == null || volume <= 0) return this;
            XYZ min = box.Min, max = box.Max, d = max - min;
            void Add(XYZ origin, XYZ x, XYZ y, double area) => faces.Add(new PlanarFace { origin = origin, xDir = x, yDir = y, Area = area, uLength = x.DotProduct((origin == min ? max : min) - origin), vLength = y.DotProduct((origin == min ? max : min) - origin) });
            Add(min, XYZ.BasisY, XYZ.BasisX, d.X * d.Y); Add(max, XYZ.BasisX.Negate(), XYZ.BasisY, d.X * d.Y);
            Add(min, XYZ.BasisX, XYZ.BasisZ, d.X * d.Z); Add(max, XYZ.BasisZ, XYZ.BasisX.Negate(), d.X * d.Z);
            Add(min, XYZ.BasisZ, XYZ.BasisY, d.Y * d.Z); Add(max, XYZ.BasisY.Negate(), XYZ.BasisZ, d.Y * d.Z);
            return this;
        }
        public XYZ ComputeCentroid() => box == null ? XYZ.Zero : (box.Min + box.Max) / 2;
        public SolidCurveIntersection IntersectWithCurve(Curve curve, SolidCurveIntersectionOptions options)
        {
            var r = new SolidCurveIntersection();
            if (box == null) return r;
            var o = new Outline(box.Min, box.Max);
            var pts = curve.Tessellate();
            var inside = Enumerable.Range(0, 101).Select(i => curve.Evaluate(i / 100.0, true)).Where(p => o.Contains(p, 1e-9)).ToList();
            if (inside.Count >= 2) r.segments.Add(Line.CreateBound(inside.First(), inside.Last()));
            return r;
        }
    }
}
