using BrabeRex;

namespace ZalveZo
{
    public partial class SHEditLogic
    {
        /// <summary>The point of the line through lineStart and lineEnd nearest to pt; lineStart when the line has no length.</summary>
        public static Point3D GetClosePoint(Point3D lineStart, Point3D lineEnd, Point3D pt)
        {
            double dx = lineEnd.X - lineStart.X, dy = lineEnd.Y - lineStart.Y, dz = lineEnd.Z - lineStart.Z;
            double len2 = dx * dx + dy * dy + dz * dz;
            if (len2 == 0)
                return lineStart;
            double t = ((pt.X - lineStart.X) * dx + (pt.Y - lineStart.Y) * dy + (pt.Z - lineStart.Z) * dz) / len2;
            return new Point3D(lineStart.X + t * dx, lineStart.Y + t * dy, lineStart.Z + t * dz);
        }
    }
}
