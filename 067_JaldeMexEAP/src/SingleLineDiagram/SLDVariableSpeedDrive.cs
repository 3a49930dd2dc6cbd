/*
 * Wraps a network-model variable speed drive as a drawing block with an annotation block. Draw
 * places both blocks. UpdateAttribute sends the ComponentChoice value to the block's Visibility1
 * state and every other value to annotation attributes. UpdateProperties copies the annotation
 * attributes back onto the model after converting them to engine form.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using System.Linq.Expressions;

namespace JaldeMex.EAP.SingleLineDiagram
{
    class SLDVariableSpeedDrive : SLDComponent
    {
        public SLDVariableSpeedDrive(NetComponent comp) : base(comp)
        { }


        /// <summary>
        /// Draw or Add Variable Speed Drive Component (blk file) to drawing
        /// </summary>
        /// <param name="fb">model object, NetComponent generated form engine</param>
        /// <param name="pt">added Point3d</param>
        override internal Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            Point3dCollection edges = new Point3dCollection();
            // PlaceCompBlock fills edges, which then position the annotation block, so
            // PlaceCompBlock has to run before PlaceAnnotationBlock.
            ObjectId blkAddedId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetVariableSpeedDrive, pt, ref edges);
            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetVariableSpeedDriveAtt, edges, blkAddedId);
            return edges;
        }

        /// <summary>
        /// Update AttributeValue and DynamicProperty according to NameValuePair 
        /// </summary>
        /// <param name="attName">changed attribute name</param>
        /// <param name="attVal">changed attribute value</param>
        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            // This throws if either block id is missing, even for ComponentChoice, which only
            // touches the component block.
            if (!ComponentId.HasValue || !AttributeId.HasValue)
            {
                var msg = string.Format(CompositeApplicationResource.resUpdateAttributeFailedFor0, GetType().Name);
                throw new Common.GenericException(msg);
            }

            //update Visibility1
            if (attName == "ComponentChoice")
            {
                // ComponentChoice is passed unchanged as the Visibility1 state name, with no
                // migration or suffix.
                Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, @"Visibility1", attVal);
            }
            else
            {
                if (bAddSuffix)
                {
                    // Decorator.Concat adds this attribute's global suffix before the value is
                    // written to the annotation block.
                    attVal = Decorator.Concat(attName, attVal, RegionalTypeEnumeration.Global);
                }
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);
            }
        }

        override internal void UpdateDefaultValues()
        {
            var proc = NetComponent as NetVariableSpeedDrive;
            if (string.IsNullOrEmpty(proc.IP))
                proc.IP = Decorator.GetDefaultValue<NetVariableSpeedDrive>(x => x.IP,RegionalTypeEnumeration.Global);
            if (string.IsNullOrEmpty(proc.Polarity))
                proc.Polarity = Decorator.GetDefaultValue<NetVariableSpeedDrive>(x => x.Polarity,RegionalTypeEnumeration.Global);
            if (string.IsNullOrEmpty(proc.PermissibleTransient0vertorque))
                proc.PermissibleTransient0vertorque = Decorator.GetDefaultValue<NetVariableSpeedDrive>(x => x.PermissibleTransient0vertorque, RegionalTypeEnumeration.Global);
            proc.IP = "IP21";
            proc.PermissibleTransient0vertorque = "Standard";
            proc.Polarity = "ThreePhases";
        }

        internal override void UpdateProperties(Database db)
        {
            // Without an annotation block there is nothing to read, so the model keeps its current
            // values.
            if (!AttributeId.HasValue )
                return;

            var atts = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);
            // Attribute values are converted to engine form before AttributeToProperty copies them
            // onto the model.
            Decorator.MigrateToEngine(ref atts);
            AttributeToProperty(atts);
        }

        public override void CustomizeConfig(NetComponentConfig config,FunctionalBunch fb)
        {
            
        }
    }
}
