// Stand-in for the AutoCAD .NET API (host not available here): scale factors along X, Y and Z.
namespace Autodesk.AutoCAD.Geometry
{
    public struct Scale3d
    {
        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; }
    }
}
