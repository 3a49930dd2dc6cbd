// Stand-in for the AutoCAD .NET API (host not available here): an insert of a block definition, with its attribute references.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockReference : Entity
    {
        private Point3d position;
        private double rotation;
        private ObjectId blockTableRecord;
        private List<ObjectId> attributeIds = new List<ObjectId>();
        private Scale3d scaleFactors = new Scale3d(1, 1, 1);
        private Dictionary<string, string> dynamicValues = new Dictionary<string, string>();

        internal BlockReference() { }

        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            this.position = position;
            this.blockTableRecord = blockTableRecord;
        }

        internal List<ObjectId> AttributeIds => attributeIds;

        public Point3d Position { get => position; set { Changing(); position = value; } }

        /// <summary>Rotation about Z, in radians.</summary>
        public double Rotation { get => rotation; set { Changing(); rotation = value; } }

        public Scale3d ScaleFactors { get => scaleFactors; set { Changing(); scaleFactors = value; } }

        public ObjectId BlockTableRecord => blockTableRecord;

        private BlockTableRecord Definition => Database?.Find(blockTableRecord) as BlockTableRecord;

        /// <summary>A dynamic block is one whose definition has dynamic parameters.</summary>
        public bool IsDynamicBlock => Definition?.DynamicDefaults.Count > 0;

        public DynamicBlockReferencePropertyCollection DynamicBlockReferencePropertyCollection =>
            new DynamicBlockReferencePropertyCollection(this, Definition?.DynamicDefaults.Keys ?? (IEnumerable<string>)new string[0]);

        internal object GetDynamicValue(string name) =>
            dynamicValues.TryGetValue(name, out string v) ? v : Definition?.DynamicDefaults[name];

        internal void SetDynamicValue(string name, string value)
        {
            Changing();
            dynamicValues[name] = value;
        }

        public string Name => (Database?.Find(blockTableRecord) as BlockTableRecord)?.Name ?? "";

        public AttributeCollection AttributeCollection => new AttributeCollection(this);

        /// <summary>Block coordinates to drawing coordinates: scaling, rotation about the origin, then the position.</summary>
        public Matrix3d BlockTransform =>
            Matrix3d.Displacement(position.GetAsVector()) * Matrix3d.Rotation(rotation, Vector3d.ZAxis, Point3d.Origin) * Matrix3d.Scaling(scaleFactors);

        /// <summary>Moves the reference and its attributes.</summary>
        public override void TransformBy(Matrix3d transform)
        {
            Changing();
            Vector3d xAxis = new Vector3d(1, 0, 0).TransformBy(Matrix3d.Rotation(rotation, Vector3d.ZAxis, Point3d.Origin)).TransformBy(transform);
            // Only the position and rotation follow the transform in this stub; AutoCAD's
            // BlockReference.TransformBy also changes ScaleFactors under a scaling transform,
            // which here stay as they were.
            position = position.TransformBy(transform);
            rotation = System.Math.Atan2(xAxis.Y, xAxis.X);
            foreach (ObjectId id in attributeIds)
                (Database?.Find(id) as Entity)?.TransformBy(transform);
        }

        /// <summary>The definition's entities, placed by BlockTransform, and the attributes.</summary>
        public override Extents3d GeometricExtents
        {
            get
            {
                Extents3d? box = null;
                var definition = Database?.Find(blockTableRecord) as BlockTableRecord;
                var parts = new List<Extents3d>();
                if (definition != null)
                    foreach (ObjectId id in definition)
                        if (Database.Find(id) is Entity e && !(e is AttributeDefinition))
                        {
                            Extents3d b = e.GeometricExtents;
                            b.TransformBy(BlockTransform);
                            parts.Add(b);
                        }
                parts.AddRange(attributeIds.Select(id => Database.Find(id)).OfType<Entity>().Where(e => !e.IsErased).Select(e => e.GeometricExtents));
                foreach (Extents3d b in parts)
                    if (box == null) box = b; else { Extents3d x = box.Value; x.AddExtents(b); box = x; }
                return box ?? new Extents3d(position, position);
            }
        }
    }
}
