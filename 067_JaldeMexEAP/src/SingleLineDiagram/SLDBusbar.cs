/*
 * Represents a busbar in a single-line diagram drawn into an AutoCAD database, keeping a NetBusbar
 * model and its block attributes in step. Draw places the busbar block, stretches it to span the
 * downstream feeders, sets its earthing visibility state and lifts the annotation block above its
 * right end. UpdateAttribute and ValidateProperty check polarity changes against the highest
 * polarity of the busbar's loads before writing to the drawing. Tracing goes upstream through
 * even-numbered terminals and downstream through odd-numbered ones. The propagator and updater
 * methods write into both the model and the attribute block; they read AttributeId.Value (and
 * ComponentId.Value), so they need the component drawn or loaded first, since Nullable.Value
 * throws InvalidOperationException when empty.
 */
using System.Collections.Generic;
using System.Linq;
using JaldeMex.EAP.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.SingleLineDiagram.Model.Enumerator;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// SLDBusbar
    /// </summary>
    internal class SLDBusbar : SLDComponent,
        ISldComponentTracer,
        ISLDEarthingVisibilityUpdator,
        ISLDPolarityVisibilityImplementor,
        ISLDKsPropogator,
        ISLDPowerSumPropogator,
        ISLDCircuitBreakerIbPropagator,
        ISLDDistributionComponent
    {
        #region Private variables
        /// <summary>
        /// Keyed by a load polarity, lists the busbar polarities allowed with it; ValidateProperty
        /// looks up the highest load polarity here, and a polarity that is not a key puts no limit
        /// on the busbar.
        /// </summary>
        private readonly Dictionary<string, List<string>> allowablePolarityMap = new Dictionary<string, List<string>>();
        /// <summary>
        /// Dynamic block property that switches the block between its WITH_TT and WITHOUT_TT
        /// visibility states.
        /// </summary>
        private static readonly string visiblityField = "Visibility1";
        /// <summary>
        /// Draw only switches this to WITH_TT (for TNC); the earthing updater resets it to
        /// WITHOUT_TT before deciding.
        /// </summary>
        private string busbarVisibility = "WITHOUT_TT";
        #endregion
        /// <summary>
        /// Example: if the loads' highest polarity is TwoPhases, the busbar may be TwoPhases,
        /// ThreePhases or ThreePhasesNeutral, while a ThreePhasesNeutral load allows only
        /// ThreePhasesNeutral.
        /// </summary>
        public SLDBusbar(NetComponent comp) : base(comp) {

            // define polarity dictionary
            allowablePolarityMap.Add("ThreePhases", new List<string>() { "ThreePhases", "ThreePhasesNeutral" });
            allowablePolarityMap.Add("ThreePhasesNeutral", new List<string>() { "ThreePhasesNeutral" });
            allowablePolarityMap.Add("TwoPhases", new List<string>() { "TwoPhases", "ThreePhases", "ThreePhasesNeutral" });
            allowablePolarityMap.Add("OnePhase", new List<string>() { "OnePhase", "ThreePhasesNeutral" });
        }
        #region ISLDComponent Members
        /// <summary>
        /// Draw a Busbar in database.
        /// </summary>
        /// <param name="db">Current database</param>
        /// <param name="fb">FunctionalBunch</param>
        /// <param name="pt">The location</param>
        /// <returns>Terminals of the built Busbar.</returns>
        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt) {
            // The wrapped component is used as a NetBusbar throughout this class.
            NetBusbar busbar = this.NetComponent as NetBusbar;

            // The busbar takes the functional bunch's polarity before its block is placed.
            busbar.Polarity = fb.Polarity;

            Point3dCollection terminals = new Point3dCollection();

            // The terminals filled here are the unstretched block's points, used only to measure
            // the spacing between feeders.
            ObjectId id = this.PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetBusbar, pt, ref terminals);

            // Terminal index 2 is read next, so at least three points are needed.
            Contract.Assume(terminals.Count > 2);

            // d, the distance between terminals 0 and 2, is the spacing per downstream branch;
            // e.g. d = 10 with 4 downstream gives len = 30.
            double d = terminals[0].DistanceTo(terminals[2]);
            double len = d * (fb.Downstream.Count - 1);

            // With one or no downstream branch the product is 0 or negative, so the busbar falls
            // back to a single spacing.
            if (len <= 0) {
                len = d;
            }
            // add 1/8 d at start and end of BusBar for visibility 
            double extraLen = d / 8 * 2;

            // Adds d/8 at each end; for d = 10 and 4 downstream, len becomes 30 + 2.5 = 32.5.
            len += extraLen;

            if (busbar.SystemEarthingArrangement == SystemEarthingArrangementEnumeration.TNC) {
                this.busbarVisibility = "WITH_TT";
            }

            // Visibility is set before the stretch distance, and both change the block's geometry.
            Utils.Instance.Dwg.UpdateDynamicProperty(db, id, SLDBusbar.visiblityField, this.busbarVisibility);
            Utils.Instance.Dwg.UpdateDynamicProperty(db, id, "BusbarDistance", len);

            // Stretching moves the terminals, so the measured points are discarded and re-read
            // from the updated block; these are the points returned to the caller.
            terminals.Clear();

            this.GetTerminals(db, id, ref terminals);

            // The annotation block may not be created, in which case no repositioning happens.
            ObjectId? idAbtComp = this.PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetBusbarAtt, terminals, id);

            if (idAbtComp.HasValue) {
                Extents3d busbarExt = Utils.Instance.Dwg.GetExtent(db, id);
                Extents3d annotationExt = Utils.Instance.Dwg.GetExtent(db, idAbtComp.Value);

                // The annotation's height sets how far above the busbar it goes.
                double height = annotationExt.MaxPoint.Y - annotationExt.MinPoint.Y;

                // Example: busbar max corner (50, 5) and annotation height 3 put the annotation at
                // (50, 8, 0); Z is always forced to 0.
                Point3d newPost = new Point3d(busbarExt.MaxPoint.X, busbarExt.MaxPoint.Y + height, 0);

                base.RePositionBlock(db, idAbtComp.Value, newPost);
            }

            return terminals;
        }

  
        /// <summary>
        /// Asks PolarityPropogator for the highest load polarity seen from this busbar;
        /// ValidateProperty compares candidate polarities against it.
        /// </summary>
        private string GetMaxLoadPolarity(Database db) {
            PolarityPropogator propogator = new PolarityPropogator();
            string polarityString = propogator.GetHighestLoadPolarity(this, db);
            return polarityString;

        }
        #endregion
        #region SLDComponent override

        /// <summary>
        /// Update attribute value
        /// </summary>
        /// <param name="db">AutoCAD database</param>
        /// <param name="attName">Attribute name</param>
        /// <param name="attVal">Attribute value</param>
        /// <param name="bAddSuffix">Whether to add suffix for attribute value</param>
        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix) {
            // Both the block and its attribute block must exist; otherwise a GenericException
            // naming the runtime type is thrown.
            if (!this.ComponentId.HasValue || !this.AttributeId.HasValue) {
                throw new GenericException(string.Format(CompositeApplicationResource.resUpdateAttributeFailedFor0, this.GetType().Name));
            }

            // Do not add suffix for IP and Range
            if (attName == Decorator.GetPropName<NetBusbar>(x => x.IP)
                || attName == Decorator.GetPropName<NetBusbar>(x => x.Range)) {
                bAddSuffix = false;
            }

            if (bAddSuffix) {
                // The suffix is applied through Decorator.Concat, keyed by the attribute name.
                attVal = Decorator.Concat(attName, attVal);
            }

            // Polarity Validation
            if (attName.Equals("Polarity", StringComparison.InvariantCultureIgnoreCase)) {
                ValidateProperty(db, attName, attVal, "", "", "");
            }
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);
        }

        /// <summary>
        /// Load updated properties for components
        /// </summary>
        /// <param name="db">AutoCAD database</param>
        internal override void UpdateProperties(Database db) {
            // Unlike UpdateAttribute, a missing attribute block is not an error here; there is
            // simply nothing to load.
            if (!this.AttributeId.HasValue) {
                return;
            }

            Dictionary<string, string> attributes = Utils.Instance.Dwg.GetAttributes(db, this.AttributeId.Value);

            // Migration for DoubleByEngine -> StringByEngine
            Decorator.MigrateToEngine(ref attributes);

            // load('sync') attributes
            AttributeToProperty(attributes);

        }

        /// <summary>
        /// Validate proeprty
        /// </summary>
        /// <param name="db">Autocad database</param>
        /// <param name="propertyName">Property name to be validated</param>
        /// <param name="newValue">The value to be validated</param>
        /// <param name="oldValue">Old value</param>
        /// <param name="minValue">Min value</param>
        /// <param name="maxValue">Max value</param>
        internal override void ValidateProperty(Database db, string propertyName, string newValue, string oldValue, string minValue, string maxValue) {

            // Only polarity is validated; oldValue, minValue and maxValue are not used.
            if (!propertyName.Equals("Polarity", StringComparison.InvariantCultureIgnoreCase)) {
                return;
            }

            string highestLoadPolarity = GetMaxLoadPolarity(db);

            PropertyDecorationImplementor propertyMigrator = new PropertyDecorationImplementor(typeof(NetLoad));
            // Both the load polarity and the new value are migrated to their Metric form so they
            // match the keys of allowablePolarityMap.
            string migratedLoadPolarity = propertyMigrator.Migrate<NetLoad>(x => x.Polarity, highestLoadPolarity, RegionalTypeEnumeration.Metric);

            if (this.allowablePolarityMap.ContainsKey(migratedLoadPolarity)) {
                List<string> allowablePolarities = this.allowablePolarityMap[migratedLoadPolarity];
                string migratedPolarity = propertyMigrator.Migrate<NetLoad>(x => x.Polarity, newValue, RegionalTypeEnumeration.Metric);
                // Example: highest load OnePhase and new value ThreePhases fails, and the message
                // lists "OnePhase,ThreePhasesNeutral" as allowed.
                if (!allowablePolarities.Contains(migratedPolarity)) {
                    string alloweables = String.Join(",", allowablePolarities.ToArray());
                    string msg = string.Format(CompositeApplicationResource.res0PolarityIsNotAllowedOnly1CanBeUsed, newValue, alloweables);
                    throw new PolarityException(msg);
                }
            }
        }

        /// <summary>
        /// Update default values for component
        /// </summary>
        internal override void UpdateDefaultValues() {
            // Ks is stored decorated through Decorator.Concat and Rating gets " A" appended; the
            // other defaults are stored as returned.
            NetBusbar comp = this.NetComponent as NetBusbar;
            // Set default property values
            string val = Decorator.GetDefaultValue<NetBusbar>(x => x.Ks);
            comp.Ks = Decorator.Concat<NetBusbar>(x => x.Ks, val);

            comp.Polarity = Decorator.GetDefaultValue<NetBusbar>(x => x.Polarity);
            comp.Sea = Decorator.GetDefaultValue<NetBusbar>(x => x.Sea);
            comp.Range = Decorator.GetDefaultValue<NetBusbar>(x => x.Range);
            comp.Rating = Decorator.GetDefaultValue<NetBusbar>(x => x.Rating) + " A";
            comp.IP = Decorator.GetDefaultValue<NetBusbar>(x => x.IP);
            comp.Current = Decorator.GetDefaultValue<NetBusbar>(x => x.Current);

            comp.EquipotentialBoundingTypeOf = Decorator.GetDefaultValue<NetBusbar>(x => x.EquipotentialBoundingTypeOf);
        }

        /// <summary>
        /// Customize config
        /// </summary>
        /// <param name="config">Net component config</param>
        /// <param name="fb">Functional bunch</param>
        public override void CustomizeConfig(NetComponentConfig config, FunctionalBunch fb) {
            // Runs the base customisation first, then removes Undefined, OnePhase and TwoPhases
            // from the choices for Polarity.
            base.CustomizeConfig(config, fb);

            // Currently not support them, so mark then inactive
            config.MakeInactive<NetBusbar>(x => x.Polarity, "Undefined");
            config.MakeInactive<NetBusbar>(x => x.Polarity, "OnePhase");
            config.MakeInactive<NetBusbar>(x => x.Polarity, "TwoPhases");
        }
        #endregion
        #region ISldComponentTracer Members
        /// <summary>
        /// Returns on the first matching terminal not yet in TracedTerminalHistory, taken in
        /// Terminals' iteration order; e.g. keys 0 to 3 with 0 traced sends an upstream trace
        /// through 2 and a downstream trace through 1.
        /// </summary>
        TraceStatus ISldComponentTracer.Trace(StreamTypeEnumeration dir, out SLDComponent tracedComp) {
            SldComponentTracer internalTraceObj = this;

            switch (dir) {
                case StreamTypeEnumeration.Upstream:
                    // Reset tracedComp
                    tracedComp = null;

                    // Busbar can have Multiple Upstream incomings, check each even numbered terminals to trace Upward
                    foreach (KeyValuePair<int, SLDComponent> kvp in this.Terminals) {
                        if (kvp.Key % 2 == 0 && !internalTraceObj.TracedTerminalHistory.Contains(kvp.Key)) {
                            return internalTraceObj.TraceUpward(dir, kvp.Key, out tracedComp);
                        }
                    }
                    // No untraced even terminal left means the upstream side is finished.
                    return TraceStatus.AllDone;

                case StreamTypeEnumeration.Downstream:
                    // Reset tracedComp
                    tracedComp = null;

                    foreach (KeyValuePair<int, SLDComponent> kvp in this.Terminals) {
                        if (kvp.Key % 2 != 0 && !internalTraceObj.TracedTerminalHistory.Contains(kvp.Key)) {
                            return internalTraceObj.TraceDownward(dir, kvp.Key, out tracedComp);
                        }
                    }

                    // For a downCast - all terminals must have been traced, else it is a deadEnd
                    return TraceStatus.DeadEnd;

                // Any other direction is handed to TraceAllDirection.
                default:
                    return internalTraceObj.TraceAllDirection(out tracedComp);
            }

        }

        #endregion
        #region ISLDEarthingVisibilityUpdator Members

        /// <summary>
        /// Visibility is reset first so a switch away from TNC returns the block to WITHOUT_TT.
        /// </summary>
        void ISLDEarthingVisibilityUpdator.UpdateVisibilityBasedOnEarthingSystem(Database db, SystemEarthingArrangementEnumeration earthingSystem) {
            this.busbarVisibility = "WITHOUT_TT";

            if (earthingSystem == SystemEarthingArrangementEnumeration.TNC) {
                this.busbarVisibility = "WITH_TT";
            }

            // The model's arrangement is changed before it is migrated and written to the Sea
            // attribute.
            this.NetComponent.SystemEarthingArrangement = earthingSystem;

            PropertyDecorationImplementor propertyMigrator = new PropertyDecorationImplementor(this.NetComponent.GetType());
            string val = propertyMigrator.Migrate("Sea", this.NetComponent.SystemEarthingArrangement.ToString());
            Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetBusbar>(x => x.Sea), val);

            Utils.Instance.Dwg.UpdateDynamicProperty(db, this.ComponentId.Value, SLDBusbar.visiblityField, this.busbarVisibility);
        }
        #endregion
        #region ISLDPolarityVisibilityImplementor Members
        /// <summary>
        /// Writes the given polarity to the model and the attribute without ValidateProperty, so
        /// the allowed-polarity check does not run here.
        /// </summary>
        void ISLDPolarityVisibilityImplementor.SetPolarityVisibility(Database db, string polarity) {
            NetBusbar busbar = this.NetComponent as NetBusbar;
            busbar.Polarity = polarity;
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Polarity", polarity);
        }
        #endregion
        #region ISLDKsPropogator Members
        /// <summary>
        /// The model keeps the plain Ks value while the attribute receives the decorated one.
        /// </summary>
        void ISLDKsPropogator.UpdateBusbarKS(Database db, string ks) {
            NetBusbar busbar = this.NetComponent as NetBusbar;
            busbar.Ks = ks;
            ks = Decorator.Concat<NetBusbar>(x => x.Ks, busbar.Ks.ToString());
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Ks", ks);
        }
        #endregion

        #region ISLDPowerSumPropogator Members

        void ISLDPowerSumPropogator.UpdateBusbarPowerSum(Database db, string kva, string kvar) {
            NetBusbar busbar = this.NetComponent as NetBusbar;
            busbar.KVA = kva;
            busbar.KVAR = kvar;
            // The decorated value gets a unit suffix, giving text of the form "<decorated value>
            // kVA" and "<decorated value> kvar".
            kva = string.Format("{0} kVA", Decorator.Concat<NetBusbar>(x => x.KVA, busbar.KVA.ToString()));
            kvar = string.Format("{0} kvar", Decorator.Concat<NetBusbar>(x => x.KVAR, busbar.KVAR.ToString()));
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "KVA", kva);
            Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, "KVAR", kvar);
        }
        #endregion
        #region ISLDPolarityValidator Members
        /// <summary>
        /// Returns the polarity held in the model, not a value read back from the block.
        /// </summary>
        string ISLDPolarityVisibilityImplementor.GetPolarityFromVisibility(Database db) {
            NetBusbar busbar = this.NetComponent as NetBusbar;
            return busbar.Polarity;
        }

        #endregion
        #region ISLDCircuitBreakerIbPropagator Members

        /// <summary>
        /// The circuit breaker's Ib is stored as the busbar's Current, raw in the model and
        /// decorated in the attribute.
        /// </summary>
        void ISLDCircuitBreakerIbPropagator.UpdateCircuitBreakerIb(Database db, string ib) {
            NetBusbar busbar = this.NetComponent as NetBusbar;
            busbar.Current = ib;
            ib = Decorator.Concat<NetBusbar>(x => x.Current, busbar.Current.ToString());
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Current", ib);
        }
        #endregion
    }
}
