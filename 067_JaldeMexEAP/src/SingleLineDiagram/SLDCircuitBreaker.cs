/*
 * Represents one circuit breaker in a single-line diagram. It draws the breaker block and its
 * annotation block, keeps drawing attributes and the NetCircuitBreaker model in step in both
 * directions, checks a chosen polarity against the highest downstream load polarity, and decides
 * which properties the editor shows as inactive or disabled. All methods work on the same
 * NetComponent, cast to NetCircuitBreaker, and most drawing updates go through ComponentId (the
 * breaker block, which holds the visibility state and lock markers) or AttributeId (the annotation
 * block, which holds the property attributes). UpdateAttribute throws when either id is unset, and
 * the later update paths call it or read through these ids, so they rely on the block having been
 * placed first.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Besides the common component behaviour, it takes part in earthing-system propagation (the
    /// Sea value) and in pushing a design current into the ISizePhaseUser attribute.
    /// </summary>
    internal class SLDCircuitBreaker : SLDComponent, ISLDEarthingVisibilityUpdator, ISLDCircuitBreakerIbPropagator
    {
        /// <summary>
        /// Maps the highest downstream load polarity, in engine form, to the breaker polarities
        /// allowed with it. ValidateProperty is the only reader. A load polarity that is not a key
        /// puts no limit on the breaker polarity.
        /// </summary>
        private readonly Dictionary<string, List<string>> allowablePolarityMap = new Dictionary<string, List<string>>();

        /// <summary>
        /// The map is rebuilt for each instance, so all breakers share the same rules but not the
        /// same list objects.
        /// </summary>
        public SLDCircuitBreaker(NetComponent comp)
            : base(comp)
        {
            // Example: if the highest downstream load is ThreePhases, the breaker may be
            // ThreePhases or ThreePhasesNeutral, and choosing TwoPhases makes ValidateProperty
            // throw a PolarityException.
            allowablePolarityMap.Add("ThreePhases", new List<string> { "ThreePhases", "ThreePhasesNeutral" });
            allowablePolarityMap.Add("ThreePhasesNeutral", new List<string> { "ThreePhasesNeutral" });
            allowablePolarityMap.Add("TwoPhases", new List<string>{ "TwoPhases", "ThreePhases", "ThreePhasesNeutral" });
            // A OnePhase load accepts only OnePhase or ThreePhasesNeutral breakers; TwoPhases and
            // ThreePhases are rejected.
            allowablePolarityMap.Add("OnePhase", new List<string>{"OnePhase", "ThreePhasesNeutral"});
        }

        /// <summary>
        /// Places the breaker block at pt, then its annotation block, and returns the points the
        /// two placement calls collect through the ref collection.
        /// </summary>
        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            NetCircuitBreaker protectionComp = this.NetComponent as NetCircuitBreaker;
            // An empty StandardTypeOf is taken to mean the model has never been filled, so
            // defaults are applied before anything is drawn.
            if (string.IsNullOrEmpty(protectionComp.StandardTypeOf))
            {
                this.UpdateDefaultValues();
            }
            // Sea is shown in the Gbr regional form of the current earthing arrangement; for
            // source bunches it is cleared again below.
            protectionComp.Sea = Decorator.Migrate("Sea", this.NetComponent.SystemEarthingArrangement.ToString(), RegionalTypeEnumeration.Gbr);
            Point3dCollection itemPoints = new Point3dCollection();
            int index = 0;
            bool isAddSpace = false;
            int protectionComponentCount = 0;
            // First pass counts every protection component in the bunch, including this one.
            foreach (NetComponent component in fb.Components)
            {
                if (component is ProtectionComponent)
                    protectionComponentCount++;
            }
            // Second pass finds the 1-based position of this component. If it is not in the list,
            // index ends equal to the list length.
            foreach (NetComponent component in fb.Components)
            {
                index++;
                if (component == this.NetComponent)
                    break;
            }

            // Example: a bunch of [fuse, this breaker, cable] has two protection components and
            // index 2, so the breaker is drawn with extra space. As the first of the two (index 1)
            // it is not.
            if (index > 1 && protectionComponentCount == 2)
            {
                isAddSpace = true;
            }
            // The same isAddSpace value goes to the annotation placement below, so both blocks are
            // shifted together.
            ObjectId compId = this.PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetCircuitBreaker, pt, ref itemPoints, isAddSpace);
            // HasRcd is read in Usr form. An empty result is treated as "No", so a missing value
            // draws the no-RCD symbol.
            string hasRcdVal = Decorator.Migrate("HasRcd", protectionComp.HasRcd, RegionalTypeEnumeration.Usr);

            // Clearing Sea on a source bunch happens after the breaker block is placed and before
            // the annotation. UpdateVisibilityBasedOnEarthingSystem skips any breaker whose Sea is
            // empty.
            if (fb is SourceBunch)
            {
                protectionComp.Sea = string.Empty;
            }

            if (string.IsNullOrEmpty(hasRcdVal))
            {
                hasRcdVal = "No";
            }

            // The visibility state names chosen here are the ones UpdateProperties reads back: any
            // state containing "_NO_RCD" maps to HasRcd "No".
            bool hasRcd = Utils.Instance.ParseBoolean(hasRcdVal);
            if (hasRcd)
                Utils.Instance.Dwg.UpdateDynamicProperty(db, compId, "Visibility1", "CircuitBreaker_RCD");
            else
                Utils.Instance.Dwg.UpdateDynamicProperty(db, compId, "Visibility1", "CircuitBreaker_NO_RCD");

            this.PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetCircuitBreakerAtt, itemPoints, compId, isAddSpace);
            return itemPoints;
        }

        /// <summary>
        /// Writes one edited property to the drawing. HasRcd and ComponentChoice change the breaker
        /// block's visibility state. Every other name is written to the annotation block, with some
        /// names having side effects first.
        /// </summary>
        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            // Update Selected CB with new component
            if (this.ComponentId == null || this.AttributeId == null)
            {
                // The exception message names the runtime type, so subclasses report their own
                // name.
                string sEx = string.Format(CompositeApplicationResource.resUpdateAttributeFailedFor0, this.GetType().Name);
                throw new GenericException(sEx);
            }

            // HasRcd is matched ignoring case, while ComponentChoice and the other names below
            // need an exact match.
            if (attName.Equals("HasRcd", StringComparison.InvariantCultureIgnoreCase))
            {
                // The value is migrated to Usr form before parsing, the same form Draw uses, so
                // both paths agree on which values mean an RCD is present.
                bool hasRcd = Utils.Instance.ParseBoolean(Decorator.Migrate(attName, attVal, RegionalTypeEnumeration.Usr));
                if (hasRcd)
                    Utils.Instance.Dwg.UpdateDynamicProperty(db, this.ComponentId.Value, "Visibility1", "CircuitBreaker_RCD");
                else
                    Utils.Instance.Dwg.UpdateDynamicProperty(db, this.ComponentId.Value, "Visibility1", "CircuitBreaker_NO_RCD");
            }
            else if (attName == "ComponentChoice")
            {
                // The current state keeps its RCD suffix. Only the "CircuitBreaker_" prefix is
                // swapped for the migrated choice plus "_". Example: "CircuitBreaker_NO_RCD" with
                // a choice migrating to "FuseCombinationUnit" becomes
                // "FuseCombinationUnit_NO_RCD".
                string visibility1 = Utils.Instance.Dwg.GetDynamicProperty(db, this.ComponentId.Value, "Visibility1").ToString();
                string visibilityVal = visibility1.Replace("CircuitBreaker_", Decorator.Migrate(attName, attVal, RegionalTypeEnumeration.Usr) + "_");
                // Any state mentioning NoProtection collapses to the single "NoProtection" state,
                // with no RCD suffix.
                if (visibilityVal.Contains("NoProtection")) visibilityVal = "NoProtection";
                // If the current state has no "CircuitBreaker_" prefix, Replace changes nothing
                // and the same state is written back.
                Utils.Instance.Dwg.UpdateDynamicProperty(db, this.ComponentId.Value, "Visibility1", visibilityVal);

                // Clear fuse info
                if (visibilityVal.Contains("Fuse"))
                {
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetFuseCombinationUnit>(x => x.FuseIn), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Designation), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Standard), string.Empty);

                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.BreakerDesignation), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Pole), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.TripUnitRating), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Capacity), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Rating), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Curve), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Range), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.ShortTimeDelay), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.ShortTime), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.LongTimeDelay), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.LongTime), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Ti), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Li), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.StandardTypeOf), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Cbin), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Rating), string.Empty);
                    Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.TripUnitRating), string.Empty);
                }
            }
            else
            {
                // Cbin combines trip rating and pole in one attribute, so changing either part
                // rebuilds it. An empty Cbin is left as it is.
                if (attName == Decorator.GetPropName<NetCircuitBreaker>(x => x.Pole) || attName == Decorator.GetPropName<NetCircuitBreaker>(x => x.TripUnitRating))
                {
                    string cbinFormat = Utils.Instance.Dwg.GetAttribute(this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Cbin), db);
                    if (!string.IsNullOrEmpty(cbinFormat))
                    {
                        string cbin1 = cbinFormat.After("/");
                        string cbin2 = cbinFormat.Before("/");

                        // A pole change keeps the Before part of the stored value and appends "/"
                        // and the new pole. A trip-rating change puts the new rating, " A /", and
                        // the After part.
                        if (attName == Decorator.GetPropName<NetCircuitBreaker>(x => x.Pole))
                        {
                            cbinFormat = cbin2 + "/" + attVal;
                        }
                        else if (attName == Decorator.GetPropName<NetCircuitBreaker>(x => x.TripUnitRating))
                        {
                            // Example: for a stored "16 A /3", where After gives "3", a
                            // TripUnitRating of "20" writes "20 A /3".
                            cbinFormat = attVal + " A /" + cbin1;
                        }

                        // The Cbin update is written before the edited attribute itself, which is
                        // still written at the end of this branch.
                        Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetCircuitBreaker>(x => x.Cbin), cbinFormat);
                    }
                }

                // Lock markers go to the breaker block (ComponentId), not the annotation. Only the
                // exact text "True" sets the marker; any other value, including "true", clears it.
                if (attName == "IsSolutionLocked")
                {
                    if (attVal == "True")
                    {
                        Utils.Instance.Dwg.UpdateAttribute(db, this.ComponentId.Value, "SolutionLockedBlk", "Ï");
                    }
                    else
                    {
                        Utils.Instance.Dwg.UpdateAttribute(db, this.ComponentId.Value, "SolutionLockedBlk", string.Empty);
                    }
                }
                if (attName == "IsRcdSolutionLocked")
                {
                    if (attVal == "True")
                    {
                        Utils.Instance.Dwg.UpdateAttribute(db, this.ComponentId.Value, "RcdSolutionLockedBlk", "Ï");
                    }
                    else
                    {
                        Utils.Instance.Dwg.UpdateAttribute(db, this.ComponentId.Value, "RcdSolutionLockedBlk", string.Empty);
                    }
                }

                // The suffix is added before validation and writing, so ValidateProperty and the
                // annotation both receive the concatenated value.
                if (bAddSuffix)
                    attVal = Decorator.Concat(attName, attVal, RegionalTypeEnumeration.Gbr);

                // Polarity is validated before it is written. If ValidateProperty throws, the
                // exception leaves this method and the attribute keeps its old value.
                if (attName.Equals("Polarity", StringComparison.InvariantCultureIgnoreCase))
                {
                    this.ValidateProperty(db, attName, attVal, string.Empty, string.Empty, string.Empty);
                }

                // Names handled above (Pole, TripUnitRating, the lock flags) are still written to
                // the annotation block under their own name here.
                Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, attName, attVal);
            }
        }

        /// <summary>
        /// Only Polarity is checked; oldValue, minValue and maxValue are not used. Both the load
        /// polarity and the new value are migrated with NetLoad's Polarity rules to Usr form before
        /// they are compared with the map.
        /// </summary>
        internal override void ValidateProperty(Database db, string propertyName, string newValue, string oldValue, string minValue, string maxValue)
        {
            if (!propertyName.Equals("Polarity", StringComparison.InvariantCultureIgnoreCase))
                return;
            string hilpdPolarity = GetMaxLoadPolarity(db);
            PropertyDecorationImplementor POL = new PropertyDecorationImplementor(typeof(NetLoad));
            string hilpdMigratedPolarity = POL.Migrate<NetLoad>(x => x.Polarity, hilpdPolarity, RegionalTypeEnumeration.Usr);
            // If the highest load polarity is not a key, for example when it comes back empty or
            // unknown, any breaker polarity is accepted.
            if (this.allowablePolarityMap.ContainsKey(hilpdMigratedPolarity))
            {
                List<string> allowablePolarity = this.allowablePolarityMap[hilpdMigratedPolarity];
                string newMigratedValue = POL.Migrate<NetLoad>(x => x.Polarity, newValue, RegionalTypeEnumeration.Usr);
                if (!allowablePolarity.Contains(newMigratedValue))
                {
                    // The message lists the allowed values joined by commas, in the order they
                    // appear in the map.
                    string allowablePolarityList = string.Join(",", allowablePolarity.ToArray());
                    string polaritySelectionExceptionMsg = string.Format(CompositeApplicationResource.res0PolarityIsNotAllowedOnly1CanBeUsed, newValue, allowablePolarityList);
                    throw new PolarityException(polaritySelectionExceptionMsg);
                }
            }
        }

        /// <summary>
        /// Delegates to PolarityPropogator, which is given this component and the database to find
        /// the highest polarity among the loads it feeds.
        /// </summary>
        private string GetMaxLoadPolarity(Database db)
        {
            PolarityPropogator pp = new PolarityPropogator();
            string hilpdPolarity = pp.GetHighestLoadPolarity(this, db);
            return hilpdPolarity;
        }

        /// <summary>
        /// Rebuilds the model from the drawing. Annotation attributes become properties, and the
        /// RCD flag is read from the breaker block's visibility state. It does nothing when there
        /// is no annotation block.
        /// </summary>
        internal override void UpdateProperties(Database db)
        {
            if (this.AttributeId == null)
                return;

            System.Collections.Generic.Dictionary<System.String, System.String> att = null;
            att = Utils.Instance.Dwg.GetAttributes(db, this.AttributeId.Value);
            // Sea is passed on before MigrateToEngine runs, so the earthing update receives the
            // drawing's regional text. A missing "Sea" attribute makes the dictionary indexer
            // throw KeyNotFoundException.
            this.UpdateSystemEarthingArrangement(att["Sea"]);
            Decorator.MigrateToEngine(ref att);
            this.AttributeToProperty(att);
            NetCircuitBreaker protectionComp = this.NetComponent as NetCircuitBreaker;
            // ComponentChoice is always reset to "CircuitBreaker" here, whatever the attributes
            // held.
            protectionComp.ComponentChoice = "CircuitBreaker";

            // ComponentId is read through .Value, so a missing breaker block throws even though
            // AttributeId was set.
            string visibility1 = Utils.Instance.Dwg.GetDynamicProperty(db, this.ComponentId.Value, "Visibility1").ToString();
            // Every state without "_NO_RCD", including "NoProtection" and fuse states ending in
            // "_RCD", is read back as HasRcd "Yes".
            if (visibility1.Contains("_NO_RCD"))
            {
                protectionComp.HasRcd = "No";
            }
            else
            {
                protectionComp.HasRcd = "Yes";
            }
        }

        /// <summary>
        /// Fills the model with Gbr defaults. ComponentChoice and HasRcd are always overwritten,
        /// and every other property is set only when empty, so values the user entered survive.
        /// </summary>
        internal override void UpdateDefaultValues()
        {
            NetCircuitBreaker protectionComp = this.NetComponent as NetCircuitBreaker;
            protectionComp.ComponentChoice = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.ComponentChoice, RegionalTypeEnumeration.Gbr);
            protectionComp.HasRcd = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.HasRcd, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.StandardTypeOf))
                protectionComp.StandardTypeOf = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.StandardTypeOf, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.Range))
                protectionComp.Range = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.Range, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.BreakerDesignation))
                protectionComp.BreakerDesignation = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.BreakerDesignation, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.Rating))
                protectionComp.Rating = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.Rating, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.Capacity))
                protectionComp.Capacity = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.Capacity, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.Pole))
                protectionComp.Pole = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.Pole, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.Curve))
                protectionComp.Curve = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.Curve, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.TripUnitRating))
                protectionComp.TripUnitRating = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.TripUnitRating, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.LongTime))
                protectionComp.LongTime = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.LongTime, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.LongTimeDelay))
                protectionComp.LongTimeDelay = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.LongTimeDelay, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.ShortTime))
                protectionComp.ShortTime = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.ShortTime, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.ShortTimeDelay))
                protectionComp.ShortTimeDelay = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.ShortTimeDelay, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.Li))
                protectionComp.Li = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.Li, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.Ti))
                protectionComp.Ti = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.Ti, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.ISizePhaseUser))
                protectionComp.ISizePhaseUser = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.ISizePhaseUser, RegionalTypeEnumeration.Gbr);
            // If the default for ISizePhaseUser is also empty, "0" is used, so this property is
            // never left empty.
            if (string.IsNullOrEmpty(protectionComp.ISizePhaseUser))
            {
                protectionComp.ISizePhaseUser = "0";
            }
            if (string.IsNullOrEmpty(protectionComp.IsWithdrawable))
                protectionComp.IsWithdrawable = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.IsWithdrawable, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.IsCascading))
                protectionComp.IsCascading = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.IsCascading, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.IsMotorMechanism))
                protectionComp.IsMotorMechanism = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.IsMotorMechanism, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.GlobalWantOverloadProtection))
                protectionComp.GlobalWantOverloadProtection = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.GlobalWantOverloadProtection, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.Type))
                protectionComp.Type = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.Type, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.DistanceFromOrigin))
                protectionComp.DistanceFromOrigin = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.DistanceFromOrigin, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.Polarity))
                protectionComp.Polarity = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.Polarity, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.EarthLeakageImplementation))
                protectionComp.EarthLeakageImplementation = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.EarthLeakageImplementation, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.EarthLeakageClass))
                protectionComp.EarthLeakageClass = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.EarthLeakageClass, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.HasUpstreamProtection))
                protectionComp.HasUpstreamProtection = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.HasUpstreamProtection, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.UpstreamProtectionImplementation))
                protectionComp.UpstreamProtectionImplementation = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.UpstreamProtectionImplementation, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.TripClass))
                protectionComp.TripClass = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.TripClass, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.HasContactor))
                protectionComp.HasContactor = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.HasContactor, RegionalTypeEnumeration.Gbr);
            // HasContactor, IsReversing and HasUpstreamProtection are assigned again at the end,
            // so after this method they are always "False" whatever the defaults or earlier values
            // were.
            protectionComp.HasContactor = "Yes";
            if (string.IsNullOrEmpty(protectionComp.CoordinationTypeOf))
                protectionComp.CoordinationTypeOf = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.CoordinationTypeOf, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.ContactorImplementation))
                protectionComp.ContactorImplementation = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.ContactorImplementation, RegionalTypeEnumeration.Gbr);
            if (string.IsNullOrEmpty(protectionComp.IsReversing))
                protectionComp.IsReversing = Decorator.GetDefaultValue<NetCircuitBreaker>(x => x.IsReversing, RegionalTypeEnumeration.Gbr);

            protectionComp.HasContactor = "False";
            protectionComp.IsReversing = "False";
            protectionComp.HasUpstreamProtection = "False";
        }

        /// <summary>
        /// Adjusts the property editor for this breaker. The base setup runs first, then options
        /// are made inactive or active and fields disabled or enabled according to the bunch type,
        /// or, when there is no bunch, to what the stream traces find.
        /// </summary>
        public override void CustomizeConfig(NetComponentConfig config, FunctionalBunch fb)
        {
            base.CustomizeConfig(config, fb);

            bool isArcFault = false;

            // NoProtection, the Undefined and IT earthing options, and the OnePhase and TwoPhases
            // polarities are always hidden from the choice lists here.
            config.MakeInactive<NetCircuitBreaker>(x => x.ComponentChoice, "NoProtection");

            config.MakeInactive<NetCircuitBreaker>(x => x.Sea, "Undefined");
            config.MakeInactive<NetCircuitBreaker>(x => x.Sea, "IT");

            config.MakeInactive<NetCircuitBreaker>(x => x.Polarity, "OnePhase");
            config.MakeInactive<NetCircuitBreaker>(x => x.Polarity, "TwoPhases");

            bool isCapacitorBank = false;
            bool isSocketOutlet = false;
            bool isMotor = false;
            bool isBtsTypeNotUniform = false;

            // With a bunch, its type decides the capacitor, socket and motor flags; with no bunch,
            // the traces below decide.
            if (fb is CapacitorBunch)
            {
                isCapacitorBank = true;
            }
            if (fb is SocketLoadBunch)
            {
                isSocketOutlet = true;
            }
            if (fb is AsynchronousMotorLoadBunch)
            {
                isMotor = true;
            }
            #region VariableDefinition
            if (fb == null)
            {
                List<SLDComponent> outputStreamTracer;
                List<SLDComponent> comps;
                List<SLDComponent> wiringComponents;
                List<SLDComponent> protComp;
                List<SLDComponent> outputStreamTracer1;
                #endregion

                // Without a bunch, a downstream trace with NetCapacitor as its type parameter sets
                // the capacitor flag when it returns a capacitor and the socket flag when it
                // returns a socket.
                outputStreamTracer = ((SldComponentTracer)this).TraceStream(
                                                    new TraceParam(StreamTypeEnumeration.Downstream,
                                                        false, false, typeof(NetCapacitor), true));
                comps = outputStreamTracer.Where(x => x.NetComponent is NetCapacitor).ToList();

                if (comps.Count > 0)
                {
                    isCapacitorBank = true;
                }

                comps = outputStreamTracer.Where(x => x.NetComponent is NetSocket).ToList();

                if (comps.Count > 0)
                {
                    isSocketOutlet = true;
                }

                // A second downstream trace, with DistributionComponent as its type parameter,
                // decides arc-fault mode: either exactly two wiring components, or exactly three
                // items of which one is protection and one is wiring.
                outputStreamTracer = ((SldComponentTracer)this).TraceStream(
                                                    new TraceParam(StreamTypeEnumeration.Downstream,
                                                        false, false, typeof(DistributionComponent), true));
                wiringComponents = outputStreamTracer.Where(x => x.NetComponent is WiringComponent).Cast<SLDComponent>().ToList();
                protComp = outputStreamTracer.Where(x => x.NetComponent is ProtectionComponent).Cast<SLDComponent>().ToList();

                // Example: a trace of [protection, wiring, distribution] gives 1, 1 and 3, so
                // isArcFault becomes true. A trace of [wiring, wiring] also qualifies through the
                // first test.
                if (wiringComponents.Count == 2 || (protComp.Count == 1 && wiringComponents.Count == 1 && outputStreamTracer.Count == 3))
                    isArcFault = true;

                // Only the first BTS distribution or riser found upstream is looked at. Its
                // FeedersDistribution of "NotUniform" allows the distance-from-origin field.
                outputStreamTracer1 = ((SldComponentTracer)this).TraceStream(new TraceParam(
                                                        StreamTypeEnumeration.Upstream, false, false,
                                                        typeof(DistributionComponent), true));

                var distCompList = outputStreamTracer1.Where(x => x is SLDBtsDistribution || x is SLDBtsRiser).Cast<SLDComponent>().ToList();

                string FeedersType = string.Empty;
                if (distCompList.Count > 0)
                {
                    if (distCompList[0].NetComponent is NetBtsDistribution || distCompList[0].NetComponent is NetBtsRiser)
                    {
                        FeedersType = string.Empty;
                        if (distCompList[0].NetComponent is NetBtsDistribution)
                        {
                            var btsDistribution = distCompList[0].NetComponent as NetBtsDistribution;
                            FeedersType = btsDistribution.FeedersDistribution;
                        }
                        else
                        {
                            var btsRiser = distCompList[0].NetComponent as NetBtsRiser;
                            FeedersType = btsRiser.FeedersDistribution;
                        }

                        if (FeedersType == "NotUniform")
                        {
                            isBtsTypeNotUniform = true;
                        }
                    }
                }
            }
            // The FuseCombinationUnit choice is withdrawn for capacitor banks and offered again
            // otherwise, so the setting never stays from an earlier call.
            if (isCapacitorBank)
            {
                config.MakeInactive<NetCircuitBreaker>(x => x.ComponentChoice, "FuseCombinationUnit");
            }
            else
            {
                config.MakeActive<NetCircuitBreaker>(x => x.ComponentChoice, "FuseCombinationUnit");
            }

            // GlobalWantOverloadProtection is set again by the arc-fault block below, which runs
            // after this one.
            if (isSocketOutlet)
            {
                config.MakeDisable<NetCircuitBreaker>(x => x.GlobalWantOverloadProtection, true);
            }
            else
            {
                config.MakeDisable<NetCircuitBreaker>(x => x.GlobalWantOverloadProtection, false);
            }

            // Motor feeders enable the upstream-protection, trip-class, contactor, coordination
            // and reversing fields; all other cases disable them.
            if (isMotor)
            {
                config.MakeDisable<NetCircuitBreaker>(x => x.HasUpstreamProtection, false);
                config.MakeDisable<NetCircuitBreaker>(x => x.UpstreamProtectionImplementation, false);
                config.MakeDisable<NetCircuitBreaker>(x => x.TripClass, false);
                config.MakeDisable<NetCircuitBreaker>(x => x.HasContactor, false);
                config.MakeDisable<NetCircuitBreaker>(x => x.CoordinationTypeOf, false);
                config.MakeDisable<NetCircuitBreaker>(x => x.ContactorImplementation, false);
                config.MakeDisable<NetCircuitBreaker>(x => x.IsReversing, false);
            }
            else
            {
                config.MakeDisable<NetCircuitBreaker>(x => x.HasUpstreamProtection, true);
                config.MakeDisable<NetCircuitBreaker>(x => x.UpstreamProtectionImplementation, true);
                config.MakeDisable<NetCircuitBreaker>(x => x.TripClass, true);
                config.MakeDisable<NetCircuitBreaker>(x => x.HasContactor, true);
                config.MakeDisable<NetCircuitBreaker>(x => x.CoordinationTypeOf, true);
                config.MakeDisable<NetCircuitBreaker>(x => x.ContactorImplementation, true);
                config.MakeDisable<NetCircuitBreaker>(x => x.IsReversing, true);
            }

            // Load and interconnection bunches repeat the upstream BTS check used in the
            // bunch-less path. Either path can set the NotUniform flag.
            if (fb is LoadBunch || fb is InterConnectionBunch)
            {
                var outputStreamTracer1 = ((SldComponentTracer)this).TraceStream(new TraceParam(
                                                        StreamTypeEnumeration.Upstream, false, false,
                                                        typeof(DistributionComponent), true));

                var distCompList = outputStreamTracer1.Where(x => x is SLDBtsDistribution || x is SLDBtsRiser).Cast<SLDComponent>().ToList();

                string FeedersType = string.Empty;
                if (distCompList.Count > 0)
                {
                    if (distCompList[0].NetComponent is NetBtsDistribution || distCompList[0].NetComponent is NetBtsRiser)
                    {
                        FeedersType = string.Empty;
                        if (distCompList[0].NetComponent is NetBtsDistribution)
                        {
                            var btsDistribution = distCompList[0].NetComponent as NetBtsDistribution;
                            FeedersType = btsDistribution.FeedersDistribution;
                        }
                        else
                        {
                            var btsRiser = distCompList[0].NetComponent as NetBtsRiser;
                            FeedersType = btsRiser.FeedersDistribution;
                        }

                        if (FeedersType == "NotUniform")
                        {
                            isBtsTypeNotUniform = true;
                        }
                    }
                }
            }

            // DistanceFromOrigin is editable only when the feeding BTS has non-uniform feeders.
            if (isBtsTypeNotUniform)
            {
                config.MakeDisable<NetCircuitBreaker>(x => x.DistanceFromOrigin, false);
            }
            else
            {
                config.MakeDisable<NetCircuitBreaker>(x => x.DistanceFromOrigin, true);
            }

            // Interconnection protection-wiring bunches, with or without BTS, always use arc-fault
            // mode.
            if (fb is InterConnectionProtectionWiringBunch || fb is InterConnectionProtectionWiringBtsBunch)
                isArcFault = true;

            // In arc-fault mode Polarity becomes editable and overload protection is disabled;
            // otherwise it is the reverse.
            if (isArcFault)
            {
                config.MakeDisable<NetCircuitBreaker>(x => x.Polarity, false);
                config.MakeDisable<NetCircuitBreaker>(x => x.GlobalWantOverloadProtection, true);
            }
            else
            {
                config.MakeDisable<NetCircuitBreaker>(x => x.Polarity, true);
                config.MakeDisable<NetCircuitBreaker>(x => x.GlobalWantOverloadProtection, false);
            }
            // The earth-leakage and fire-protection fields are disabled in every case.
            config.MakeDisable<NetCircuitBreaker>(x => x.EarthLeakageImplementation, true);
            config.MakeDisable<NetCircuitBreaker>(x => x.EarthLeakageClass, true);
            config.MakeDisable<NetCircuitBreaker>(x => x.HasProtectionAgainstFire, true);

            // For load bunches the current Implementation value decides: "Separate relay", matched
            // exactly, disables RcdRating and PolesCount, and any other value enables them.
            if (fb is LoadBunch)
            {
                string implementation = config.GetPropertyValue<NetCircuitBreaker>(x => x.Implementation);
                if (implementation == "Separate relay")
                {
                    config.MakeDisable<NetCircuitBreaker>(x => x.RcdRating, true);
                    config.MakeDisable<NetCircuitBreaker>(x => x.PolesCount, true);
                }
                else
                {
                    config.MakeDisable<NetCircuitBreaker>(x => x.RcdRating, false);
                    config.MakeDisable<NetCircuitBreaker>(x => x.PolesCount, false);
                }
            }
            
        }

        /// <summary>
        /// Pushes a source earthing system into this breaker. The model is always updated; the
        /// drawing is updated only when Sea is non-empty, so breakers drawn in source bunches keep
        /// an empty Sea.
        /// </summary>
        void ISLDEarthingVisibilityUpdator.UpdateVisibilityBasedOnEarthingSystem(Database db, SystemEarthingArrangementEnumeration sourceEarthingSystem)
        {
            this.NetComponent.SystemEarthingArrangement = sourceEarthingSystem;
            NetCircuitBreaker circuitBreaker = this.NetComponent as NetCircuitBreaker;
            circuitBreaker.SystemEarthingArrangement = this.NetComponent.SystemEarthingArrangement;
            if (!circuitBreaker.Sea.Equals(string.Empty))
            {

                circuitBreaker.Sea = this.NetComponent.SystemEarthingArrangement.ToString();
                System.Collections.Generic.Dictionary<System.String, System.String> att = null;
                // Attributes are reloaded and migrated to engine form, and Sea is overridden with
                // the new value before the model is refreshed. This keeps AttributeToProperty from
                // restoring the old Sea from the drawing.
                att = Utils.Instance.Dwg.GetAttributes(db, this.AttributeId.Value);
                Decorator.MigrateToEngine(ref att);
                att["Sea"] = this.NetComponent.SystemEarthingArrangement.ToString();

                this.AttributeToProperty(att);

                PropertyDecorationImplementor POL = new PropertyDecorationImplementor(this.NetComponent.GetType());

                string val = POL.Migrate("Sea", this.NetComponent.SystemEarthingArrangement.ToString(), RegionalTypeEnumeration.Gbr);

                // The value is written in Gbr form with no suffix. It goes through
                // UpdateAttribute's general branch, so no polarity check runs.
                this.UpdateAttribute(db, "Sea", val, false);
            }
        }

        /// <summary>
        /// Stores the design current in the model as given, then writes it to the annotation with
        /// the Gbr suffix added. The parameter is reused for the suffixed text.
        /// </summary>
        void ISLDCircuitBreakerIbPropagator.UpdateCircuitBreakerIb(Database db, string Ib)
        {
            NetCircuitBreaker circuitBreaker = this.NetComponent as NetCircuitBreaker;
            circuitBreaker.ISizePhaseUser = Ib;
            Ib = Decorator.Concat<NetCircuitBreaker>(x => x.ISizePhaseUser, circuitBreaker.ISizePhaseUser.ToString(), RegionalTypeEnumeration.Gbr);
            Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, "ISizePhaseUser", Ib);
        }

        /// <summary>
        /// Parses Sea as an enum name after removing hyphens, so "A-B" is looked up as "AB". An
        /// empty Sea, as Draw sets for source bunches, or a value with no matching name makes
        /// Enum.Parse throw ArgumentException.
        /// </summary>
        public SystemEarthingArrangementEnumeration SourceEarthingSystem
        {
            get
            {
                return (SystemEarthingArrangementEnumeration)Enum.Parse(typeof(SystemEarthingArrangementEnumeration), (this.NetComponent as NetCircuitBreaker).Sea.Replace("-", ""));
            }
        }
    }
}
