// BelviLix element and calculation layer (Welvidor.BelviLix): the geometry tests and constructions the tools use. Angle tolerances are in degrees.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static partial class CRevGeomUtils
    {
        private const double RevitTolerance = 1e-9;

        private static double AngleDeg(XYZ a, XYZ b) => a.Normalize().AngleTo(b.Normalize()) * 180.0 / Math.PI;

        /// <summary>Same or opposite direction, within the angle.</summary>
        public static bool isParallel(XYZ a, XYZ b, double toleranceDeg = 0.1)
        {
            var angle = AngleDeg(a, b);
            return angle <= toleranceDeg || 180.0 - angle <= toleranceDeg;
        }

        public static bool areParallel(XYZ a, XYZ b, double toleranceDeg = 0.1) => isParallel(a, b, toleranceDeg);

        public static bool areParallelWithRevitTolerance(XYZ a, XYZ b, double toleranceDeg) => a.CrossProduct(b).GetLength() <= RevitTolerance || isParallel(a, b, toleranceDeg);

        public static bool isOpposite(XYZ a, XYZ b, double toleranceDeg = 0.1) => 180.0 - AngleDeg(a, b) <= toleranceDeg;

        public static bool isPerpendicular(XYZ a, XYZ b, double toleranceDeg = 0.1) => Math.Abs(90.0 - AngleDeg(a, b)) <= toleranceDeg;

        public static bool isVertical(XYZ direction, double toleranceDeg = 0.1) => isParallel(direction, XYZ.BasisZ, toleranceDeg);

        public static bool isHorizontal(XYZ direction, double toleranceDeg = 0.1) => isPerpendicular(direction, XYZ.BasisZ, toleranceDeg);

        public static bool isAlmostEqualPoint(XYZ a, XYZ b, double tolerance = 1e-6) => a.DistanceTo(b) <= tolerance;

        /// <summary>The point moved the distance along the direction.</summary>
        public static XYZ move(XYZ point, XYZ direction, double distance) => point + direction.Normalize() * distance;

        /// <summary>Whether the point lies on the line through the origin along the direction.</summary>
        public static bool isPointInLine(XYZ origin, XYZ direction, XYZ point, double tolerance)
        {
            var d = direction.Normalize();
            var v = point - origin;
            return (v - d * v.DotProduct(d)).GetLength() <= tolerance;
        }

        public static double signedDistanceTo(Plane plane, XYZ point) => plane.Normal.Normalize().DotProduct(point - plane.Origin);

        public static bool isOn(Plane plane, XYZ point) => Math.Abs(signedDistanceTo(plane, point)) <= 1e-6;

        /// <summary>Where the line meets the plane through the origin with the normal; null when they are parallel.</summary>
        public static XYZ getIntersection(XYZ planeOrigin, XYZ planeNormal, Line line)
        {
            var p0 = line.IsBound ? line.GetEndPoint(0) : line.Origin;
            var d = line.Direction;
            var denominator = planeNormal.DotProduct(d);
            if (Math.Abs(denominator) < RevitTolerance) return null;
            return p0 + d * (planeNormal.DotProduct(planeOrigin - p0) / denominator);
        }

        public static XYZ intersectLineWithPlane(Line line, Plane plane) => getIntersection(plane.Origin, plane.Normal, line);

        /// <summary>Where the two lines cross seen from above (z of the first line's start); null when parallel.</summary>
        public static XYZ intersectionPointIn2D(Line a, Line b)
        {
            var p = a.IsBound ? a.GetEndPoint(0) : a.Origin;
            var q = b.IsBound ? b.GetEndPoint(0) : b.Origin;
            var r = a.Direction;
            var s = b.Direction;
            var cross = r.X * s.Y - r.Y * s.X;
            if (Math.Abs(cross) < RevitTolerance) return null;
            var t = ((q.X - p.X) * s.Y - (q.Y - p.Y) * s.X) / cross;
            return new XYZ(p.X + t * r.X, p.Y + t * r.Y, p.Z);
        }

        /// <summary>The point's projection on the line's infinite extension; onLine tells whether it falls within the bound line.</summary>
        public static XYZ projectOf(Line line, XYZ point, ref bool onLine)
        {
            var p0 = line.IsBound ? line.GetEndPoint(0) : line.Origin;
            var d = line.Direction;
            var t = (point - p0).DotProduct(d);
            onLine = !line.IsBound || (t >= -RevitTolerance && t <= line.Length + RevitTolerance);
            return p0 + d * t;
        }

        /// <summary>The planar faces that lie lowest and face down.</summary>
        public static List<PlanarFace> getBottomMostFaces(List<PlanarFace> faces)
        {
            var down = faces.Where(f => f.FaceNormal.Z < -1 + 1e-6).ToList();
            if (down.Count == 0) return down;
            var lowest = down.Min(f => f.Origin.Z);
            return down.Where(f => Math.Abs(f.Origin.Z - lowest) < 1e-6).ToList();
        }
    }
}
