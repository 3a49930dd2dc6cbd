// Stand-in for the AutoCAD .NET API (host not available here): an object with geometry, owned by a block definition.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class Entity : DBObject
    {
        private int colorIndex = 256;
        private bool visible = true;

        protected void Changing() => Database?.TransactionManager.TopTransaction?.Touch(this);

        public int ColorIndex { get => colorIndex; set { Changing(); colorIndex = value; } }

        public bool Visible { get => visible; set { Changing(); visible = value; } }

        /// <summary>The box around the entity, in drawing coordinates.</summary>
        public virtual Extents3d GeometricExtents => new Extents3d(Point3d.Origin, Point3d.Origin);

        public Extents3d? Bounds => GeometricExtents;

        public virtual void TransformBy(Matrix3d transform) { Changing(); }

        public void SetPropertiesFrom(Entity other)
        {
            Changing();
            colorIndex = other.colorIndex;
            visible = other.visible;
        }

        public void Highlight() { }
        public void Unhighlight() { }
    }
}
