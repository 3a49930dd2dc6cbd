// BelviLix element and calculation layer (Welvidor.BelviLix): where the axis of a duct or pipe meets the box of a distribution part.
using System;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A box part's box, in the instance's own coordinates, runs its length along X and its
    /// width along Y, centred on the insertion point, and its height up from it along Z.
    /// </summary>
    public static class MEPCurveCollision
    {
        /// <summary>How far (feet) a curve's end may lie from the box and still count as meeting it.</summary>
        public const double EndTolerance = 0.01;

        /// <summary>
        /// Whether the curve's axis meets the instance's box of the size (feet) with its nearer
        /// end at or in the box: that end's connector, the end's point, and the point where the
        /// axis enters the box from that end.
        /// </summary>
        public static bool GetIntersectionToBoxForInstance(FamilyInstance box, double length, double width, double height, MEPCurve curve,
            out Connector connector, out XYZ closestPoint, out XYZ intersectionPoint)
        {
            var min = new XYZ(-length / 2, -width / 2, 0);
            var max = new XYZ(length / 2, width / 2, height);
            return GetIntersectionToBox(box.GetTransform(), min, max, curve, out connector, out closestPoint, out intersectionPoint);
        }

        /// <summary>The same for a box from min to max in the transform's coordinates.</summary>
        public static bool GetIntersectionToBox(Transform transform, XYZ min, XYZ max, MEPCurve curve,
            out Connector connector, out XYZ closestPoint, out XYZ intersectionPoint)
        {
            connector = null;
            closestPoint = null;
            intersectionPoint = null;
            var toLocal = transform.Inverse;
            var centre = transform.OfPoint((min + max).Divide(2));
            connector = curve.ConnectorManager?.Connectors.Cast<Connector>()
                .Where(c => c.ConnectorType == ConnectorType.End).OrderBy(c => c.Origin.DistanceTo(centre)).FirstOrDefault();
            var line = (curve.Location as LocationCurve)?.Curve as Line;
            if (connector == null || line == null)
                return false;
            closestPoint = connector.Origin;
            var far = line.GetEndPoint(0).DistanceTo(closestPoint) > line.GetEndPoint(1).DistanceTo(closestPoint) ? line.GetEndPoint(0) : line.GetEndPoint(1);
            var start = toLocal.OfPoint(far);
            var direction = toLocal.OfPoint(closestPoint) - start;
            double enter, leave;
            if (!Clip(start, direction, min, max, out enter, out leave))
                return false;
            // The near end (parameter 1) must lie in the box, or within the tolerance of it.
            double tolerance = EndTolerance / Math.Max(direction.GetLength(), 1e-9);
            if (1.0 < enter - tolerance || 1.0 > leave + tolerance)
                return false;
            intersectionPoint = transform.OfPoint(start + direction.Multiply(Math.Max(0.0, enter)));
            return true;
        }

        /// <summary>The parameters where the line start + t·direction enters and leaves the box; false when it misses it.</summary>
        public static bool Clip(XYZ start, XYZ direction, XYZ min, XYZ max, out double enter, out double leave)
        {
            enter = double.NegativeInfinity;
            leave = double.PositiveInfinity;
            var s = new[] { start.X, start.Y, start.Z };
            var d = new[] { direction.X, direction.Y, direction.Z };
            var lo = new[] { min.X, min.Y, min.Z };
            var hi = new[] { max.X, max.Y, max.Z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12)
                {
                    if (s[i] < lo[i] || s[i] > hi[i])
                        return false;
                    continue;
                }
                double t1 = (lo[i] - s[i]) / d[i], t2 = (hi[i] - s[i]) / d[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                leave = Math.Min(leave, Math.Max(t1, t2));
            }
            return enter <= leave;
        }
    }
}
