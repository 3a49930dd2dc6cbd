using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram.Model;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Represents medium-voltage protection; it has no defaults to fill.
    /// </summary>
    class SLDMVProtection : SLDComponent
    {
        #region Constructors

        public SLDMVProtection(NetComponent comp) : base(comp) { }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// This function places the Component Block and Annotation Block
        /// for MV Protection Component
        /// </summary>        
        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            Point3dCollection pts = new Point3dCollection();

            ObjectId compBtrId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetMVProtection, pt, ref pts);
            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetMVProtectionAtt, pts, compBtrId);

            return pts;
        }

        /// <summary>
        /// This function used to update the attribute with the attName and attVal
        /// </summary>        
        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            if (ComponentId == null || AttributeId == null)
                throw new Common.GenericException(string.Format(Plugin.Resources.CompositeApplicationResource.resUpdateAttributeFailedFor0, GetType().Name));

            if (bAddSuffix)
            {
                // The suffix comes from Decorator.Concat keyed by attribute name.
                attVal = Decorator.Concat(attName, attVal);
            }

            Utils.Instance.Dwg.UpdateAttribute(db, (ObjectId)AttributeId, attName, attVal);
        }

        /// <summary>
        /// This function used to update the properties from dataface
        /// </summary>        
        internal override void UpdateProperties(Database db)
        {
            if (AttributeId == null)
                return;

            // Attributes are applied without Decorator.MigrateToEngine, unlike the other
            // components, so stored values reach the properties unmigrated.
            Dictionary<string, string> attList = Utils.Instance.Dwg.GetAttributes(db, (ObjectId)AttributeId);

            // Set properties. This will update UI viz AttributeUpdated etc..
            AttributeToProperty(attList);
        }

        internal override void UpdateDefaultValues()
        {
        }
        #endregion Methods
    }
}
