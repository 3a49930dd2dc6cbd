// Stand-in for the AutoCAD .NET API (host not available here): a list of points.
namespace Autodesk.AutoCAD.Geometry
{
    public class Point3dCollection : System.Collections.ObjectModel.Collection<Point3d>
    {
    }
}
