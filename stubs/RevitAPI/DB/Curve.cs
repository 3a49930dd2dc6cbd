// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Curve, written from the add-ins' calls.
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
    public abstract class Curve : GeometryObject
    {
        internal double start, end;
        internal bool bound = true;
        public bool IsBound => bound;
        public abstract XYZ Evaluate(double parameter, bool normalized);
        internal abstract Curve Copy();
        internal abstract Curve Transformed(Transform transform);
        public XYZ GetEndPoint(int index) => Evaluate(index == 0 ? start : end, false);
        public double GetEndParameter(int index) => index == 0 ? start : end;
        public double ComputeRawParameter(double normalizedParameter) => start + normalizedParameter * (end - start);
        public double ComputeNormalizedParameter(double rawParameter) => (rawParameter - start) / (end - start);
        public virtual double Length => Tessellate().Zip(Tessellate().Skip(1), (a, b) => a.DistanceTo(b)).Sum();
        public double ApproximateLength => Length;
        public Curve Clone() => Copy();
        public Curve CreateTransformed(Transform transform) => Transformed(transform);
        public Curve CreateReversed() { var c = Copy(); var pts = new[] { GetEndPoint(1), GetEndPoint(0) }; return c is Line ? Line.CreateBound(pts[0], pts[1]) : ((Arc)c).Reversed(); }
        public void MakeBound(double startParameter, double endParameter) { start = startParameter; end = endParameter; bound = true; }
        public void MakeUnbound() { bound = false; }
        /// <summary>
        /// This base version always gives 33 points evenly spaced in parameter, while Revit chooses
        /// the point count from the curve's shape and a tolerance.
        /// </summary>
        public virtual IList<XYZ> Tessellate()
        {
            var list = new List<XYZ>();
            for (int i = 0; i <= 32; i++) list.Add(Evaluate(i / 32.0, true));
            return list;
        }
        public virtual IntersectionResult Project(XYZ point)
        {
            // nearest point by sampling then refining the parameter
            double best = start, bestD = double.MaxValue;
            for (int i = 0; i <= 200; i++) { var p = start + (end - start) * i / 200.0; var d = Evaluate(p, false).DistanceTo(point); if (d < bestD) { bestD = d; best = p; } }
            double step = (end - start) / 200.0;
            for (int k = 0; k < 40; k++, step /= 2)
                foreach (var p in new[] { best - step, best + step })
                    if (p >= start && p <= end) { var d = Evaluate(p, false).DistanceTo(point); if (d < bestD) { bestD = d; best = p; } }
            var q = Evaluate(best, false);
            return new IntersectionResult { XYZPoint = q, Parameter = best, Distance = bestD };
        }
        public double Distance(XYZ point) => Project(point).Distance;
        public bool IsInside(double parameter) => parameter >= start - 1e-9 && parameter <= end + 1e-9;
        public SetComparisonResult Intersect(Curve curve) => Intersect(curve, out IntersectionResultArray _);
        /// <summary>
        /// Only Disjoint or Overlap comes back here, with points found between tessellated
        /// segments, while Revit also reports Subset, Superset and Equal for coinciding curves and
        /// computes exact points.
        /// </summary>
        public virtual SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            resultArray = null;
            var hits = new IntersectionResultArray();
            var a = Tessellate(); var b = curve.Tessellate();
            for (int i = 0; i + 1 < a.Count; i++)
                for (int j = 0; j + 1 < b.Count; j++)
                {
                    var p = Line.SegmentIntersection(a[i], a[i + 1], b[j], b[j + 1]);
                    if (p != null && !hits.Cast<IntersectionResult>().Any(h => h.XYZPoint.IsAlmostEqualTo(p, 1e-6))) hits.Append(new IntersectionResult { XYZPoint = p, Parameter = Project(p).Parameter });
                }
            if (hits.Size == 0) return SetComparisonResult.Disjoint;
            resultArray = hits;
            return SetComparisonResult.Overlap;
        }
        public virtual XYZ ComputeDerivative(double parameter, bool normalized)
        {
            var raw = normalized ? ComputeRawParameter(parameter) : parameter;
            double h = 1e-6 * Math.Max(1, Math.Abs(end - start));
            return (Evaluate(raw + h, false) - Evaluate(raw - h, false)).Divide(2 * h);
        }
        /// <summary>
        /// Only the origin and the first derivative in BasisX are filled here, and BasisY is left
        /// zero, while Revit puts the second derivative there, which is nonzero on an arc.
        /// </summary>
        public Transform ComputeDerivatives(double parameter, bool normalized)
        {
            var d = ComputeDerivative(parameter, normalized);
            return new Transform(Evaluate(parameter, normalized), d, XYZ.Zero, XYZ.Zero);
        }
        public bool IsCyclic => this is Arc;
        public double Period => 2 * Math.PI;
        public Reference Reference { get; internal set; }
        /// <summary>
        /// Both ends give the whole curve's reference here, while Revit returns a separate
        /// reference for each end point.
        /// </summary>
        public Reference GetEndPointReference(int index) => Reference;
    }
}
