// Stand-in for the AutoCAD .NET API (host not available here): tolerance for point and vector comparisons.
namespace Autodesk.AutoCAD.Geometry
{
    internal class Tolerance
    {
        public static Tolerance Global { get; } = new Tolerance(1e-10, 1e-10);
        public double EqualVector { get; }
        public double EqualPoint { get; }

        public Tolerance(double equalVector, double equalPoint)
        {
            EqualVector = equalVector;
            EqualPoint = equalPoint;
        }
    }
}
