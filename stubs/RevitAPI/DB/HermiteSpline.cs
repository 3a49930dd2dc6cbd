// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.HermiteSpline, written from the add-ins' calls.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// A curve through its control points, each span a cubic Hermite piece whose tangents are the
    /// differences of the neighbouring points (Catmull-Rom); the parameter runs from 0 to the
    /// number of spans.
    /// </summary>
    public class HermiteSpline : Curve
    {
        private List<XYZ> points = new List<XYZ>();

        public IList<XYZ> ControlPoints => points.ToList();

        public static HermiteSpline Create(IList<XYZ> controlPoints, bool periodic)
        {
            var spline = new HermiteSpline { points = controlPoints.ToList() };
            spline.start = 0;
            spline.end = spline.points.Count - 1;
            return spline;
        }

        private XYZ Tangent(int i) => (points[System.Math.Min(i + 1, points.Count - 1)] - points[System.Math.Max(i - 1, 0)]).Divide(i == 0 || i == points.Count - 1 ? 1 : 2);

        public override XYZ Evaluate(double parameter, bool normalized)
        {
            var t = normalized ? ComputeRawParameter(parameter) : parameter;
            int i = System.Math.Max(0, System.Math.Min(points.Count - 2, (int)System.Math.Floor(t)));
            double u = t - i, u2 = u * u, u3 = u2 * u;
            return points[i].Multiply(2 * u3 - 3 * u2 + 1) + Tangent(i).Multiply(u3 - 2 * u2 + u)
                + points[i + 1].Multiply(-2 * u3 + 3 * u2) + Tangent(i + 1).Multiply(u3 - u2);
        }

        public override IList<XYZ> Tessellate()
        {
            var list = new List<XYZ>();
            int steps = 16 * System.Math.Max(1, points.Count - 1);
            for (int k = 0; k <= steps; k++) list.Add(Evaluate(k / (double)steps, true));
            return list;
        }

        internal override Curve Copy() => new HermiteSpline { points = points.ToList(), start = start, end = end, bound = bound };

        internal override Curve Transformed(Transform transform) => new HermiteSpline { points = points.Select(transform.OfPoint).ToList(), start = start, end = end, bound = bound };
    }
}
