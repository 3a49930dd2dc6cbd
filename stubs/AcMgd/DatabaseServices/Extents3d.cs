// Stand-in for the AutoCAD .NET API (host not available here): an axis-aligned box.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct Extents3d
    {
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }

        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }

        /// <summary>
        /// AddPoint, AddExtents and TransformBy are internal here but public in AutoCAD.
        /// </summary>
        internal void AddPoint(Point3d p)
        {
            MinPoint = new Point3d(System.Math.Min(MinPoint.X, p.X), System.Math.Min(MinPoint.Y, p.Y), System.Math.Min(MinPoint.Z, p.Z));
            MaxPoint = new Point3d(System.Math.Max(MaxPoint.X, p.X), System.Math.Max(MaxPoint.Y, p.Y), System.Math.Max(MaxPoint.Z, p.Z));
        }

        internal void AddExtents(Extents3d e) { AddPoint(e.MinPoint); AddPoint(e.MaxPoint); }

        internal void TransformBy(Matrix3d m)
        {
            var box = new Extents3d(MinPoint.TransformBy(m), MinPoint.TransformBy(m));
            foreach (double x in new[] { MinPoint.X, MaxPoint.X })
                foreach (double y in new[] { MinPoint.Y, MaxPoint.Y })
                    foreach (double z in new[] { MinPoint.Z, MaxPoint.Z })
                        box.AddPoint(new Point3d(x, y, z).TransformBy(m));
            this = box;
        }

        public override string ToString() => "(" + MinPoint + "," + MaxPoint + ")";
    }
}
