// Stand-in for the AutoCAD .NET API (host not available here): a circle.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Circle : Entity
    {
        private Point3d center;
        private double radius;
        private Vector3d normal = Vector3d.ZAxis;

        public Circle() { }

        public Circle(Point3d center, Vector3d normal, double radius)
        {
            this.center = center;
            this.normal = normal;
            this.radius = radius;
        }

        public Point3d Center { get => center; set { Changing(); center = value; } }
        public double Radius { get => radius; set { Changing(); radius = value; } }

        /// <summary>
        /// Only the center moves here; AutoCAD's TransformBy also scales the radius and turns the
        /// normal by the matrix.
        /// </summary>
        public override void TransformBy(Matrix3d transform)
        {
            Changing();
            center = center.TransformBy(transform);
        }

        public override Extents3d GeometricExtents =>
            new Extents3d(center - new Vector3d(radius, radius, 0), center + new Vector3d(radius, radius, 0));
    }
}
