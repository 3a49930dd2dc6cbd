using System;
using BrabeRex;

namespace RenroTix
{
    /// <summary>Point and direction tests of the support geometry.</summary>
    public static class SHGeometryUitl
    {
        public static double Distance(Point3D a, Point3D b)
        {
            double dx = a.X - b.X, dy = a.Y - b.Y, dz = a.Z - b.Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>Parallel (either way) when the cosine of the angle between them is within threshold of ±1.</summary>
        public static bool IsParallel(Vector3D a, Vector3D b, double threshold = 1e-6)
        {
            double cos = Cos(a, b);
            return !double.IsNaN(cos) && 1 - Math.Abs(cos) <= threshold;
        }

        /// <summary>Opposite when the cosine of the angle between them is within threshold of -1.</summary>
        public static bool IsOpposite(Vector3D a, Vector3D b, double threshold)
        {
            double cos = Cos(a, b);
            return !double.IsNaN(cos) && cos + 1 <= threshold;
        }

        /// <summary>Perpendicular when the cosine of the angle between them is within threshold of 0.</summary>
        public static bool IsPerpendicular(Vector3D a, Vector3D b, double threshold)
        {
            double cos = Cos(a, b);
            return !double.IsNaN(cos) && Math.Abs(cos) <= threshold;
        }

        /// <summary>The distance from pt to the plane.</summary>
        public static double Distance(Point3D pt, Plane plane)
        {
            return Math.Abs(Signed(pt, plane));
        }

        /// <summary>The foot of the perpendicular from pt onto the plane.</summary>
        public static Point3D GetClosedPoint(Point3D pt, Plane plane)
        {
            return MovePoint(pt, plane.Normal, -Signed(pt, plane));
        }

        /// <summary>pt moved by distance along dir (dir's length does not count).</summary>
        public static Point3D MovePoint(Point3D pt, Vector3D dir, double distance)
        {
            double l = Math.Sqrt(dir.X * dir.X + dir.Y * dir.Y + dir.Z * dir.Z);
            if (l == 0)
                return new Point3D(pt.X, pt.Y, pt.Z);
            return new Point3D(pt.X + dir.X / l * distance, pt.Y + dir.Y / l * distance, pt.Z + dir.Z / l * distance);
        }

        /// <summary>Whether the direction points to the left in plan (-X), or straight up the plan (+Y) when it has no X part.</summary>
        public static bool IsLeftDirectionXY(Vector3D dir)
        {
            return Math.Abs(dir.X) > 1e-9 ? dir.X < 0 : dir.Y > 0;
        }

        private static double Signed(Point3D pt, Plane plane)
        {
            Vector3D n = plane.Normal;
            double l = Math.Sqrt(n.X * n.X + n.Y * n.Y + n.Z * n.Z);
            return l == 0 ? 0 : ((pt.X - plane.OrginalPt.X) * n.X + (pt.Y - plane.OrginalPt.Y) * n.Y + (pt.Z - plane.OrginalPt.Z) * n.Z) / l;
        }

        private static double Cos(Vector3D a, Vector3D b)
        {
            double la = Math.Sqrt(a.X * a.X + a.Y * a.Y + a.Z * a.Z), lb = Math.Sqrt(b.X * b.X + b.Y * b.Y + b.Z * b.Z);
            return (la == 0 || lb == 0) ? double.NaN : (a.X * b.X + a.Y * b.Y + a.Z * b.Z) / (la * lb);
        }
    }
}
