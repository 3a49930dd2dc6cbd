// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Line, written from the add-ins' calls.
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
    /// Intersection and the short-line check here are simpler than Revit's.
    /// </summary>
    public class Line : Curve
    {
        internal XYZ origin, direction;
        public XYZ Origin => origin;
        public XYZ Direction => direction;
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            var len = endpoint1.DistanceTo(endpoint2);
            // Only lengths under 1e-9 are rejected here, while Revit rejects any line shorter than
            // its short curve tolerance.
            if (len < 1e-9) throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("Curve length is too small for Revit's tolerance.");
            return new Line { origin = endpoint1, direction = (endpoint2 - endpoint1).Normalize(), start = 0, end = len };
        }
        public static Line CreateUnbound(XYZ origin, XYZ direction) => new Line { origin = origin, direction = direction.Normalize(), start = double.MinValue / 4, end = double.MaxValue / 4, bound = false };
        public override XYZ Evaluate(double parameter, bool normalized) => origin + direction.Multiply(normalized ? ComputeRawParameter(parameter) : parameter);
        public override double Length => bound ? end - start : double.PositiveInfinity;
        internal override Curve Copy() => new Line { origin = origin, direction = direction, start = start, end = end, bound = bound };
        internal override Curve Transformed(Transform t) => new Line { origin = t.OfPoint(origin), direction = t.OfVector(direction).Normalize(), start = start * t.Scale, end = end * t.Scale, bound = bound };
        public override IList<XYZ> Tessellate() => new List<XYZ> { GetEndPoint(0), GetEndPoint(1) };
        public override IntersectionResult Project(XYZ point)
        {
            var p = (point - origin).DotProduct(direction);
            if (bound) p = Math.Max(start, Math.Min(end, p));
            var q = Evaluate(p, false);
            return new IntersectionResult { XYZPoint = q, Parameter = p, Distance = q.DistanceTo(point) };
        }
        public override SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            resultArray = null;
            if (curve is Line other && direction.CrossProduct(other.direction).IsZeroLength())
            {
                // Any two collinear lines come back Equal here, even separate segments, with
                // resultArray left null; Revit tells identical, overlapping and separate collinear
                // lines apart.
                if (other.Project(origin).XYZPoint.DistanceTo(Project(other.origin).XYZPoint) > 1e-9 && Project(other.origin).Distance > 1e-9) return SetComparisonResult.Disjoint;
                return SetComparisonResult.Equal;
            }
            if (!bound || !curve.IsBound)
            {
                var l1 = this; var other2 = curve as Line;
                if (other2 != null)
                {
                    var p = ClosestPoints(l1.origin, l1.direction, other2.origin, other2.direction);
                    if (p != null && l1.Project(p).Distance < 1e-6 && other2.Project(p).Distance < 1e-6)
                    {
                        resultArray = new IntersectionResultArray(); resultArray.Append(new IntersectionResult { XYZPoint = p, Parameter = (p - origin).DotProduct(direction) });
                        return SetComparisonResult.Overlap;
                    }
                    return SetComparisonResult.Disjoint;
                }
            }
            return base.Intersect(curve, out resultArray);
        }
        internal static XYZ ClosestPoints(XYZ p1, XYZ d1, XYZ p2, XYZ d2)
        {
            var w = p1 - p2; double a = d1.DotProduct(d1), b = d1.DotProduct(d2), c = d2.DotProduct(d2), d = d1.DotProduct(w), e = d2.DotProduct(w);
            var den = a * c - b * b;
            if (Math.Abs(den) < 1e-12) return null;
            var s = (b * e - c * d) / den;
            return p1 + d1.Multiply(s);
        }
        internal static XYZ SegmentIntersection(XYZ a0, XYZ a1, XYZ b0, XYZ b1)
        {
            var p = ClosestPoints(a0, a1 - a0, b0, b1 - b0);
            if (p == null) return null;
            bool On(XYZ s, XYZ e) { var d = e - s; var t = (p - s).DotProduct(d) / d.DotProduct(d); return t >= -1e-9 && t <= 1 + 1e-9 && (s + d.Multiply(t)).DistanceTo(p) < 1e-6; }
            return On(a0, a1) && On(b0, b1) ? p : null;
        }
    }
}
