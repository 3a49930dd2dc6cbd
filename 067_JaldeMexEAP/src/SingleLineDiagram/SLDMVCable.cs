/*
 * Represents a medium-voltage cable on the single-line diagram. Draw places its cable block and
 * annotation block, and UpdateAttribute writes single values to the annotation, mapping live
 * conductor type text to block-side tokens. UpdateProperties loads annotation attributes into the
 * NetMVCable model after MigrateToEngine, and UpdateDefaultValues fills empty model fields.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram.Model;

namespace JaldeMex.EAP.SingleLineDiagram
{
    class SLDMVCable : SLDComponent
    {
        #region Constructors

        public SLDMVCable(NetComponent comp) : base(comp) { }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// This function places the Component Block and Annotation Block
        /// for MvCable Component
        /// </summary>        
        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            Point3dCollection pts = new Point3dCollection();
            // The point collection filled around the component block is reused to position the
            // annotation and is returned to the caller.
            ObjectId compBtrId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetMVCable, pt, ref pts);
            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetMVCableAtt, pts, compBtrId);
            return pts;
        }

        /// <summary>
        /// This function used to update the attribute with the attName and attVal
        /// </summary>        
        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            // A GenericException naming the concrete class through GetType().Name is thrown unless
            // both block ids are set.
            if (ComponentId == null || AttributeId == null)
                throw new Common.GenericException(string.Format(Plugin.Resources.CompositeApplicationResource.resUpdateAttributeFailedFor0, GetType().Name));

            // Add the regional suffix.
            if (bAddSuffix)
            {
                attVal = PropertyUtil.Instance.AddPropertySuffix(NetComponent, attName, attVal);
            }

            // The mapping runs after the suffix step, so it compares the possibly suffixed value.
            // Multicore Cable becomes Multi_core, Singlecore Cable becomes Single_core, and any
            // other text is written unchanged.
            if (attName == DBProp.LiveConductorType)
            {
                if (attVal == "Multicore Cable")
                {
                    attVal = "Multi_core";
                }
                else if (attVal == "Singlecore Cable")
                {
                    attVal = "Single_core";
                }
            }

            Utils.Instance.Dwg.UpdateAttribute(db, (ObjectId)AttributeId, attName, attVal);
        }

        /// <summary>
        /// This function used to update the properties from dataface
        /// </summary>        
        internal override void UpdateProperties(Database db)
        {
            // Without an annotation block nothing is loaded, and the model keeps its current
            // values.
            if (AttributeId == null)
                return;

            Dictionary<string, string> attList = Utils.Instance.Dwg.GetAttributes(db, (ObjectId)AttributeId);

            // Migrate the old properties to latest/engine
            Decorator.MigrateToEngine(ref attList);

            // Set properties. This will update UI viz AttributeUpdated etc..
            AttributeToProperty(attList);
        }

        internal override void UpdateDefaultValues()
        {
            NetMVCable comp = NetComponent as NetMVCable;
            // The Length default doubles as the suffix and is combined with the Length key by
            // Decorator.Concat. Like the other two fields, it is assigned only when empty.
            string regionSuffix = Decorator.GetDefaultValue<NetMVCable>(x => x.Length);
            if (string.IsNullOrEmpty(comp.Length)) comp.Length = Decorator.Concat<NetMVCable>(x => x.Length, regionSuffix);
            if (string.IsNullOrEmpty(comp.LiveConductorType)) comp.LiveConductorType = Decorator.GetDefaultValue<NetMVCable>(x => x.LiveConductorType);
            if (string.IsNullOrEmpty(comp.PhaseConductorCore)) comp.PhaseConductorCore = Decorator.GetDefaultValue<NetMVCable>(x => x.PhaseConductorCore);
        }
        #endregion Methods
    }
}
