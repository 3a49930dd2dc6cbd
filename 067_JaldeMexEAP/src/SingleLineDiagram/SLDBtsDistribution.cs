/*
 * Represents one distribution component in an AutoCAD single-line diagram. It draws a stretchable
 * dynamic block and places an annotation block above it. It validates polarity changes against the
 * highest polarity among the loads below it. Propagation callbacks copy values into the model
 * object and then write them, usually with a suffix added, into the annotation block's attributes.
 * Draw and the earthing callback share the busbarVisibility field. Every method that writes to the
 * drawing uses AttributeId.Value or ComponentId.Value, so those ids must be set before any of them
 * runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Common;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using DefaultValue = JaldeMex.EAP.Plugin.Foliotage.DefaultValue;

namespace JaldeMex.EAP.SingleLineDiagram
{
    class SLDBtsDistribution : SLDComponent, ISldComponentTracer, ISLDEarthingVisibilityUpdator, ISLDPolarityVisibilityImplementor, ISLDKsPropogator, ISLDPowerSumPropogator, ISLDCircuitBreakerIbPropagator, ISLDDistributionComponent
    {
        /// <summary>
        /// Name of the dynamic block's visibility parameter, switched between "WITH_TT" and
        /// "WITHOUT_TT".
        /// </summary>
        static readonly string visiblityField = "Visibility1";
        /// <summary>
        /// Maps the highest load polarity, in migrated form, to the polarities this component may
        /// take. For example, a highest load of "TwoPhases" allows TwoPhases, ThreePhases or
        /// ThreePhasesNeutral. A key that is not in the map puts no limit on the value.
        /// </summary>
        Dictionary<string, List<string>> allowablePolarityMap = new Dictionary<string, List<string>>();
        /// <summary>
        /// Draw only ever switches this to "WITH_TT". Only the earthing callback switches it back
        /// to "WITHOUT_TT".
        /// </summary>
        string busbarVisibility = "WITHOUT_TT";

        public SLDBtsDistribution(NetComponent netComponent)
            : base(netComponent)
        {
            // Each list includes its own key, except OnePhase's list, which also allows
            // ThreePhasesNeutral. The component may therefore carry the load's polarity or a
            // richer one, but not a poorer one.
            allowablePolarityMap.Add("ThreePhases", new List<string>() { "ThreePhases", "ThreePhasesNeutral" });
            allowablePolarityMap.Add("ThreePhasesNeutral", new List<string>() { "ThreePhasesNeutral" });
            allowablePolarityMap.Add("TwoPhases", new List<string>() { "TwoPhases", "ThreePhases", "ThreePhasesNeutral" });
            allowablePolarityMap.Add("OnePhase", new List<string>() { "OnePhase", "ThreePhasesNeutral" });
        }

        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            var netComponent = this.NetComponent as NetBtsDistribution;

            Point3dCollection terminalPts = new Point3dCollection();

            // Fills terminalPts with the block's terminal points before stretching. The code below
            // needs at least three of them.
            var blockId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetBtsDistribution, pt, ref terminalPts, false);

            Contract.Assume(terminalPts.Count > 2);
            // The gap between terminals 0 and 2 is used as the pitch for each downstream feeder.
            var dist = terminalPts[0].DistanceTo(terminalPts[2]);
            // With a pitch of 10 and 4 downstream items, this gives 30. With 1 or 0 downstream
            // items the result is 0 or negative, so the length falls back to a single pitch.
            var busbarDist = dist * (fb.Downstream.Count - 1);
            if (busbarDist <= 0)
            {
                busbarDist = dist;
            }
            // Adds a quarter of the pitch. With a pitch of 10 and 4 feeders, the total is 30 + 2.5
            // = 32.5.
            var m = dist / 8.0 * 2;
            busbarDist += m; //adding the DISTIN Attribute Length.

            // The TT visibility is kept in a field and recomputed when the earthing system changes.
            if (netComponent.SystemEarthingArrangement == SystemEarthingArrangementEnumeration.TT)
            {
                busbarVisibility = "WITH_TT";
            }

            Utils.Instance.Dwg.UpdateDynamicProperty(db, blockId, visiblityField, busbarVisibility);
            Utils.Instance.Dwg.UpdateDynamicProperty(db, blockId, "BusbarDistance", busbarDist);

            // Stretching changes the terminal positions, so they are read again from the updated
            // block before the annotation is placed.
            terminalPts.Clear();
            GetTerminals(db, blockId, ref terminalPts);
            var attId = PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetBtsDistributionAtt, terminalPts, blockId, false);

            //Shift the annotation above the component by its own height
            if (attId.HasValue)
            {
                Extents3d pExtVfd = Utils.Instance.Dwg.GetExtent(db, blockId);
                Extents3d pExtVfdAtt = Utils.Instance.Dwg.GetExtent(db, attId.Value);

                // The annotation's own height sets how far above the component's top edge it is
                // moved.
                double hgt = pExtVfdAtt.MaxPoint.Y - pExtVfdAtt.MinPoint.Y;

                // If the component's top is at Y=20 and the annotation is 5 tall, the target is
                // (component max X, 25, 0).
                Point3d destPt = new Point3d(pExtVfd.MaxPoint.X, (pExtVfd.MaxPoint.Y + hgt), 0);

                RePositionBlock(db, attId.Value, destPt);
            }
            // Returns the terminal points after stretching, which are the ones used to place the
            // annotation.
            return terminalPts;
        }

        internal override void UpdateDefaultValues()
        {
            var netComponent = this.NetComponent as NetBtsDistribution;
            // All defaults come from the Europe regional set, whatever region the drawing is in.
            netComponent.ApplicationTypeOf = Decorator.GetDefaultValue<NetBtsDistribution>(x => x.ApplicationTypeOf, RegionalTypeEnumeration.Europe);
            netComponent.Length = Decorator.GetDefaultValue<NetBtsDistribution>(x => x.Length, RegionalTypeEnumeration.Europe);
            // Ks is the only default that gets its suffix attached before it is stored on the
            // model.
            string ks = Decorator.GetDefaultValue<NetBtsDistribution>(x => x.Ks, RegionalTypeEnumeration.Europe);
            netComponent.Ks = Decorator.Concat<NetBtsDistribution>(x => x.Ks, ks, RegionalTypeEnumeration.Europe);
            netComponent.Polarity = Decorator.GetDefaultValue<NetBtsDistribution>(x => x.Polarity, RegionalTypeEnumeration.Europe);

            netComponent.PowerSupplyLocation = Decorator.GetDefaultValue<NetBtsDistribution>(x => x.PowerSupplyLocation, RegionalTypeEnumeration.Europe);
            netComponent.PhaseConductorCore = Decorator.GetDefaultValue<NetBtsDistribution>(x => x.PhaseConductorCore, RegionalTypeEnumeration.Europe);
            netComponent.AmbientTemperatureAir = Decorator.GetDefaultValue<NetBtsDistribution>(x => x.AmbientTemperatureAir, RegionalTypeEnumeration.Europe);
            netComponent.RequestedIP = Decorator.GetDefaultValue<NetBtsDistribution>(x => x.RequestedIP, RegionalTypeEnumeration.Europe);
            netComponent.RequestedIk = Decorator.GetDefaultValue<NetBtsDistribution>(x => x.RequestedIk, RegionalTypeEnumeration.Europe);
            netComponent.THDi3 = Decorator.GetDefaultValue<NetBtsDistribution>(x => x.THDi3, RegionalTypeEnumeration.Europe);
            netComponent.DeltaUMax = Decorator.GetDefaultValue<NetBtsDistribution>(x => x.DeltaUMax, RegionalTypeEnumeration.Europe);
            netComponent.CoordinationWithCircuitBreaker = Decorator.GetDefaultValue<NetBtsDistribution>(x => x.CoordinationWithCircuitBreaker, RegionalTypeEnumeration.Europe);
            netComponent.FeedersDistribution = Decorator.GetDefaultValue<NetBtsDistribution>(x => x.FeedersDistribution, RegionalTypeEnumeration.Europe);
        }

        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            // Both the component block and the annotation block must exist. Otherwise a
            // GenericException is raised before anything is written.
            if (!ComponentId.HasValue || !AttributeId.HasValue)
            {
                var strErr = string.Format(CompositeApplicationResource.resUpdateAttributeFailedFor0, GetType().Name);
                throw new GenericException(strErr);
            }

            // The property name is compared case-insensitively. The value must be exactly "True"
            // to set the lock marker on the component block, and any other text clears it.
            var strSand = Decorator.GetPropName<NetBtsDistribution>(x => x.IsSolutionLocked);
            if (attName.ToLower() == strSand.ToLower())
            {
                if (attVal == "True")
                    Utils.Instance.Dwg.UpdateAttribute(db, ComponentId.Value, "SolutionLockedBlk", "Ï");
                else
                    Utils.Instance.Dwg.UpdateAttribute(db, ComponentId.Value, "SolutionLockedBlk", string.Empty);
            }

            // The suffix is attached before validation, so ValidateProperty receives the suffixed
            // value.
            if (bAddSuffix)
            {
                attVal = Decorator.Concat(attName, attVal);
            }

            if (attName.Equals("Polarity", StringComparison.InvariantCultureIgnoreCase))
            {
                // A polarity that is not allowed throws PolarityException here, so the attribute
                // below is left unchanged.
                this.ValidateProperty(db, attName, attVal, "", "", "");
            }

            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);

        }

        /// <summary>
        /// Does nothing without an annotation block. Attribute values are migrated to the engine's
        /// form before they are copied into the model's properties.
        /// </summary>
        internal override void UpdateProperties(Database db)
        {
            if (!AttributeId.HasValue)
                return;
            var attributes = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);
            Decorator.MigrateToEngine(ref attributes);
            AttributeToProperty(attributes);
        }

        void ISLDEarthingVisibilityUpdator.UpdateVisibilityBasedOnEarthingSystem(Database db, SystemEarthingArrangementEnumeration earthingSystem)
        {
            PropertyDecorationImplementor pdi = new PropertyDecorationImplementor(NetComponent.GetType());
            // The Sea attribute is built from the model's current earthing arrangement. The
            // visibility below uses the earthingSystem argument instead.
            string ss = pdi.Migrate("Sea", NetComponent.SystemEarthingArrangement.ToString(), RegionalTypeEnumeration.Europe);
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetBtsDistribution>(x => x.Sea), ss);
            busbarVisibility = earthingSystem == SystemEarthingArrangementEnumeration.TT ? "WITH_TT" : "WITHOUT_TT";
            Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, visiblityField, busbarVisibility);
        }

        /// <summary>
        /// Even terminal keys are treated as upstream and odd keys as downstream. The first
        /// terminal in the requested direction that is not in TracedTerminalHistory is handed to
        /// the tracer. When none are left, upstream reports AllDone and downstream reports DeadEnd.
        /// Any other direction is passed to TraceAllDirection.
        /// </summary>
        TraceStatus ISldComponentTracer.Trace(StreamTypeEnumeration dir, out SLDComponent tracedComp)
        {
            SldComponentTracer tracer = (SldComponentTracer)(SLDComponent)this;
            switch (dir)
            {
                case StreamTypeEnumeration.Upstream:
                    tracedComp = null;
                    foreach (var kv in this.Terminals)
                    {
                        if ((kv.Key % 2 == 0) && !tracer.TracedTerminalHistory.Contains(kv.Key))
                        {
                            return tracer.TraceUpward(dir, kv.Key, out tracedComp);
                        }
                    }
                    tracedComp = null;
                    return TraceStatus.AllDone;
                case StreamTypeEnumeration.Downstream:
                    foreach (var kv in this.Terminals)
                    {
                        if ((kv.Key % 2 != 0) && !tracer.TracedTerminalHistory.Contains(kv.Key))//odd number
                        {
                            return tracer.TraceDownward(dir, kv.Key, out tracedComp);
                        }
                    }
                    tracedComp = null;
                    return TraceStatus.DeadEnd;
            }
            return tracer.TraceAllDirection(out tracedComp);
        }

        /// <summary>
        /// Only Polarity is checked. The highest load polarity and the new value are both migrated
        /// to the North_America form before the lookup. For example, if the highest load is
        /// OnePhase and the new value is TwoPhases, the method throws with
        /// "OnePhase,ThreePhasesNeutral" in the message.
        /// </summary>
        internal override void ValidateProperty(Database db, string propertyName, string newValue, string oldValue, string minValue, string maxValue)
        {
            if (!propertyName.Equals("Polarity", StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            var maxLoad = GetMaxLoadPolarity(db);
            PropertyDecorationImplementor pdi = new PropertyDecorationImplementor(typeof(NetLoad));
            var mig = pdi.Migrate<NetLoad>(x => x.Polarity, maxLoad, RegionalTypeEnumeration.North_America);

            if (allowablePolarityMap.ContainsKey(mig))
            {
                var lstAllowedValues = allowablePolarityMap[mig];
                var m = pdi.Migrate<NetLoad>(x => x.Polarity, newValue, RegionalTypeEnumeration.North_America);
                if (!lstAllowedValues.Contains(m))
                {
                    var lstAllowedValueStr = string.Join(",", lstAllowedValues.ToArray());
                    var str = string.Format(CompositeApplicationResource.res0PolarityIsNotAllowedOnly1CanBeUsed, newValue, lstAllowedValueStr);
                    throw new PolarityException(str);
                }
            }
        }

        private string GetMaxLoadPolarity(Database db)
        {
            // The highest load polarity is worked out by PolarityPropogator from this component
            // and the drawing.
            PolarityPropogator pp = new PolarityPropogator();
            string p = pp.GetHighestLoadPolarity(this, db);
            return p;
        }

        public override void CustomizeConfig(NetComponentConfig config, FunctionalBunch fb)
        {
            // After the base configuration, the Undefined, OnePhase and TwoPhases polarity choices
            // are made inactive for NetBusbar.
            base.CustomizeConfig(config, fb);
            config.MakeInactive<NetBusbar>(x => x.Polarity, "Undefined");
            config.MakeInactive<NetBusbar>(x => x.Polarity, "OnePhase");
            config.MakeInactive<NetBusbar>(x => x.Polarity, "TwoPhases");
        }

        void ISLDKsPropogator.UpdateBusbarKS(Database db, string ks)
        {
            // The model keeps the raw Ks value, and the attribute receives the suffixed form.
            var netComponent = this.NetComponent as NetBtsDistribution;
            netComponent.Ks = ks;

            ks = Decorator.Concat<NetBtsDistribution>(x => x.Ks, netComponent.Ks.ToString());
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Ks", ks);
        }

        void ISLDPowerSumPropogator.UpdateBusbarPowerSum(Database db, string kva, string kvar)
        {
            var netComponent = this.NetComponent as NetBtsDistribution;

            netComponent.KVA = kva;
            netComponent.KVAR = kvar;
            // The model keeps the raw values, and the attributes get the suffix plus a unit. A kva
            // of "12" is written as the suffixed value followed by " kVA".
            kva = string.Format("{0} kVA", Decorator.Concat<NetBtsDistribution>(x => x.KVA, netComponent.KVA.ToString()));
            kvar = string.Format("{0} kvar", Decorator.Concat<NetBtsDistribution>(x => x.KVAR, netComponent.KVAR.ToString()));
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "KVA", kva);
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "KVAR", kvar);
        }

        void ISLDPolarityVisibilityImplementor.SetPolarityVisibility(Database db, string polarity)
        {
            // Writes the polarity to the model and the attribute without going through
            // ValidateProperty.
            var netComponent = this.NetComponent as NetBtsDistribution;
            netComponent.Polarity = polarity;
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Polarity", polarity);
        }

        public string GetPolarityFromVisibility(Database db)
        {
            // Reads the polarity from the model. The drawing passed in is not used.
            var netComponent = this.NetComponent as NetBtsDistribution;
            return netComponent.Polarity;
        }
        void ISLDCircuitBreakerIbPropagator.UpdateCircuitBreakerIb(Database db, string ib)
        {
            // The model keeps the raw current, and the "Current" attribute receives the suffixed
            // form.
            var netComponent = this.NetComponent as NetBtsDistribution;
            netComponent.Current = ib;
            ib = Decorator.Concat<NetBtsDistribution>(x => x.Current, netComponent.Current.ToString());
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Current", ib);
        }
    }
}
