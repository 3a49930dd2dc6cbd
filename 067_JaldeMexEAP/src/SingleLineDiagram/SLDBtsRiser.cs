/*
 * Draws and maintains a busbar riser in an AutoCAD single-line diagram. The component's electrical
 * data lives in a NetBtsRiser model object, and its drawing is a dynamic block plus an annotation
 * block whose attributes mirror that data. Draw places and sizes both blocks. Later updates
 * (earthing, polarity, Ks, power sums, current) write to the model and/or the annotation
 * attributes through the same drawing utilities. Polarity changes are checked against the polarity
 * of the loads fed by the riser, and tracing walks even-numbered terminals upstream and
 * odd-numbered terminals downstream.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using JaldeMex.EAP.SingleLineDiagram.Model.Net;
using Acad = Autodesk.AutoCAD.ApplicationServices.Application;
using JaldeMex.EAP.Plugin.CustomExceptions;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Adapter.Common;
namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// The interfaces let the propagators update this riser's drawn values. Methods that use
    /// ComponentId.Value or AttributeId.Value need Draw to have set those ids first; otherwise
    /// Nullable.Value throws InvalidOperationException.
    /// </summary>
    class SLDBtsRiser : SLDComponent, ISldComponentTracer, ISLDEarthingVisibilityUpdator, ISLDPolarityVisibilityImplementor,
         ISLDKsPropogator, ISLDPowerSumPropogator, ISLDCircuitBreakerIbPropagator, ISLDDistributionComponent
    {


        /// <summary>
        /// Name of the dynamic-block visibility property switched between the TT and non-TT states.
        /// </summary>
        static readonly string visiblityField = "Visibility1";

        /// <summary>
        /// Current visibility state; Draw and the earthing update both write it before applying it
        /// to the block.
        /// </summary>
        string busbarVisibility = "WITHOUT_TT";

        /// <summary>
        /// Maps a load polarity (engine form) to the riser polarities allowed above it;
        /// ValidateProperty looks keys up here after migrating values to engine form.
        /// </summary>
        readonly Dictionary<string, List<string>> allowablePolarityMap = new Dictionary<string, List<string>>();

        /// <summary>
        /// Creates an instance of <see cref="SLDBtsRiser"/>
        /// </summary>
        /// <param name="netComponent">Electrical component from FST which has to be drawn in SLD</param>
        public SLDBtsRiser(NetComponent netComponent)
            : base(netComponent)
        {
            allowablePolarityMap.Add("ThreePhases", new List<string> { "ThreePhases", "ThreePhasesNeutral" });
            allowablePolarityMap.Add("ThreePhasesNeutral", new List<string> { "ThreePhasesNeutral" });
            // For example, a two-phase load may sit under a TwoPhases, ThreePhases or
            // ThreePhasesNeutral riser, but not under a OnePhase one.
            allowablePolarityMap.Add("TwoPhases", new List<string> { "TwoPhases", "ThreePhases", "ThreePhasesNeutral" });
            allowablePolarityMap.Add("OnePhase", new List<string> { "OnePhase", "ThreePhasesNeutral" });
        }

        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            NetBtsRiser netBusbar = NetComponent as NetBtsRiser;
            Point3dCollection rtnd = new Point3dCollection();
            //Place Busbar block
            ObjectId busbarId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetBtsRiser, pt, ref rtnd, false);
            //Storing busbar blockid and busbar terminals
            Contract.Assume(rtnd.Count > 2);
            // The distance between terminals 0 and 2 is the block's spacing between outlets, used
            // as the unit for stretching the busbar.
            double ptD = rtnd[0].DistanceTo(rtnd[2]);
            // Each downstream branch beyond the first adds one unit of spacing. With ptD = 10 and
            // 4 downstream branches, the gap is 30; with 0 or 1 branches it is 0 or -10, so the
            // check below falls back to one unit.
            double ptGap = ptD * (fb.Downstream.Count - 1);
            if (ptGap <= 0)
            {
                ptGap = ptD;
            }
            double txtHeight = ptD / 8;
            double xScalig = txtHeight * 2;
            // Extra room derived from a text height of one eighth of the spacing. For ptD = 10
            // that is 1.25 * 2 = 2.5, giving a gap of 32.5 in the 4-branch case.
            ptGap += xScalig;

            // A TT earthing system switches the dynamic block to its "WITH_TT" visibility state.
            // The chosen state is stored in a field, which the earthing update recomputes later.
            if (((NetComponent)netBusbar).SystemEarthingArrangement == SystemEarthingArrangementEnumeration.TT)
            {
                busbarVisibility = "WITH_TT";
            }
            Utils.Instance.Dwg.UpdateDynamicProperty(db, busbarId, visiblityField, busbarVisibility);
            Utils.Instance.Dwg.UpdateDynamicProperty(db, busbarId, "BusbarDistance", ptGap);
            // The terminals are read again after BusbarDistance is set, so the returned points are
            // those of the resized block rather than the ones PlaceCompBlock gave.
            rtnd.Clear();
            GetTerminals(db, busbarId, ref rtnd);
            //Place BusbarAtt block
            ObjectId? busbarAttId = PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetBtsRiserAtt, rtnd, busbarId, false);
            if (busbarAttId != null)
            {
                Extents3d busbarExt = Utils.Instance.Dwg.GetExtent(db, busbarId);
                //BusbarAtt block extension
                Extents3d busbarAttExt = Utils.Instance.Dwg.GetExtent(db, busbarAttId.Value);
                double _busbarAttHeight = busbarAttExt.MaxPoint.Y - busbarAttExt.MinPoint.Y;
                // The annotation is moved to the busbar's right edge and raised above its top by
                // the annotation's own height.
                Point3d position = new Point3d(busbarExt.MaxPoint.X, (busbarExt.MaxPoint.Y + _busbarAttHeight), 0);
                RePositionBlock(db, busbarAttId.Value, position);
            }
            return rtnd;
        }

        internal override void UpdateDefaultValues()
        {
            NetBtsRiser netBusbar = NetComponent as NetBtsRiser;

            // Resets the model to the decorator's defaults; ApplicationTypeOf is migrated from a
            // fixed value instead of read as a plain default.
            netBusbar.ApplicationTypeOf = Decorator.Migrate<NetBtsRiser>(x => x.ApplicationTypeOf, "VerticalDistribution");
            netBusbar.Length = Decorator.GetDefaultValue<NetBtsRiser>(x => x.Length);
            string ks = Decorator.GetDefaultValue<NetBtsRiser>(x => x.Ks);
            // Ks is the only default passed through Decorator.Concat before it is stored on the
            // model.
            netBusbar.Ks = Decorator.Concat<NetBtsRiser>(x => x.Ks, ks);
            netBusbar.Polarity = Decorator.GetDefaultValue<NetBtsRiser>(x => x.Polarity);
            netBusbar.PowerSupplyLocation = Decorator.GetDefaultValue<NetBtsRiser>(x => x.PowerSupplyLocation);
            netBusbar.PhaseConductorCore = Decorator.GetDefaultValue<NetBtsRiser>(x => x.PhaseConductorCore);
            netBusbar.AmbientTemperatureAir = Decorator.GetDefaultValue<NetBtsRiser>(x => x.AmbientTemperatureAir);
            netBusbar.RequestedIP = Decorator.GetDefaultValue<NetBtsRiser>(x => x.RequestedIP);
            netBusbar.RequestedIk = Decorator.GetDefaultValue<NetBtsRiser>(x => x.RequestedIk);
            netBusbar.THDi3 = Decorator.GetDefaultValue<NetBtsRiser>(x=>x.THDi3);
            netBusbar.DeltaUMax = Decorator.GetDefaultValue<NetBtsRiser>(x => x.DeltaUMax);
            netBusbar.CoordinationWithCircuitBreaker = Decorator.GetDefaultValue<NetBtsRiser>(x => x.CoordinationWithCircuitBreaker);
            netBusbar.FeedersDistribution = Decorator.GetDefaultValue<NetBtsRiser>(x => x.FeedersDistribution);
        }

        public override void CustomizeConfig(NetComponentConfig config, FunctionalBunch fb)
        {
            base.CustomizeConfig(config, fb);
            // Keeps the base configuration but marks PowerSupplyLocation inactive with the value
            // "Central".
            config.MakeInactive<NetBtsRiser>(p => p.PowerSupplyLocation, "Central");
        }

        /// <summary>
        /// Updates an attribute value of a given component AttributeReference
        /// </summary>
        /// <param name="db">Autocad database</param>
        /// <param name="attName">Attribute name</param>
        /// <param name="attVal">Attribute value</param>
        /// <param name="bAddSuffix">Flag for adding suffix</param>
        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            // Both blocks must exist: the lock marker goes to the component block, while the
            // attribute value goes to the annotation block.
            if (!ComponentId.HasValue || !AttributeId.HasValue)
            {
                string excMessage = string.Format(CompositeApplicationResource.resUpdateAttributeFailedFor0, this.GetType().Name);
                throw new GenericException(excMessage);
            }
            var strIsLocked = Decorator.GetPropName<NetBtsRiser>(x => x.IsSolutionLocked);
            // The property name is compared case-insensitively, but the value must be exactly
            // "True" to set the marker. Any other value clears it. The lock value itself is still
            // written below like any other attribute.
            if (attName.ToLower() == strIsLocked.ToLower())
            {
                if (attVal == "True")
                {
                    Utils.Instance.Dwg.UpdateAttribute(db, ComponentId.Value, "SolutionLockedBlk", "Ï");
                }
                else
                {
                    Utils.Instance.Dwg.UpdateAttribute(db, ComponentId.Value, "SolutionLockedBlk", string.Empty);
                }
            }
            // The suffix is added before validation, so ValidateProperty receives the suffixed
            // polarity text.
            if (bAddSuffix)
            {
                attVal = Decorator.Concat(attName, attVal);
            }
            if (attName.Equals("Polarity", StringComparison.InvariantCultureIgnoreCase))
            {
                // A disallowed polarity throws PolarityException here, so the attribute write
                // below is skipped and the drawing keeps its old value.
                ValidateProperty(db, attName, attVal, "", "", "");
            }
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);
        }

        internal override void UpdateProperties(Database db)
        {
            // Without an annotation block there are no attributes to read, and the model is left
            // unchanged.
            if (!AttributeId.HasValue) { return; }
            var attributes = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);
            // Drawing attribute values are converted to engine form before being mapped onto the
            // model properties.
            Decorator.MigrateToEngine(ref attributes);
            AttributeToProperty(attributes);
        }

        #region ISLDEarthingVisibilityUpdator Implementation
        void ISLDEarthingVisibilityUpdator.UpdateVisibilityBasedOnEarthingSystem(Database db, SystemEarthingArrangementEnumeration earthingSystem)
        {
            var implementor = new PropertyDecorationImplementor(NetComponent.GetType());
            // The Sea attribute is taken from the model's own earthing arrangement, while the
            // visibility below uses the earthingSystem argument.
            var seaMigrateValue = implementor.Migrate("Sea", NetComponent.SystemEarthingArrangement.ToString());
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetBtsRiser>(x => x.Sea), seaMigrateValue);
            // The stored visibility state is recomputed from the given earthing system and
            // reapplied, so a change of earthing made after drawing updates it too.
            busbarVisibility = earthingSystem == SystemEarthingArrangementEnumeration.TT ? "WITH_TT" : "WITHOUT_TT";
            Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, visiblityField, busbarVisibility);
        }

        #endregion

        #region ISldComponentTracer Implementation
        /// <summary>
        /// Traces the connected component
        /// </summary>
        /// <param name="dir">Trace direction</param>
        /// <param name="tracedComp">Traced component</param>
        /// <returns>Trace status of the specified direction</returns>
        TraceStatus ISldComponentTracer.Trace(StreamTypeEnumeration dir, out SLDComponent tracedComp)
        {
            // TracedTerminalHistory records terminals already followed, so repeated calls move on
            // to the next untraced terminal each time.
            SldComponentTracer tracer = this;
            switch (dir)
            {
                case StreamTypeEnumeration.Upstream:
                    tracedComp = null;
                    // Trace with top terminals only
                    foreach (KeyValuePair<int, SLDComponent> term in Terminals)
                    {
                        // Even terminal keys are the top connections. The first untraced one is
                        // followed upward; once all are traced, upstream reports AllDone.
                        if ((term.Key % 2 == 0) && !tracer.TracedTerminalHistory.Contains(term.Key))
                        {
                            return tracer.TraceUpward(dir, term.Key, out tracedComp);
                        }
                    }
                    tracedComp = null;
                    return TraceStatus.AllDone;

                case StreamTypeEnumeration.Downstream:
                    // Trace with bottom terminals only
                    foreach (KeyValuePair<int, SLDComponent> term in Terminals)
                    {
                        // Odd terminal keys are the bottom connections. When none is left
                        // untraced, downstream reports DeadEnd rather than AllDone.
                        if (term.Key % 2 != 0 && !tracer.TracedTerminalHistory.Contains(term.Key))
                        {
                            return tracer.TraceDownward(dir, term.Key, out tracedComp);
                        }
                    }
                    tracedComp = null;
                    return TraceStatus.DeadEnd;
            }
            // Directions other than Upstream and Downstream trace all terminals.
            return tracer.TraceAllDirection(out tracedComp);
        }
        #endregion

        internal override void ValidateProperty(Database db, string propertyName, string newValue, string oldValue, string minValue, string maxValue)
        {
            // Only polarity is validated; every other property is accepted without checks.
            if (!propertyName.Equals("Polarity", StringComparison.InvariantCultureIgnoreCase)) { return; }

            string maxLoadPolarity = GetMaxLoadPolarity(db);

            var implementor = new PropertyDecorationImplementor(typeof(NetLoad));
            // The load polarity and the new riser value are both migrated with NetLoad's Polarity
            // decoration into engine form, so they compare against the engine-form keys and lists
            // of the map.
            string loadPolarityMigratedValue = implementor.Migrate((NetLoad load) => load.Polarity, maxLoadPolarity, RegionalTypeEnumeration.Engine);

            // If the highest load polarity is not a map key, nothing is checked and any riser
            // polarity is accepted.
            if (allowablePolarityMap.ContainsKey(loadPolarityMigratedValue))
            {
                var allowablePolarities = allowablePolarityMap[loadPolarityMigratedValue];
                string busbarPolarityMigratedValue = implementor.Migrate((NetLoad load) => load.Polarity, newValue, RegionalTypeEnumeration.Engine);
                // For example, with a OnePhase load, a new value of ThreePhases is rejected, and
                // the message lists "OnePhase,ThreePhasesNeutral" with the new value as the user
                // entered it.
                if (!allowablePolarities.Contains(busbarPolarityMigratedValue))
                {
                    string allowablePolarityString = string.Join(",", allowablePolarities.ToArray());
                    string excString = string.Format(CompositeApplicationResource.res0PolarityIsNotAllowedOnly1CanBeUsed, newValue, allowablePolarityString);
                    throw new PolarityException(excString);
                }
            }
        }

        private string GetMaxLoadPolarity(Database db)
        {
            PolarityPropogator pPropogator = new PolarityPropogator();
            // The polarity propagator finds the highest polarity among the loads relevant to this
            // riser in the drawing.
            string polarity = pPropogator.GetHighestLoadPolarity(this, db);
            return polarity;
        }

        #region ISLDKsPropogator Implementation
        /// <summary>
        /// Updates KS on busbar
        /// </summary>
        void ISLDKsPropogator.UpdateBusbarKS(Database db, string ks)
        {
            NetBtsRiser netBusbar = NetComponent as NetBtsRiser;
            // The model keeps the raw Ks, while the annotation attribute gets the Concat form of
            // it.
            netBusbar.Ks = ks;
            ks = Decorator.Concat<NetBtsRiser>(x => x.Ks, netBusbar.Ks.ToString());
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Ks", ks);
        }
        #endregion

        #region ISLDPowerSumPropogator Implementation
        /// <summary>
        /// Updates lighting power on busbar
        /// </summary>
        void ISLDPowerSumPropogator.UpdateBusbarPowerSum(Database db, string kva, string kvar)
        {
            NetBtsRiser netBusbar = NetComponent as NetBtsRiser;            
            netBusbar.KVA = kva;
            netBusbar.KVAR = kvar;            

            // The model keeps the raw figures; the attributes get the Concat form followed by the
            // unit, e.g. "<concat of 12> kVA".
            kva = string.Format("{0} kVA", Decorator.Concat<NetBtsRiser>(x => x.KVA, netBusbar.KVA.ToString()));
            kvar = string.Format("{0} kvar", Decorator.Concat<NetBtsRiser>(x => x.KVAR, netBusbar.KVAR.ToString()));
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "KVA", kva);
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "KVAR", kvar);            
        }
        #endregion

        #region ISLDPolarityVisibilityImplementor Implementation
        void ISLDPolarityVisibilityImplementor.SetPolarityVisibility(Database db, string polarity)
        {
            NetBtsRiser netBusbar = NetComponent as NetBtsRiser;
            netBusbar.Polarity = polarity;
            // Unlike Ks or Current, the polarity attribute is written as given, without
            // Decorator.Concat.
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Polarity", polarity);
        }
        /// <summary>
        /// Returns the polarity stored on the model; the database argument is not read.
        /// </summary>
        public string GetPolarityFromVisibility(Database db)
        {
            NetBtsRiser netBusbar = NetComponent as NetBtsRiser;
            return netBusbar.Polarity;
        }
        #endregion ISLDPolarityVisibilityImplementor Implementation

        #region ISLDCircuitBreakerIbPropagator Implementation
        void ISLDCircuitBreakerIbPropagator.UpdateCircuitBreakerIb(Database db, string ib)
        {
            NetBtsRiser netBusbar = NetComponent as NetBtsRiser;
            // The model keeps the raw current, and the Current attribute gets its Concat form.
            netBusbar.Current = ib;
            ib = Decorator.Concat<NetBtsRiser>(x => x.Current, netBusbar.Current.ToString());
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Current", ib);
        }
        #endregion
    }
}
