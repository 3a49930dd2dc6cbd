/*
 * Wraps a network-model switch as a drawing block plus an annotation block, and keeps its RCD flag
 * (HasRcd) in step with the block's Visibility1 state in both directions. Draw and UpdateAttribute
 * push the flag into the block as Switch_RCD or Switch_NO_RCD, while UpdateProperties reads the
 * attributes back and re-derives HasRcd from that state. Text attributes live on the annotation
 * block (AttributeId) and the visibility on the component block (ComponentId). The earthing
 * arrangement is mirrored in the Sea property and attribute, refreshed when the source earthing
 * system changes and parsed back by SourceEarthingSystem.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using System;
using System.Linq.Expressions;
using System.ServiceModel;
using System.Windows;
using Acad = Autodesk.AutoCAD.ApplicationServices.Application;

namespace JaldeMex.EAP.SingleLineDiagram
{
    class SLDSwitch : SLDComponent, ISLDEarthingVisibilityUpdator
    {
        public SLDSwitch(NetComponent comp) : base(comp)
        { }


        /// <summary>
        /// Draw or Add Switch Component (blk file) to drawing
        /// </summary>
        /// <param name="fb">model object, NetComponent generated form engine</param>
        /// <param name="pt">added Point3d</param>
        override internal Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            var switchComp = NetComponent as NetSwitch;            
            // Sea starts as the migrated global text of the component's own earthing arrangement,
            // so it matches the source until UpdateVisibilityBasedOnEarthingSystem changes it.
            switchComp.Sea = Decorator.Migrate("Sea", NetComponent.SystemEarthingArrangement.ToString(), RegionalTypeEnumeration.Global); //initial value should be the same as source
            Point3dCollection edges = new Point3dCollection();
            // PlaceCompBlock fills edges through ref, and the annotation block at the end of this
            // method is placed from those same edges.
            ObjectId blkAddedId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetSwitch, pt, ref edges);

            // HasRcd is converted to its local display form first, and an empty result is treated
            // as "No", so a switch with no value is drawn without RCD.
            string visibility = Decorator.Migrate("HasRcd", switchComp.HasRcd, RegionalTypeEnumeration.Local);
            if (string.IsNullOrEmpty(visibility)) {
                visibility = "No";
            }
            bool isRcd = Utils.Instance.ParseBoolean(visibility);
            // Both branches set the same dynamic property, choosing between the block's two states
            // for a switch with and without RCD.
            if (isRcd)
            {
                Utils.Instance.Dwg.UpdateDynamicProperty(db, blkAddedId, "Visibility1", "Switch_RCD");
            }
            else
            {
                Utils.Instance.Dwg.UpdateDynamicProperty(db, blkAddedId, "Visibility1", "Switch_NO_RCD");
            }
            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetSwitchAtt, edges, blkAddedId);
            return edges;
        }

        /// <summary>
        /// Update AttributeValue and DynamicProperty according to NameValuePair 
        /// </summary>
        /// <param name="attName">changed attribute name</param>
        /// <param name="attVal">changed attribute value</param>
        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            // Both block ids are needed because HasRcd goes to the component block and every other
            // attribute goes to the annotation block.
            if (!ComponentId.HasValue || !AttributeId.HasValue)
            {
                var msg = string.Format(CompositeApplicationResource.resUpdateAttributeFailedFor0, GetType().Name);
                throw new Common.GenericException(msg);
            }

            //update Visibility1
            if (attName.Equals("HasRcd", StringComparison.InvariantCultureIgnoreCase))
            {
                string visibility = Decorator.Migrate(attName, attVal, RegionalTypeEnumeration.Local);
                bool isRcd = Utils.Instance.ParseBoolean(visibility);
                if (isRcd)
                {
                    Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, "Visibility1", "Switch_RCD");
                }
                else
                {
                    Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, "Visibility1", "Switch_NO_RCD");
                }
            }

            else
            {
                // UpdateVisibilityBasedOnEarthingSystem passes false here because the value it
                // sends is already migrated.
                if (bAddSuffix)
                {
                    attVal = Decorator.Concat(attName, attVal, RegionalTypeEnumeration.Global);
                }
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);
            }
        }

        override internal void UpdateDefaultValues()
        {
            var switchComp = NetComponent as NetSwitch;
            // HasRcd is always reset to its default, while the two earth-leakage values keep any
            // non-empty value already set.
            switchComp.HasRcd = Decorator.GetDefaultValue<NetSwitch>(x => x.HasRcd, RegionalTypeEnumeration.Global);           
            if (string.IsNullOrEmpty(switchComp.EarthLeakageImplementation))
                switchComp.EarthLeakageImplementation = Decorator.GetDefaultValue<NetSwitch>(x => x.EarthLeakageImplementation, RegionalTypeEnumeration.Global);
            if (string.IsNullOrEmpty(switchComp.EarthLeakageClass))
                switchComp.EarthLeakageClass = Decorator.GetDefaultValue<NetSwitch>(x => x.EarthLeakageClass, RegionalTypeEnumeration.Global);
        }

        public override void CustomizeConfig(NetComponentConfig config,FunctionalBunch fb)
        {
            base.CustomizeConfig(config,fb);
            var hasRCD = config.GetPropertyValue<NetSwitch>(x => x.HasRcd);
            // The match is exact and case-sensitive, so only "No" or "False" disable the
            // earth-leakage fields, and "false", "Yes" or null leave them enabled.
            if (hasRCD == "No" || hasRCD == "False")
            {
                config.MakeDisable<NetSwitch>(x => x.EarthLeakageImplementation, true);
                config.MakeDisable<NetSwitch>(x => x.EarthLeakageClass, true);
            }
            else
            {
                config.MakeDisable<NetSwitch>(x => x.EarthLeakageImplementation, false);
                config.MakeDisable<NetSwitch>(x => x.EarthLeakageClass, false);
            }
        }
        
        internal override void UpdateProperties(Database db)
        {
            if (!AttributeId.HasValue)
                return;

            // Attributes are read from the annotation block and converted to engine form before
            // they are copied onto the properties.
            var atts = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);
            Decorator.MigrateToEngine(ref atts);
            AttributeToProperty(atts);

            var compSwitch = NetComponent as NetSwitch;

            // The block's visibility state decides the final HasRcd, not the attribute.
            // "Switch_NO_RCD" gives "No", and "Switch_RCD" or any state without "_NO_RCD" gives
            // "Yes", overwriting whatever AttributeToProperty set.
            string visibility = Utils.Instance.Dwg.GetDynamicProperty(db, ComponentId.Value, "Visibility1").ToString();


            // Earth Leakage Current Implementation
            string RCDString;
            if (visibility.Contains("_NO_RCD"))
            {
                RCDString = "No";
            }
            else
            {
                RCDString = "Yes";
            }
            compSwitch.HasRcd = RCDString;
        }

        void ISLDEarthingVisibilityUpdator.UpdateVisibilityBasedOnEarthingSystem(Database db, SystemEarthingArrangementEnumeration sourceEarthingSystem)
        {
            // The arrangement is stored on the component in every case, but Sea and the attribute
            // are only refreshed when Sea already has text.
            NetComponent.SystemEarthingArrangement = sourceEarthingSystem;
            var compSwitch = NetComponent as NetSwitch;
            compSwitch.SystemEarthingArrangement = NetComponent.SystemEarthingArrangement;
            if (!compSwitch.Sea.Equals(String.Empty))
            {
                compSwitch.Sea = NetComponent.SystemEarthingArrangement.ToString();
                // Attributes are reloaded and Sea is overridden in the engine-form dictionary, so
                // AttributeToProperty doesn't copy the old value back over the new one.
                var atts = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);
                Decorator.MigrateToEngine(ref atts);
                atts["Sea"] = NetComponent.SystemEarthingArrangement.ToString();
                AttributeToProperty(atts);

                // A decorator for the component's runtime type turns the arrangement into its
                // global display form, which is written without a suffix.
                var dicationImpl = new PropertyDecorationImplementor(NetComponent.GetType());
                var val = dicationImpl.Migrate("Sea", NetComponent.SystemEarthingArrangement.ToString(), RegionalTypeEnumeration.Global);


                UpdateAttribute(db, "Sea", val, false);
            }
        }

        public SystemEarthingArrangementEnumeration SourceEarthingSystem
        {
            get
            {
                var compSwitch = NetComponent as NetSwitch;
                // Hyphens are stripped before Enum.Parse, so a Sea of "A-B" looks up a member
                // "AB". Text that matches no member makes Enum.Parse throw ArgumentException.
                return (SystemEarthingArrangementEnumeration)Enum.Parse(typeof(SystemEarthingArrangementEnumeration), compSwitch.Sea.Replace("-", ""));
            }
        }

    }
}
