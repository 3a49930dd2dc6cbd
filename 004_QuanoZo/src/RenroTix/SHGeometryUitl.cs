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
        public static bool IsParallel(Vector3D a, Vector3D b, double threshold)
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

        /// <summary>Parallel within a cosine tolerance of 0.001.</summary>
        public static bool IsParallel(Vector3D a, Vector3D b) => IsParallel(a, b, 0.001);

        /// <summary>Perpendicular when the cosine of the angle between them is within threshold of 0.</summary>
        public static bool IsPerpendicular(Vector3D a, Vector3D b, double threshold)
        {
            double cos = Cos(a, b);
            return !double.IsNaN(cos) && Math.Abs(cos) <= threshold;
        }

        /// <summary>Whether the direction points left in plan: towards -X, or straight along +Y.</summary>
        public static bool IsLeftDirectionXY(Vector3D v) => v.X < -1e-9 || (Math.Abs(v.X) <= 1e-9 && v.Y > 1e-9);

        /// <summary>The distance from the point to the plane.</summary>
        public static double Distance(Point3D p, Plane plane) => Distance(p, GetClosedPoint(p, plane));

        /// <summary>The foot of the point on the plane.</summary>
        public static Point3D GetClosedPoint(Point3D p, Plane plane)
        {
            Vector3D n = plane.Normal;
            double l2 = n.X * n.X + n.Y * n.Y + n.Z * n.Z;
            if (l2 == 0)
                return p;
            double t = ((p.X - plane.OrginalPt.X) * n.X + (p.Y - plane.OrginalPt.Y) * n.Y + (p.Z - plane.OrginalPt.Z) * n.Z) / l2;
            return new Point3D(p.X - t * n.X, p.Y - t * n.Y, p.Z - t * n.Z);
        }

        /// <summary>The point moved by the length along the direction (taken as a unit vector).</summary>
        public static Point3D MovePoint(Point3D p, Vector3D dir, double length)
        {
            double l = Math.Sqrt(dir.X * dir.X + dir.Y * dir.Y + dir.Z * dir.Z);
            return l == 0 ? p : new Point3D(p.X + dir.X / l * length, p.Y + dir.Y / l * length, p.Z + dir.Z / l * length);
        }

        private static double Cos(Vector3D a, Vector3D b)
        {
            double la = Math.Sqrt(a.X * a.X + a.Y * a.Y + a.Z * a.Z), lb = Math.Sqrt(b.X * b.X + b.Y * b.Y + b.Z * b.Z);
            return (la == 0 || lb == 0) ? double.NaN : (a.X * b.X + a.Y * b.Y + a.Z * b.Z) / (la * lb);
        }
    }
}
