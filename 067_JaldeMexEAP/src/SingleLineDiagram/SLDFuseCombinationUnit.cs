/*
 * Draws a fuse combination unit into an AutoCAD single-line diagram and keeps the drawing and the
 * component's property model in step. Draw places the component block and its annotation block. It
 * also picks the RCD or non-RCD state of the block's VISIBILITY1 property from HasRcd.
 * UpdateAttribute and UpdateProperties carry edits between the drawing and the model in each
 * direction, and both need ComponentId and AttributeId, which drawing establishes. The earthing
 * and Ib interfaces let upstream changes reach this unit, and CustomizeConfig decides from the
 * upstream busway feeder layout whether DistanceFromOrigin can be edited.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Uses the shared NetComponent as a NetFuseCombinationUnit throughout. Sea and HasRcd on that
    /// model are read and written here, alongside the drawing's attributes and visibility state.
    /// </summary>
    class SLDFuseCombinationUnit: SLDComponent
        ,ISLDEarthingVisibilityUpdator
        ,ISLDCircuitBreakerIbPropagator
    {
        #region Constructors
        public SLDFuseCombinationUnit(NetComponent comp) : base(comp)
        {
        }
        #endregion

        /// <summary>
        /// Returns the point collection filled by PlaceCompBlock. The annotation block is placed
        /// only after the visibility state is set, and it reuses those points and the new block id.
        /// </summary>
        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            // For NetFuseCombinationUnit, Visibility1 refers to the the RCD block creation
            NetFuseCombinationUnit fuCu = NetComponent as NetFuseCombinationUnit;
            // Sea is set from the current earthing arrangement before the block is placed, in the
            // form Decorator.Migrate produces.
            fuCu.Sea = Decorator.Migrate(nameof(NetFuseCombinationUnit.Sea), NetComponent.SystemEarthingArrangement.ToString());

            Point3dCollection ptsCol = new Point3dCollection();

            // The unit is drawn with the circuit-breaker block. Its VISIBILITY1 state, set below,
            // selects the fuse-combination appearance. ptsCol is filled through the ref parameter.
            ObjectId id = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetCircuitBreaker,
                     pt, ref ptsCol, false);

            // Source bunches end with an empty Sea. UpdateVisibilityBasedOnEarthingSystem checks
            // for that empty value and skips the earthing update for this unit.
            if (fb is SourceBunch)
                fuCu.Sea = string.Empty;

            // Prepare
            string hasRcdAttributeVisibility = Decorator.Migrate(nameof(NetFuseCombinationUnit.HasRcd), fuCu.HasRcd, RegionalTypeEnumeration.Regional);

            // Update based on HasRcd
            if(string.IsNullOrEmpty(hasRcdAttributeVisibility))
            {
                // A missing or empty HasRcd is treated as "No", so the block gets the non-RCD
                // state.
                hasRcdAttributeVisibility = "No";
            }
            else
            {
                hasRcdAttributeVisibility = Decorator.Migrate(nameof(NetFuseCombinationUnit.HasRcd), hasRcdAttributeVisibility, RegionalTypeEnumeration.Regional);
            }

            // Only the parsed boolean matters from here on. Each outcome selects one of the two
            // FuseCombinationUnit visibility states.
            bool hasRcd = Utils.Instance.ParseBoolean(hasRcdAttributeVisibility);
            if (hasRcd)
            {
                Utils.Instance.Dwg.UpdateDynamicProperty(db, id, 
                    Constants.DynamicBlockProperties.VISIBILITY1, "FuseCombinationUnit_RCD");
            }
            else
            {
                Utils.Instance.Dwg.UpdateDynamicProperty(db, id, 
                    Constants.DynamicBlockProperties.VISIBILITY1, "FuseCombinationUnit_NO_RCD");
            }

            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetFuseCombinationUnitAtt, 
                ptsCol, id, false);

            return ptsCol;
        }

        /// <summary>
        /// Applies one attribute edit to the drawing. HasRcd and ComponentChoice change the block's
        /// visibility state. Every other name is written as text into the annotation block.
        /// </summary>
        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            // Both ids must exist, which holds once the block and its annotation are in the
            // drawing. Otherwise a GenericException is thrown.
            if (ComponentId == null || AttributeId == null)
            {
                string msg = string.Format(CompositeApplicationResource.resUpdateAttributeFailedFor0, this.GetType().Name);
                throw new Common.GenericException(msg);
            }

            // HasRcd is matched ignoring case, while ComponentChoice below must match exactly.
            if (attName.Equals(nameof(NetFuseCombinationUnit.HasRcd), System.StringComparison.InvariantCultureIgnoreCase))
            {
                // Only the RCD state is rewritten; the choice part stays "FuseCombinationUnit".
                // For example, "Yes" after migration selects FuseCombinationUnit_RCD.
                bool hasRcd = Utils.Instance.ParseBoolean(Decorator.Migrate(nameof(NetFuseCombinationUnit.HasRcd), attVal, RegionalTypeEnumeration.Regional));
                if (hasRcd)
                    Utils.Instance.Dwg.UpdateDynamicProperty(db, (ObjectId)ComponentId,
                        Constants.DynamicBlockProperties.VISIBILITY1, "FuseCombinationUnit_RCD");
                else
                    Utils.Instance.Dwg.UpdateDynamicProperty(db, (ObjectId)ComponentId,
                        Constants.DynamicBlockProperties.VISIBILITY1, "FuseCombinationUnit_NO_RCD");
            }
                
            else if (attName == nameof(NetFuseCombinationUnit.ComponentChoice))
            {
                string visibility = Utils.Instance.Dwg.GetDynamicProperty(db, (ObjectId)ComponentId,
                           Constants.DynamicBlockProperties.VISIBILITY1).ToString();
                // Only the prefix of the current visibility is replaced, so the RCD state is kept.
                // For example, if the migrated choice is "CircuitBreaker",
                // "FuseCombinationUnit_RCD" becomes "CircuitBreaker_RCD". A state without "_", such
                // as "NoProtection", takes its RCD suffix from HasRcd.
                int separator = visibility.IndexOf('_');
                // The fallback reads HasRcd from the model, not from the drawing, because a state
                // without "_" carries no RCD information.
                string rcdSuffix = separator >= 0 ? visibility.Substring(separator)
                    : (Utils.Instance.ParseBoolean(Decorator.Migrate(nameof(NetFuseCombinationUnit.HasRcd), (NetComponent as NetFuseCombinationUnit).HasRcd, RegionalTypeEnumeration.Regional)) ? "_RCD" : "_NO_RCD");
                // The migrated choice plus the kept suffix forms the new state name.
                string visibilityValue = Decorator.Migrate(attName, attVal, RegionalTypeEnumeration.Regional) + rcdSuffix;
                // Any result that contains NoProtection collapses to the bare state
                // "NoProtection", dropping the RCD suffix.
                if (visibilityValue.Contains("NoProtection"))
                    visibilityValue = "NoProtection";

                Utils.Instance.Dwg.UpdateDynamicProperty(db, (ObjectId)ComponentId,
                           Constants.DynamicBlockProperties.VISIBILITY1, visibilityValue);

                // When the choice becomes a circuit breaker, the annotation's fuse fields and
                // breaker rating fields are blanked. The block then shows no values carried over
                // from the previous choice.
                if (visibilityValue.Contains("CircuitBreaker"))
                {
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetFuseCombinationUnit>(x => x.FuseIn), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Designation), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Standard), string.Empty);

                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.BreakerDesignation), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Pole), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.TripUnitRating), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Capacity), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Rating), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Curve), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Range), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.ShortTimeDelay), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.ShortTime), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.LongTimeDelay), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.LongTime), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Ti), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Li), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.StandardTypeOf), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Cbin), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Rating), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.TripUnitRating), string.Empty);
                }
            }
            else
            {
                // The property suffix is added only for plain attributes. Callers that already
                // send formatted text pass false, as the earthing update does for Sea.
                if (bAddSuffix)
                    attVal = PropertyUtil.Instance.AddPropertySuffix(NetComponent, attName, attVal);
                
                Utils.Instance.Dwg.UpdateAttribute(db, (ObjectId)AttributeId, attName, attVal);
            }
        }


        /// <summary>
        /// Reads the annotation's attributes back into the model. Without an annotation block it
        /// does nothing.
        /// </summary>
        internal override void UpdateProperties(Database db)
        {
            if (AttributeId == null)
                return;

            Dictionary<string, string> attributes = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);

            // The raw Sea text must be present in the attributes, or the indexer throws. It is
            // applied before MigrateToEngine converts the dictionary to engine values.
            UpdateSystemEarthingArrangement(attributes["Sea"]);

            Decorator.MigrateToEngine(ref attributes);

            AttributeToProperty(attributes);

            NetFuseCombinationUnit component = NetComponent as NetFuseCombinationUnit;

            // Here ComponentId is cast without a null check. It is expected to exist whenever
            // AttributeId does.
            string visibility = Utils.Instance.Dwg.GetDynamicProperty(db, (ObjectId)this.ComponentId,
                       Constants.DynamicBlockProperties.VISIBILITY1).ToString();
            // The model's choice is reset to FuseCombinationUnit whatever state the block shows.
            component.ComponentChoice = "FuseCombinationUnit";

            // The check is case-sensitive. FuseCombinationUnit_NO_RCD gives "No".
            // FuseCombinationUnit_RCD and NoProtection, which has no "NO_RCD", both give "Yes".
            if (visibility.Contains("NO_RCD"))
                component.HasRcd = "No";
            else
                component.HasRcd = "Yes";
        }

        /// <summary>
        /// Fills empty string properties of the model from the defaults that Decorator declares for
        /// NetFuseCombinationUnit. Properties that already hold a value are left as they are, apart
        /// from the assignments at the end of this method.
        /// </summary>
        internal override void UpdateDefaultValues()
        {
            NetFuseCombinationUnit fu = NetComponent as NetFuseCombinationUnit;

            if (string.IsNullOrEmpty(fu.TypeOf))
                fu.TypeOf = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.TypeOf);


            if (string.IsNullOrEmpty(fu.ISizePhaseUser))
                fu.ISizePhaseUser = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.ISizePhaseUser);

            if (string.IsNullOrEmpty(fu.Type))
                fu.Type = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.Type);

            if (string.IsNullOrEmpty(fu.FuseTechnology))
                fu.FuseTechnology = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.FuseTechnology);

            if (string.IsNullOrEmpty(fu.IsFuseSizedAlone))
                fu.IsFuseSizedAlone = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.IsFuseSizedAlone);

            if (string.IsNullOrEmpty(fu.HasRcd))
                fu.HasRcd = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.HasRcd);
            
            if (string.IsNullOrEmpty(fu.DistanceFromOrigin))
                fu.DistanceFromOrigin = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.DistanceFromOrigin);
            
            if (string.IsNullOrEmpty(fu.EarthLeakageImplementation))
                fu.EarthLeakageImplementation = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation);

            if (string.IsNullOrEmpty(fu.EarthLeakageClass))
                fu.EarthLeakageClass = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.EarthLeakageClass);

            if (string.IsNullOrEmpty(fu.HasUpstreamProtection))
                fu.HasUpstreamProtection = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.HasUpstreamProtection);

            if (string.IsNullOrEmpty(fu.UpstreamProtectionImplementation))
                fu.UpstreamProtectionImplementation = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.UpstreamProtectionImplementation);

            if (string.IsNullOrEmpty(fu.TripClass))
                fu.TripClass = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.TripClass);

            if (string.IsNullOrEmpty(fu.HasContactor))
                fu.HasContactor = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.HasContactor);
            fu.HasContactor = "Yes";
            if (string.IsNullOrEmpty(fu.CoordinationTypeOf))
                fu.CoordinationTypeOf = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.CoordinationTypeOf);

            if (string.IsNullOrEmpty(fu.ContactorImplementation))
                fu.ContactorImplementation = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.ContactorImplementation);

            if (string.IsNullOrEmpty(fu.IsReversing))
                fu.IsReversing = Decorator.GetDefaultValue<NetFuseCombinationUnit>(x => x.IsReversing);
            fu.HasContactor = "False";
            fu.IsReversing = "False";
            fu.HasUpstreamProtection = "False";
        }

        /// <summary>
        /// Adjusts the property configuration after the base class. It marks choices that cannot be
        /// picked and decides whether DistanceFromOrigin is editable.
        /// </summary>
        public override void CustomizeConfig(NetComponentConfig config, FunctionalBunch fb)
        {
            base.CustomizeConfig(config, fb);

            // NoProtection cannot be chosen, and neither Undefined nor IT can be picked as Sea.
            config.MakeInactive<NetFuseCombinationUnit>(x => x.ComponentChoice, "NoProtection");
            config.MakeInactive<NetFuseCombinationUnit>(x => x.Sea, "Undefined");
            //Temporary Fixes to support IT
            config.MakeInactive<NetFuseCombinationUnit>(x => x.Sea, "IT");
            // Set only when the first busway distribution or riser found upstream reports
            // NotUniform feeders.
            bool hasNotUniformFeeders = false;

            // A null bunch is handled like a load or interconnection bunch: the same upstream
            // trace runs.
            if (fb == null)
            {
                SLDComponent sldComponent = this as SLDComponent;
                if (sldComponent != null)
                {
                    SldComponentTracer sldTracer = (SldComponentTracer)sldComponent;
                    // Traces upstream from this component with DistributionComponent as the type
                    // passed to TraceParam. The result is filtered to busway components below.
                    List<SLDComponent> upstreams = sldTracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(FunctionalBlockBuilder.DistributionComponent), true));


                    // Only the first busway distribution or riser in the trace result is
                    // consulted. Any later ones are ignored.
                    List<SLDComponent> distribution = upstreams.Where(x => x is SLDBtsDistribution || x is SLDBtsRiser).Cast<SLDComponent>().ToList();
                    if (distribution.Count > 0)
                    {
                        if (distribution[0].NetComponent is NetBtsDistribution || distribution[0].NetComponent is NetBtsRiser)
                        {
                            string feeders = string.Empty;
                            if (distribution[0].NetComponent is NetBtsDistribution)
                            {
                                NetBtsDistribution dist = distribution[0].NetComponent as NetBtsDistribution;
                                feeders = dist.FeedersDistribution;
                            }
                            else
                            {
                                NetBtsRiser dist = distribution[0].NetComponent as NetBtsRiser;
                                feeders = dist.FeedersDistribution;
                            }
                            // The comparison is exact and case-sensitive. Any other value,
                            // including an empty string, leaves DistanceFromOrigin disabled.
                            if (feeders == "NotUniform")
                            {
                                hasNotUniformFeeders = true;
                            }
                        }
                    }

                }
            }
            if (fb is LoadBunch || fb is InterConnectionBunch)
            {
                SLDComponent sldComponent = this as SLDComponent;
                if (sldComponent != null)
                {
                    SldComponentTracer sldTracer = (SldComponentTracer)sldComponent;
                    List<SLDComponent> upstreams = sldTracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(FunctionalBlockBuilder.DistributionComponent), true));


                    List<SLDComponent> distribution = upstreams.Where(x => x is SLDBtsDistribution || x is SLDBtsRiser).Cast<SLDComponent>().ToList();
                    if (distribution.Count > 0)
                    {
                        if (distribution[0].NetComponent is NetBtsDistribution || distribution[0].NetComponent is NetBtsRiser)
                        {
                            string feeders = string.Empty;
                            if (distribution[0].NetComponent is NetBtsDistribution)
                            {
                                NetBtsDistribution dist = distribution[0].NetComponent as NetBtsDistribution;
                                feeders = dist.FeedersDistribution;
                            }
                            else
                            {
                                NetBtsRiser dist = distribution[0].NetComponent as NetBtsRiser;
                                feeders = dist.FeedersDistribution;
                            }
                            if (feeders == "NotUniform")
                            {
                                hasNotUniformFeeders = true;
                            }
                        }
                    }

                }
            }

            // NotUniform feeders enable DistanceFromOrigin for editing; otherwise it stays
            // disabled.
            if (hasNotUniformFeeders)
            {
                config.MakeDisable<NetFuseCombinationUnit>(x => x.DistanceFromOrigin, false);
            }
            else
            {
                config.MakeDisable<NetFuseCombinationUnit>(x => x.DistanceFromOrigin, true);
            }

        }


        /// <summary>
        /// Pushes a new source earthing arrangement into this unit. Units with an empty Sea, set
        /// for source bunches in Draw, only get the enum updated on the model.
        /// </summary>
        void ISLDEarthingVisibilityUpdator.UpdateVisibilityBasedOnEarthingSystem(Database db, SystemEarthingArrangementEnumeration sourceEarthingSystem)
        {
            NetComponent.SystemEarthingArrangement = sourceEarthingSystem;
            NetFuseCombinationUnit component = NetComponent as NetFuseCombinationUnit;
            component.SystemEarthingArrangement = NetComponent.SystemEarthingArrangement;
            // A non-empty Sea means the unit shows an earthing value that has to follow the
            // source.
            if (!component.Sea.Equals(string.Empty))
            {
                component.Sea = NetComponent.SystemEarthingArrangement.ToString();
                Dictionary<string, string> attributes =
                    Utils.Instance.Dwg.GetAttributes(db, (Autodesk.AutoCAD.DatabaseServices.ObjectId)AttributeId);
                // The drawing's attributes are converted to engine form and Sea is overwritten
                // with the new arrangement. Then the whole set is loaded into the model, so
                // drawing values and the new earthing agree.
                Decorator.MigrateToEngine(ref attributes);
                attributes["Sea"] = NetComponent.SystemEarthingArrangement.ToString();
                AttributeToProperty(attributes);

                PropertyDecorationImplementor propImpl = new PropertyDecorationImplementor(NetComponent.GetType());
                // The engine value is converted back to display form and written to the
                // annotation. Sea falls into the plain-attribute branch of UpdateAttribute, and
                // the false argument prevents a second suffix.
                string Sea = propImpl.Migrate(nameof(NetFuseCombinationUnit.Sea), NetComponent.SystemEarthingArrangement.ToString());
                this.UpdateAttribute(db, nameof(NetFuseCombinationUnit.Sea), Sea, false);
            }
        }

        /// <summary>
        /// Stores the incoming Ib on the model as ISizePhaseUser. The annotation receives the text
        /// built by Decorator.Concat, not the raw value. AttributeId.Value throws if there is no
        /// annotation block.
        /// </summary>
        void ISLDCircuitBreakerIbPropagator.UpdateCircuitBreakerIb(Database db, string Ib)
        {
            NetFuseCombinationUnit component = NetComponent as NetFuseCombinationUnit;
            component.ISizePhaseUser = Ib;
            Ib = Decorator.Concat<NetFuseCombinationUnit>(x => x.ISizePhaseUser, component.ISizePhaseUser.ToString());
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, nameof(NetFuseCombinationUnit.ISizePhaseUser), Ib);
        }

        public SystemEarthingArrangementEnumeration SourceEarthingSystem
        {
            // Hyphens are removed before parsing, so "TN-S" is parsed as "TNS". An empty Sea, as
            // left for source bunches, makes Enum.Parse throw.
            get { return (SystemEarthingArrangementEnumeration)System.Enum.Parse(typeof(SystemEarthingArrangementEnumeration), (NetComponent as NetFuseCombinationUnit).Sea.Replace("-", "")); }
        }
    }
}
