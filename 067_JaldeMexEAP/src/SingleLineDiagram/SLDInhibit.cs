/*
 * Draws an inhibit component as a circuit-breaker block with its Visibility1 dynamic property set
 * to NoProtection, plus a circuit-breaker annotation block tied to it. UpdateAttribute sends
 * ComponentChoice into that visibility state and sends every other name to the annotation
 * attributes. UpdateProperties loads the annotation into the model and then forces ComponentChoice
 * back to NoProtection.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram.Model;

namespace JaldeMex.EAP.SingleLineDiagram
{
    class SLDInhibit : SLDComponent
    {
        #region Constructors

        public SLDInhibit(NetComponent comp) : base(comp) { }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// This function places the Component Block and Annotation Block
        /// for Inhibit Component
        /// </summary>        
        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            Point3dCollection pts = new Point3dCollection();
            // pts is passed by ref to PlaceCompBlock, then handed to PlaceAnnotationBlock and
            // returned, so the annotation is placed from whatever the component block put into it.
            ObjectId compBtrId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetCircuitBreaker, pt, ref pts);

            Utils.Instance.Dwg.UpdateDynamicProperty(db, compBtrId, DBProp.Visibility1, "NoProtection");

            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetCircuitBreakerAtt, pts, compBtrId);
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

            if (attName == DBProp.ComponentChoice)
            {
                string objVisibility1 = Utils.Instance.Dwg.GetDynamicProperty(db, (ObjectId)ComponentId, DBProp.Visibility1).ToString();
                // Only the NoProtection part of the current visibility is rewritten. For example,
                // NoProtection with attVal MCB gives MCB_NO_RCD, while a visibility without
                // NoProtection is written back unchanged.
                string newVisibility1 = objVisibility1.Replace("NoProtection", attVal + "_NO_RCD");

                // If attVal itself holds NoProtection, the replace gives NoProtection_NO_RCD, and
                // this resets the state to plain NoProtection.
                if (newVisibility1.Contains("NoProtection"))
                {
                    newVisibility1 = "NoProtection";
                }
                Utils.Instance.Dwg.UpdateDynamicProperty(db, (ObjectId)ComponentId, DBProp.Visibility1, newVisibility1); ;
            }
            else
            {
                if (bAddSuffix)
                {
                    attVal = PropertyUtil.Instance.AddPropertySuffix(NetComponent, attName, attVal);
                }
                Utils.Instance.Dwg.UpdateAttribute(db, (ObjectId)AttributeId, attName, attVal);
            }
        }

        /// <summary>
        /// This function used to update the properties from dataface
        /// </summary>        
        internal override void UpdateProperties(Database db)
        {
            if (AttributeId == null)
                return;

            Dictionary<string, string> attList = Utils.Instance.Dwg.GetAttributes(db, (ObjectId)AttributeId);

            // Migrate the old properties to latest/engine
            Decorator.MigrateToEngine(ref attList);

            // Set properties. This will update UI viz AttributeUpdated etc..
            AttributeToProperty(attList);

            NetInhibit netInhibit = NetComponent as NetInhibit;
            // This runs after AttributeToProperty, so whatever the annotation held for
            // ComponentChoice is overwritten on the model.
            netInhibit.ComponentChoice = "NoProtection";
        }

        internal override void UpdateDefaultValues()
        {
        }
        #endregion Methods
    }
}
