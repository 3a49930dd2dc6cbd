// Stand-in for the AutoCAD .NET API (host not available here): a 2D vector.
namespace Autodesk.AutoCAD.Geometry
{
    public struct Vector2d
    {
        public double X { get; }
        public double Y { get; }

        public Vector2d(double x, double y) { X = x; Y = y; }

        /// <summary>The angle from the X axis, counter-clockwise, from 0 up to 2 pi.</summary>
        public double Angle
        {
            get
            {
                double a = System.Math.Atan2(Y, X);
                return a < 0 ? a + 2 * System.Math.PI : a;
            }
        }

        public static Vector2d operator /(Vector2d v, double f) => new Vector2d(v.X / f, v.Y / f);
    }
}
