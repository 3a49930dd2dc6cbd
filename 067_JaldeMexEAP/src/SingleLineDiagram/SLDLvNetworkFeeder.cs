/*
 * Manages an LV network feeder on the single-line diagram. Draw places its component and
 * annotation blocks, UpdateAttribute and UpdateProperties move values between the annotation
 * attributes and the NetLvNetworkFeeder model, and UpdateDefaultValues fills empty model fields.
 * As an earthing propagator it exposes the feeder's Sea text as a
 * SystemEarthingArrangementEnumeration. As a rated-current propagator it takes a rated current
 * from outside and writes it to both the model and the annotation. The attribute paths rely on
 * AttributeId being set.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram.Model;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;

namespace JaldeMex.EAP.SingleLineDiagram
{
    class SLDLvNetworkFeeder : SLDComponent, ISLDEarthingFromSourcePropogator, ISLDSourceRatedCurrentPropogator
    {
        #region Fields

        /// <summary>
        /// The attribute key under which the earthing arrangement is read from the annotation's
        /// attribute dictionary.
        /// </summary>
        private static readonly string sea = DBProp.Sea;
        /// <summary>
        /// The raw earthing value handed to Decorator.Migrate when the model has no Sea value yet.
        /// </summary>
        private static readonly string tns = "TNS";

        #endregion Fields

        #region Constructors

        public SLDLvNetworkFeeder(NetComponent comp) : base(comp) { }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// This function places the Component Block and Annotation Block
        /// for LV Network Feeder Component
        /// </summary>        
        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            Point3dCollection pts = new Point3dCollection();
            ObjectId cmpBtrId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetLvNetworkFeeder, pt, ref pts);
            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetLvNetworkFeederAtt, pts, cmpBtrId);
            return pts;
        }

        /// <summary>
        /// This function used to update the attribute with the attName and attVal
        /// </summary>        
        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            // Both ids are checked even though only AttributeId is written below; a
            // GenericException naming the concrete class is thrown otherwise.
            if (ComponentId == null || AttributeId == null)
                throw new Common.GenericException(string.Format(Plugin.Resources.CompositeApplicationResource.resUpdateAttributeFailedFor0, GetType().Name));

            if (bAddSuffix)
            {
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

            // Sea is read from these raw attributes before MigrateToEngine can rewrite the
            // dictionary. The Dictionary indexer throws KeyNotFoundException if the annotation has
            // no Sea attribute.
            Dictionary<string, string> attList = Utils.Instance.Dwg.GetAttributes(db, (ObjectId)AttributeId);

            //Update System Grounding Arrangement.
            UpdateSystemEarthingArrangement(attList[sea]);

            // Migrate the old properties to latest/engine
            Decorator.MigrateToEngine(ref attList);

            // Set properties. This will update UI viz AttributeUpdated etc..
            AttributeToProperty(attList);
        }

        internal override void UpdateDefaultValues()
        {
            NetLvNetworkFeeder comp = NetComponent as NetLvNetworkFeeder;
            // The Vr default serves as the suffix: Decorator.Concat combines it with the Vr key,
            // and the result is stored only when Vr is empty.
            string regionSuffix = Decorator.GetDefaultValue<NetLvNetworkFeeder>(x => x.Vr);
            if (string.IsNullOrEmpty(comp.Vr)) comp.Vr = Decorator.Concat<NetLvNetworkFeeder>(x => x.Vr, regionSuffix);
            // Each field below is assigned only when it is null or empty, so values already on the
            // model survive.
            if (string.IsNullOrEmpty(comp.If)) comp.If = Decorator.GetDefaultValue<NetLvNetworkFeeder>(x => x.If);
            if (string.IsNullOrEmpty(comp.Ik1min)) comp.Ik1min = Decorator.GetDefaultValue<NetLvNetworkFeeder>(x => x.Ik1min);
            if (string.IsNullOrEmpty(comp.Ik3max)) comp.Ik3max = Decorator.GetDefaultValue<NetLvNetworkFeeder>(x => x.Ik3max);
            if (string.IsNullOrEmpty(comp.CosPhiShortCircuit)) comp.CosPhiShortCircuit = Decorator.GetDefaultValue<NetLvNetworkFeeder>(x => x.CosPhiShortCircuit);
            if (string.IsNullOrEmpty(comp.VoltageDropPercentage)) comp.VoltageDropPercentage = Decorator.GetDefaultValue<NetLvNetworkFeeder>(x => x.VoltageDropPercentage);

            if (string.IsNullOrEmpty(comp.Sea)) comp.Sea = Decorator.Migrate<NetLvNetworkFeeder>(x => x.Sea, tns);
            // A literal " A" unit is appended to the rated current default, so a default of 63
            // would become "63 A".
            if (string.IsNullOrEmpty(comp.RatedCurrent)) comp.RatedCurrent = Decorator.GetDefaultValue<NetLvNetworkFeeder>(x => x.RatedCurrent) + " A";
            if (string.IsNullOrEmpty(comp.IsEquipotentialBonding)) comp.IsEquipotentialBonding = Decorator.GetDefaultValue<NetLvNetworkFeeder>(x => x.IsEquipotentialBonding);
        }
        #endregion Methods

        #region Overrides Methods

        public override void CustomizeConfig(NetComponentConfig config, FunctionalBunch fb)
        {
            // The base configuration is applied first; then Undefined and IT are made inactive as
            // Sea choices.
            base.CustomizeConfig(config, fb);
            config.MakeInactive<NetLvNetworkFeeder>(x => x.Sea, "Undefined");
            config.MakeInactive<NetLvNetworkFeeder>(x => x.Sea, "IT");
        }
        #endregion Overrides Methods

        #region ISLDEarthingFromSourcePropogator Members

        public SystemEarthingArrangementEnumeration SourceEarthingSystem
        {
            get
            {
                NetLvNetworkFeeder lvFeederComp = NetComponent as NetLvNetworkFeeder;
                // Hyphens are removed before parsing, so text written TN-S is parsed as TNS.
                // Enum.Parse throws ArgumentException for text that names no enum member.
                return (SystemEarthingArrangementEnumeration)Enum.Parse(typeof(SystemEarthingArrangementEnumeration), lvFeederComp.Sea.Replace("-", ""));
            }
        }
        #endregion

        #region ISLDSourceRatedCurrentPropogator

        /// <summary>
        /// This is an explicit interface implementation, so it can only be called through an
        /// ISLDSourceRatedCurrentPropogator reference.
        /// </summary>
        void ISLDSourceRatedCurrentPropogator.UpdateSourceRatedCurrent(Database db, string ratedCurrent)
        {
            NetLvNetworkFeeder lvFeederComp = NetComponent as NetLvNetworkFeeder;

            // The model keeps the value as given, while the attribute receives the
            // Decorator.Concat form built from it, so the model and the drawing text can differ.
            lvFeederComp.RatedCurrent = ratedCurrent;
            ratedCurrent = Decorator.Concat<NetLvNetworkFeeder>(x => x.RatedCurrent, lvFeederComp.RatedCurrent);
            Utils.Instance.Dwg.UpdateAttribute(db, (ObjectId)AttributeId, DBProp.RatedCurrent, ratedCurrent);
        }
        #endregion
    }
}
