// Stand-in for the AutoCAD .NET API (host not available here): an object with geometry, owned by a block definition.
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class Entity : DBObject
    {
        private string layer = "0";
        private short colorIndex = 256;
        private bool visible = true;

        protected void Changing() => Database?.TransactionManager.TopTransaction?.Touch(this);

        public string Layer { get => layer; set { Changing(); layer = value; } }

        public ObjectId LayerId
        {
            get
            {
                var layers = Database?.Find(Database.LayerTableId) as LayerTable;
                return layers != null && layers.Has(layer) ? layers[layer] : ObjectId.Null;
            }
        }

        public short ColorIndex { get => colorIndex; set { Changing(); colorIndex = value; } }

        public Color Color { get => Color.FromColorIndex(ColorMethod.ByAci, colorIndex); set => ColorIndex = value.ColorIndex; }

        public bool Visible { get => visible; set { Changing(); visible = value; } }

        public ObjectId BlockId => OwnerId;

        /// <summary>The box around the entity, in drawing coordinates.</summary>
        public virtual Extents3d GeometricExtents => new Extents3d(Point3d.Origin, Point3d.Origin);

        public Extents3d? Bounds => GeometricExtents;

        public virtual void TransformBy(Matrix3d transform) { Changing(); }

        public void SetPropertiesFrom(Entity other)
        {
            Changing();
            layer = other.layer;
            colorIndex = other.colorIndex;
            visible = other.visible;
        }

        public void Highlight() { }
        public void Unhighlight() { }
    }
}
