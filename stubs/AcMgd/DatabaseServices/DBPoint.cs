// Stand-in for the AutoCAD .NET API (host not available here): a point entity (the "node" that object snap finds).
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBPoint : Entity
    {
        private Point3d position;

        public DBPoint() { }

        public DBPoint(Point3d position) { this.position = position; }

        public Point3d Position { get => position; set { Changing(); position = value; } }

        public override void TransformBy(Matrix3d transform)
        {
            Changing();
            position = position.TransformBy(transform);
        }

        public override Extents3d GeometricExtents => new Extents3d(position, position);
    }
}
