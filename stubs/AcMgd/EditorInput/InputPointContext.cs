// Stand-in for the AutoCAD .NET API (host not available here): where the input point is.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public class InputPointContext
    {
        internal InputPointContext(Point3d point) { ComputedPoint = point; }

        public Point3d ComputedPoint { get; }
    }
}
