/*
 * Base for the interactive network model objects. Each holds a transient AutoCAD entity for
 * drawing, plus position, origin, fixed flag and colour data that is serialized. Subclasses draw,
 * reposition, and copy data between the entity and the stored positions in either direction.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork.Model
{
    [DataContract]
    public abstract class BasicGenie
    {
        /// <summary>
        /// Not marked DataMember, so a data-contract-aware serializer skips it; after loading it
        /// must be rebuilt from the stored positions.
        /// </summary>
        public Entity BaseEntity { get; set; } = null;
        [DataMember]
        public Point3d EntityPosition { get; set; }
        [DataMember]
        public Point3d Origin { get; set; }
        [DataMember]
        public bool IsFixed { get; set; } = false;
        [DataMember]
        public int ColorIndex { get; set; }
        public BasicGenie()
        {
        }

        /// <summary>
        /// The finalizer still releases the entity if Dispose was never called.
        /// </summary>
        ~BasicGenie()
        {
            if (BaseEntity != null)
            {
                Dispose();
            }
        }
        /// <summary>
        /// Nulling the reference after disposing makes repeated calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (BaseEntity != null)
            {
                BaseEntity.Dispose();
                BaseEntity = null;
            }
        }
        public abstract bool WorldDraw(WorldDraw draw, Point3d dp, bool bDrawOnlyFixed);
        public abstract void RePosition(Point3d dp);
        public abstract void TransEntity2Position();
        public abstract void TransPosition2Entity();

    }
}
