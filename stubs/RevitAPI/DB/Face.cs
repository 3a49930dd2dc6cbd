// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Face, written from the add-ins' calls.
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
    /// Treats every face as a plane spanned by origin, xDir and yDir, bounded by uLength and
    /// vLength when those are finite.
    /// </summary>
    public abstract class Face : GeometryObject
    {
        public double Area { get; internal set; }
        public Reference Reference { get; internal set; }
        public ElementId MaterialElementId { get; internal set; } = ElementId.InvalidElementId;
        public abstract XYZ ComputeNormal(UV point);
        public XYZ Evaluate(UV params_) => origin + xDir.Multiply(params_.U) + yDir.Multiply(params_.V);
        internal XYZ origin = XYZ.Zero, xDir = XYZ.BasisX, yDir = XYZ.BasisY;
        internal double uLength = double.PositiveInfinity, vLength = double.PositiveInfinity;
        public bool IsInside(UV point) => Within(point.U, uLength) && Within(point.V, vLength);
        private static bool Within(double value, double length) => double.IsInfinity(length) || value >= Math.Min(0, length) - 1e-9 && value <= Math.Max(0, length) + 1e-9;
        /// <summary>Where a line crosses the face (the face taken as the part of its plane its extent covers).</summary>
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray results)
        {
            results = new IntersectionResultArray();
            var n = ComputeNormal(UV.Zero);
            if (!(curve is Line line)) return SetComparisonResult.Disjoint;
            XYZ p0 = line.IsBound ? line.GetEndPoint(0) : line.Origin, d = line.Direction;
            double den = n.DotProduct(d);
            if (Math.Abs(den) < 1e-12) return SetComparisonResult.Disjoint;
            double t = n.DotProduct(origin - p0) / den;
            if (line.IsBound && (t < -1e-9 || t > line.Length + 1e-9)) return SetComparisonResult.Disjoint;
            var hit = Project(p0 + d * t);
            if (!IsInside(hit.UVPoint)) return SetComparisonResult.Disjoint;
            hit.Parameter = t;
            results.Append(hit);
            return SetComparisonResult.Overlap;
        }
        public IntersectionResult Project(XYZ point) { var d = point - origin; var n = ComputeNormal(UV.Zero); return new IntersectionResult { XYZPoint = point - n.Multiply(d.DotProduct(n)), UVPoint = new UV(d.DotProduct(xDir), d.DotProduct(yDir)), Distance = Math.Abs(d.DotProduct(n)) }; }
        /// <summary>
        /// Edge loops, curve loops and triangulation are always empty here, while Revit returns the
        /// face's real edges and mesh.
        /// </summary>
        public EdgeArrayArray EdgeLoops => new EdgeArrayArray();
        public IList<CurveLoop> GetEdgesAsCurveLoops() => new List<CurveLoop>();
        public Mesh Triangulate() => new Mesh();
        public BoundingBoxUV GetBoundingBox() => new BoundingBoxUV(0, 0, Math.Sqrt(Area), Math.Sqrt(Area));
    }
}
