// Stand-in for the AutoCAD .NET API (host not available here): a 2D point.
namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
    {
        public double X { get; }
        public double Y { get; }

        public Point2d(double x, double y) { X = x; Y = y; }

        public Vector2d GetVectorTo(Point2d p) => p - this;

        public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
        public static Point2d operator +(Point2d p, Vector2d v) => new Point2d(p.X + v.X, p.Y + v.Y);

        public double GetDistanceTo(Point2d p) => System.Math.Sqrt((p.X - X) * (p.X - X) + (p.Y - Y) * (p.Y - Y));
        public override string ToString() => "(" + X + "," + Y + ")";
    }
}
