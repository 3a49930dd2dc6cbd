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

        private static double Cos(Vector3D a, Vector3D b)
        {
            double la = Math.Sqrt(a.X * a.X + a.Y * a.Y + a.Z * a.Z), lb = Math.Sqrt(b.X * b.X + b.Y * b.Y + b.Z * b.Z);
            return (la == 0 || lb == 0) ? double.NaN : (a.X * b.X + a.Y * b.Y + a.Z * b.Z) / (la * lb);
        }
    }
}
