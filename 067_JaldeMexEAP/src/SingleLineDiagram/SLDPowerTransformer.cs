/*
 * Links a power transformer's network model to its AutoCAD block and annotation block. Draw places
 * both blocks, picks the block's visibility state from the earthing arrangement, and writes a
 * combined source/transformer voltage into the model. UpdateAttribute and UpdateProperties move
 * values between annotation attributes and model properties, with special handling for Insulation,
 * Urt2, Vr, Ukr and the Sr lock. The interface members let other diagram code push in an earthing
 * system, a rated current that drives Sr selection, and recalculated catalogue values. Most
 * members read ComponentId.Value or AttributeId.Value, so the blocks must be placed before they
 * are called.
 */
namespace JaldeMex.EAP.SingleLineDiagram
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;
    using SLDParentCommandSpace;
    using JaldeMex.EAP.FunctionalBlockBuilder;
    using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
    using JaldeMex.EAP.Plugin.CalculationServiceReference;
    using JaldeMex.EAP.Plugin.Helpers;
    using JaldeMex.EAP.Plugin;
    using JaldeMex.EAP.Plugin.Model;
    using JaldeMex.EAP.Plugin.CableSizingService; 
    
    /// <summary>
    /// Power Transformer single line diagram model
    /// </summary>
    class SLDPowerTransformer : SLDComponent, ISLDEarthingFromSourcePropogator, ISLDEarthingVisibilityUpdator, ISLDSourceRatedCurrentPropogator, ISLDPowerTransformerSolutionPropogator, IDependencyPropertyConfigurable
    {
        /// <summary>
        /// Earthing arrangement code that UpdateDefaultValues passes through Decorator.Migrate when
        /// the model has no Sea value.
        /// </summary>
        private static readonly string tns = "TNS";

        /// <summary>
        /// Hands the network component to the base class. Apart from the static tns, this class
        /// keeps no state of its own.
        /// </summary>
        public SLDPowerTransformer(NetComponent comp)
            : base(comp)
        {

        }

        /// <summary>
        /// Places the transformer block at pt and fills attPoint with the points for the annotation
        /// block, which are also returned. Vr and VrInput on the model are rewritten before
        /// PlaceAnnotationBlock runs.
        /// </summary>
        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {

            Point3dCollection attPoint = new Point3dCollection();
            ObjectId blkId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetPowerTransformer, pt, ref attPoint);

            NetPowerTransformer transformer = NetComponent as NetPowerTransformer;

            // Sea is read before the voltage is rewritten. It is used directly as the name of the
            // "Visibility1" dynamic block state.
            string strVisibility = transformer.Sea;
            transformer.Vr = MigrateVr(fb);
            // VrInput keeps the text before the slash, lower-cased and with "kv" removed. For
            // example, "20kV / 400V" gives "20 ". The trailing space stays because nothing trims
            // it.
            transformer.VrInput = ExtendedProperties.Before(transformer.Vr,"/").ToLower().Replace("kv","");
            Utils.Instance.Dwg.UpdateDynamicProperty(db, blkId, "Visibility1", strVisibility);
            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetPowerTransformerAtt, attPoint, blkId);

            return attPoint;
        }

        /// <summary>
        /// Builds "sourceVr / transformerVr" from the bunch, e.g. "20kV" and "400V" give "20kV /
        /// 400V". When the bunch holds several sources or transformers, the last one of each type
        /// found wins.
        /// </summary>
        private string MigrateVr(FunctionalBunch fb)
        {
            // Fresh instances stand in when the bunch lacks a source or transformer, so the
            // concatenation below never dereferences null.
            var source = new NetSource();
            var trans = new NetPowerTransformer();

            foreach (var item in fb.Components)
            {
                if (item.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetSource)
                {
                    source = (NetSource)item;
                }
                if (item.ComponentType == ElectricalNetworkComponentTypeEnumeration.NetPowerTransformer)
                {
                    trans = (NetPowerTransformer)item;
                }
            }
            // migrate changes
            string vr = source.Vr + " / " + trans.Vr;
            return vr;
        }

        /// <summary>
        /// Writes one annotation attribute. Insulation also updates its Engine companion, Urt2 is
        /// folded into Vr instead of being stored under its own name, and SrLocked toggles a marker
        /// on the main component block.
        /// </summary>
        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            // Both ids are needed because the branches below write to the annotation block and to
            // the component block.
            if (!ComponentId.HasValue || !AttributeId.HasValue)
            {
                string msg = string.Format(Plugin.Resources.CompositeApplicationResource.resUpdateAttributeFailedFor0, GetType().Name);
                throw new Exception(msg);
            }

            if (bAddSuffix)
            {
                // From here on attVal carries the suffix, so the Urt2 and SrLocked steps below
                // work with the suffixed text.
                attVal = Decorator.Concat(attName, attVal);
            }

            // Insulation is also written under its own name by the else branch below. This step
            // only adds the Engine-region form under the InsulationEng attribute.
            if (attName.Equals(Decorator.GetPropName<NetPowerTransformer>(x => x.Insulation)))
            {
                string engVal = Decorator.Migrate<NetPowerTransformer>(x => x.Insulation, attVal, RegionalTypeEnumeration.Engine);

                string propName = Decorator.GetPropName<NetPowerTransformer>(x => x.InsulationEng);
                Utils.Instance.Dwg.UpdateAttribute(db,
                    AttributeId.Value,
                    propName,
                    engVal);
            }

            // The new secondary voltage replaces the part of Vr after the slash. For example, Vr
            // "20kV / 400" with Urt2 "415" gives vrEng "20kV " and Vr "20kV / 415". VrEng is
            // refreshed with the primary part.
            if (attName.Equals("Urt2", StringComparison.InvariantCultureIgnoreCase))
            {
                string strVr = Utils.Instance.Dwg.GetAttribute(AttributeId.Value, "Vr", db);
                string vrEng = ExtendedProperties.Before(strVr, "/");
                attVal = vrEng + "/ " + attVal;

                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Vr", attVal);
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "VrEng", vrEng);
            }
            else
            {
                // Every other attribute, including Insulation and SrLocked, is written as given.
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);
            }

            // update lock for source rated current
            var srLockedStr = Decorator.GetPropName<NetPowerTransformer>(x => x.SrLocked);
            // Both the name and the value are compared case-insensitively. Any value other than
            // "true" clears the marker.
            if (attName.ToLower() == srLockedStr.ToLower())
            {
                if (attVal.ToLower() == "true")
                {
                    // The marker lives on the component block (ComponentId), not on the annotation
                    // block.
                    Utils.Instance.Dwg.UpdateAttribute(db, ComponentId.Value, "IsSrLockedBlk", "Ï"); // symbol for lock
                }
                else
                {
                    Utils.Instance.Dwg.UpdateAttribute(db, ComponentId.Value, "IsSrLockedBlk", "");
                }
            }
        }

        /// <summary>
        /// Reads the annotation attributes back into the model. It returns without change when no
        /// annotation block exists. The Vr, Ukr and Sea keys must be present, or the dictionary
        /// indexer throws KeyNotFoundException.
        /// </summary>
        internal override void UpdateProperties(Database db)
        {
            if (!AttributeId.HasValue)
                return;
            var attr = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);

            // Keeps only the secondary part of Vr. For example, "20kV / 400 V" becomes "400" (see
            // ExtractString).
            attr["Vr"] = ExtractString(attr["Vr"]);
            // trim the string:
            // Ukr example: 3 : 20.0 kv
            var ukrStr = Decorator.GetPropName<NetPowerTransformer>(x => x.Ukr);
            // A Ukr value without a colon is kept unchanged.
            attr[ukrStr] = attr[ukrStr].Contains(":") ? ExtendedProperties.After(attr[ukrStr], ":") : attr[ukrStr];

            // The dictionary is migrated in place, so the earthing update and AttributeToProperty
            // both see Engine-region values.
            Decorator.MigrateToEngine(ref attr);

            // update the earthing arrangement
            UpdateSystemEarthingArrangement(attr["Sea"]);

            // update the properties of the component
            AttributeToProperty(attr);
        }

        /// <summary>
        /// Skips the slash and the one character after it, then removes " V". For example, in "20kV
        /// / 400 V" the slash is at index 5, Substring(7) gives "400 V", and the result is "400".
        /// </summary>
        private string ExtractString(string str)
        {
            int index = str.IndexOf('/');
            string vr = str.Substring(index + 2);
            vr = vr.Replace(" V", "");
            return vr;
        }

        /// <summary>
        /// Fills each empty model property with its Global-region default. Vr, VrInput and Sr get
        /// their suffix through Decorator.Concat.
        /// </summary>
        internal override void UpdateDefaultValues()
        {
            NetPowerTransformer trans = NetComponent as NetPowerTransformer;
            var defaultVr = Decorator.GetDefaultValue<NetPowerTransformer>(x => x.Vr, RegionalTypeEnumeration.Global);
            if (string.IsNullOrEmpty(trans.Vr)) trans.Vr = Decorator.Concat<NetPowerTransformer>(x => x.Vr, defaultVr);
            var defaultVrInput = Decorator.GetDefaultValue<NetPowerTransformer>(x => x.VrInput, RegionalTypeEnumeration.Global);
            if (string.IsNullOrEmpty(trans.VrInput)) trans.VrInput = Decorator.Concat<NetPowerTransformer>(x => x.VrInput, defaultVrInput);
            if (string.IsNullOrEmpty(trans.Urt2)) trans.Urt2 = Decorator.GetDefaultValue<NetPowerTransformer>(x => x.Urt2, RegionalTypeEnumeration.Global);
            if (string.IsNullOrEmpty(trans.Sr)) trans.Sr = Decorator.GetDefaultValue<NetPowerTransformer>(x => x.Sr, RegionalTypeEnumeration.Global);
            // This runs on every call, whether Sr came from the model or from the default.
            trans.Sr = Decorator.Concat<NetPowerTransformer>(x => x.Sr, trans.Sr);
            if (string.IsNullOrEmpty(trans.Insulation)) trans.Insulation = Decorator.GetDefaultValue<NetPowerTransformer>(x => x.Insulation, RegionalTypeEnumeration.Global);
            // InsulationEng is derived from Insulation, so it must follow the Insulation default
            // above.
            if (string.IsNullOrEmpty(trans.InsulationEng))
                trans.InsulationEng = Decorator.Migrate<NetPowerTransformer>(x => x.Insulation, trans.Insulation, RegionalTypeEnumeration.Engine);
            // An empty Sea becomes tns passed through Decorator.Migrate.
            if (string.IsNullOrEmpty(trans.Sea)) trans.Sea = Decorator.Migrate<NetPowerTransformer>(x => x.Sea, tns);

            // setting defaults
            if (string.IsNullOrEmpty(trans.Ukr)) trans.Ukr = Decorator.GetDefaultValue<NetPowerTransformer>(x => x.Ukr, RegionalTypeEnumeration.Global);
            if (string.IsNullOrEmpty(trans.Ir)) trans.Ir = Decorator.GetDefaultValue<NetPowerTransformer>(x => x.Ir, RegionalTypeEnumeration.Global);
            if (string.IsNullOrEmpty(trans.Pkrt)) trans.Pkrt = Decorator.GetDefaultValue<NetPowerTransformer>(x => x.Pkrt, RegionalTypeEnumeration.Global);
            if (string.IsNullOrEmpty(trans.Range)) trans.Range = Decorator.GetDefaultValue<NetPowerTransformer>(x => x.Range, RegionalTypeEnumeration.Global);
            if (string.IsNullOrEmpty(trans.Urt20)) trans.Urt20 = Decorator.GetDefaultValue<NetPowerTransformer>(x => x.Urt20, RegionalTypeEnumeration.Global);
            if (string.IsNullOrEmpty(trans.Uit0)) trans.Uit0 = Decorator.GetDefaultValue<NetPowerTransformer>(x => x.Uit0, RegionalTypeEnumeration.Global);
            if (string.IsNullOrEmpty(trans.ConnectionInput)) trans.ConnectionInput = Decorator.GetDefaultValue<NetPowerTransformer>(x => x.ConnectionInput, RegionalTypeEnumeration.Global);
            if (string.IsNullOrEmpty(trans.ConnectionOutput)) trans.ConnectionOutput = Decorator.GetDefaultValue<NetPowerTransformer>(x => x.ConnectionOutput, RegionalTypeEnumeration.Global);
            if (string.IsNullOrEmpty(trans.LossesType)) trans.LossesType = Decorator.GetDefaultValue<NetPowerTransformer>(x => x.LossesType, RegionalTypeEnumeration.Global);
        }

        /// <summary>
        /// Starts from the base customisation, then marks the "Undefined" and "IT" options of Sea
        /// as inactive.
        /// </summary>
        public override void CustomizeConfig(NetComponentConfig config, FunctionalBunch fb)
        {
            base.CustomizeConfig(config, fb);
            config.MakeInactive<NetPowerTransformer>(x => x.Sea, "Undefined");
            config.MakeInactive<NetPowerTransformer>(x => x.Sea, "IT");
        }

        #region ISLDEarthingVisibilityUpdator Members

        /// <summary>
        /// The enum member name is used as the visibility state name. ComponentId must have a
        /// value, or Nullable.Value throws.
        /// </summary>
        void ISLDEarthingVisibilityUpdator.UpdateVisibilityBasedOnEarthingSystem(Database db, SystemEarthingArrangementEnumeration earthingSystem)
        {
            //Update the visibility of the Power transformer block.
            Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, "Visibility1", earthingSystem.ToString());
        }

        #endregion

        #region ISLDEarthingFromSourcePropogator Members
        /// <summary>
        /// Parses Sea with hyphens removed, so "TN-S" parses as TNS. Enum.Parse here is
        /// case-sensitive and throws ArgumentException for a name that does not match.
        /// </summary>
        public SystemEarthingArrangementEnumeration SourceEarthingSystem
        {
            get
            {
                NetPowerTransformer com = (NetComponent as NetPowerTransformer);
                return (SystemEarthingArrangementEnumeration)Enum.Parse(typeof(SystemEarthingArrangementEnumeration), com.Sea.Replace("-", ""));
            }
        }
        #endregion

        /// <summary>
        /// Selects the smallest catalogue power rating that covers the demand
        /// derived from the rated current: ratedCurrent * Vr * sqrt(3).
        /// Falls back to the highest rating when none is large enough.
        /// </summary>
        /// <param name="ratedCurrent"></param>
        void ISLDSourceRatedCurrentPropogator.UpdateSourceRatedCurrent(Database db, string ratedCurrent)
        {
            // Get the srLocked property value for this component.
            bool isSrLocked = Boolean.Parse((NetComponent as NetPowerTransformer).SrLocked);
            // Boolean.Parse above accepts only "true" or "false" in any case and throws
            // FormatException otherwise. A locked Sr is left untouched.
            if (isSrLocked)
                return;

            PropertyContainer container = ComponentPropertyManager.Instance.GetCompConfig(typeof(NetPowerTransformer));
            NetPowerTransformer transformer = NetComponent as NetPowerTransformer;
            // Worked example: ratedCurrent "100" and Vr "0.4" give 100 × 1.732 × 0.4 ≈ 69.28. This
            // is computed before the config check and is simply discarded when no config exists.
            double maxPowerDemand = ExtendedProperties.ToDouble(ratedCurrent) * System.Math.Sqrt(3) * ExtendedProperties.ToDouble(transformer.Vr);
            if (container == null)
            {
                // couldn't calculate some how the config. 
                return;
            }

            ConfigFactory factory = new ConfigFactory();
            MVSourceBunch mvbunch = new MVSourceBunch();

            NetComponentConfig config = factory.Create(NetComponent, container.PropertyList.ToList(), mvbunch, this);
            RegionalDictionary Range = config.GetRangeValues<NetPowerTransformer>(x => x.Sr);
            // Takes the first catalogue value in list order that is strictly greater than the
            // demand. With a list 50, 100, 160 and a demand of 69.28, it picks 100. A value equal
            // to the demand is not picked.
            string selected = Range.EngineValueList.ToList().Find(x => ExtendedProperties.ToDouble(x) > maxPowerDemand);
            if (selected == null)
            {
                // Last throws InvalidOperationException if the catalogue list is empty.
                selected = Range.EngineValueList.ToList().Last();
            }
            transformer = NetComponent as NetPowerTransformer;
            // The model gets the catalogue Engine value, while the attribute below gets the
            // migrated and suffixed form.
            transformer.Sr = selected;

            // make the change
            string propName = config.GetPropName<NetPowerTransformer>(x => x.Sr);
            var migratedValue = Decorator.Migrate(propName, selected);
            migratedValue = Decorator.Concat(propName, migratedValue); // will a suffix to the migrated value before updating the attribute

            // AttributeId must have a value here, or Nullable.Value throws.
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, propName, migratedValue);
        }


        internal override void ValidateProperty(Database db, string propertyName, string newValue, string oldValue, string minValue, string maxValue)
        {
            List<SLDComponent> items = ((SldComponentTracer)this).TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(FunctionalBlockBuilder.DistributionComponent),true));
            foreach (var item in items)
            {
                if (item is SLDBusbar)
                {
                    var busbar = (SLDBusbar)item;
                    var busbarComponent = (busbar.NetComponent as NetBusbar);
                    double Sr = Convert.ToDouble(busbarComponent.KVA.ToUpper().Replace("KVA", ""));
                    double value = Convert.ToDouble(newValue);

                    // An equal rating passes; only a strictly lower rating fails.
                    if (value < Sr)
                    {
                        var message = string.Format(Plugin.Resources.CompositeApplicationResource.resTransformerIsUndersizedTheSelectedTransformerkVAIsLowerThanTheRequiredRating, NetComponent.Name, newValue, busbarComponent.KVA);
                        // When the new value equals minValue, the alternative message also reports
                        // maxValue.
                        if (minValue == newValue)
                        {
                            message = string.Format(Plugin.Resources.CompositeApplicationResource.resTransformerIsUndersizedTheSelectedTransformerkVAIsLowerThanTheRequiredRatingPluginSelectedTheHighestPowerRatingAvailableInTheCatalogue, NetComponent.Name, newValue, busbarComponent.KVA, maxValue);
                        }
                        throw new TransformerException(message);
                    }
                }
            }
        }

      

        #region ISLDPowerTransformerSolutionPropogator Members

        /// <summary>
        /// Apply transformer solution values obtained into the drawing
        /// </summary>
        /// <param name="db">Drawing database</param>
        /// <param name="Sr">Rated Power (kVA)</param>
        /// <param name="Vr">Rated primary voltage (kV)</param>
        /// <param name="currentDemand">Downstream current demand</param>
        /// <param name="vrInput"></param>
        public void UpdateTransformerSolutionValues(Database db, string Sr, string Vr, double currentDemand, double vrInput)
        {
            // Does nothing when no calculation service is available. Otherwise it builds
            // Engine-region inputs, obtains a recalculated config, writes its displayed defaults
            // into the annotation block, and finally computes Ir.
            var calc = Plugin.PluginManager.Instance.GetCalculationService();
            if (calc != null)
            {
                // Recalculate other properties of the transfomer before update
                var transformer = (NetPowerTransformer)NetComponent;
                // Case-insensitive keys match the lookups in the config. Add throws on a
                // duplicate, so each property name is added once.
                Dictionary<string, string> stringList = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);


                string propName = Decorator.GetPropName<NetPowerTransformer>(x => x.VrInput);
                // vrInput is formatted with the current culture. For example, 20000 becomes
                // "20000".
                stringList.Add(propName, Decorator.Migrate(propName, vrInput.ToString(), RegionalTypeEnumeration.Engine));

                propName = Decorator.GetPropName<NetPowerTransformer>(x => x.Sr);
                stringList.Add(propName, Decorator.Migrate(propName, Sr, RegionalTypeEnumeration.Engine));

                propName = Decorator.GetPropName<NetPowerTransformer>(x => x.Vr);
                stringList.Add(propName, Decorator.Migrate(propName, Vr, RegionalTypeEnumeration.Engine));

                propName = Decorator.GetPropName<NetPowerTransformer>(x => x.Insulation);
                stringList.Add(propName, Decorator.Migrate(propName, transformer.Insulation, RegionalTypeEnumeration.Engine));

                propName = Decorator.GetPropName<NetPowerTransformer>(x => x.LossesType);
                stringList.Add(propName, Decorator.Migrate(propName, transformer.LossesType, RegionalTypeEnumeration.Engine));

                propName = Decorator.GetPropName<NetPowerTransformer>(x => x.ConnectionInput);
                stringList.Add(propName, Decorator.Migrate(propName, transformer.ConnectionInput, RegionalTypeEnumeration.Engine));

                propName = Decorator.GetPropName<NetPowerTransformer>(x => x.ConnectionOutput);
                stringList.Add(propName, Decorator.Migrate(propName, transformer.ConnectionOutput, RegionalTypeEnumeration.Engine));

                propName = Decorator.GetPropName<NetPowerTransformer>(x => x.SrLocked);
                stringList.Add(propName, Decorator.Migrate(propName, transformer.SrLocked, RegionalTypeEnumeration.Engine));

                propName = Decorator.GetPropName<NetPowerTransformer>(x => x.CurrentDemand);
                stringList.Add(propName, Decorator.Migrate(propName, currentDemand.ToString(), RegionalTypeEnumeration.Engine));

                // Returns the container recalculated from the values collected above.
                PropertyContainer container = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetPowerTransformer), stringList);

                ConfigFactory factory = new ConfigFactory();
                MVSourceBunch mvbunch = new MVSourceBunch();

                // get all the values that would be affected after transformation
                NetComponentConfig netConfig = factory.Create(transformer,
                        container.PropertyList.ToList(),
                        mvbunch);

                // DisplayedDefaultValue of each of these properties becomes the new attribute
                // value below.
                var rangeProp = netConfig.GetProperty<NetPowerTransformer>(x => x.Range);
                var pkrt = netConfig.GetProperty<NetPowerTransformer>(x => x.Pkrt);
                var uitO = netConfig.GetProperty<NetPowerTransformer>(x => x.Uit0);
                var urt2 = netConfig.GetProperty<NetPowerTransformer>(x => x.Urt20);
                var ukr = netConfig.GetProperty<NetPowerTransformer>(x => x.Ukr);
                var lossesProp = netConfig.GetProperty<NetPowerTransformer>(x => x.LossesType);
                var inputProp = netConfig.GetProperty<NetPowerTransformer>(x => x.ConnectionInput);
                var outputProp = netConfig.GetProperty<NetPowerTransformer>(x => x.ConnectionOutput);
                var srProp = netConfig.GetProperty<NetPowerTransformer>(x => x.Sr);

                #region update attributes
                // Only Sr receives its Engine suffix. The other attributes are written as the raw
                // displayed value.
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetPowerTransformer>(x => x.Sr), Decorator.Concat<NetPowerTransformer>(x => x.Sr, srProp.DisplayedDefaultValue.ToString(), RegionalTypeEnumeration.Engine));
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetPowerTransformer>(x => x.Range), rangeProp.DisplayedDefaultValue.ToString());
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetPowerTransformer>(x => x.Pkrt), pkrt.DisplayedDefaultValue.ToString());
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetPowerTransformer>(x => x.Uit0), uitO.DisplayedDefaultValue.ToString());
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetPowerTransformer>(x => x.Urt20), urt2.DisplayedDefaultValue.ToString());
                // Ukr is written under the literal attribute name "UKR".
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "UKR", ukr.DisplayedDefaultValue.ToString());
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetPowerTransformer>(x => x.LossesType), lossesProp.DisplayedDefaultValue.ToString());
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetPowerTransformer>(x => x.ConnectionInput), inputProp.DisplayedDefaultValue.ToString());
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetPowerTransformer>(x => x.ConnectionOutput), outputProp.DisplayedDefaultValue.ToString());
                #endregion

                // first migrate the SR value, since rest are defaults 
                var rangePropName = netConfig.GetPropName<NetPowerTransformer>(x => x.Sr);
                // Ir is computed from the Sr argument, not from the recalculated srProp.
                var migratedSr = Decorator.Migrate(rangePropName, Sr, RegionalTypeEnumeration.Engine);
                // The result is rounded to a whole number with Math.Round's default to-even rule.
                // For example, Sr 630000 and Vr 400 give 630000 / 692.8 ≈ 909.3, which rounds to
                // 909.
                double secondaryCurrent = Math.Round(Convert.ToDouble(migratedSr) / (Math.Sqrt(3) * Convert.ToDouble(Vr)));
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetPowerTransformer>(x => x.Ir), secondaryCurrent.ToString());
            }
        }

        /// <summary>
        /// Reads the current Sr and VrInput attributes, migrates them to Engine form, records
        /// ratedCurrent as CurrentDemand, then delegates to UpdateTransformerSolutionValues.
        /// </summary>
        void ISLDPowerTransformerSolutionPropogator.UpdatePowerTransformerSolutionValues(Database db, string ratedCurrent, string sourceCurrent)
        {
            // update current demand        
            Dictionary<string, string> attributes = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);

            // The variable named currentDemandPropName holds the Sr property name, so
            // currentDemand below carries the migrated Sr attribute and is passed on as Sr.
            var currentDemandPropName = Decorator.GetPropName<NetPowerTransformer>(x => x.Sr);
            var vrPropName = Decorator.GetPropName<NetPowerTransformer>(x => x.VrInput);

            // Both attributes must exist in the annotation block, or the indexer throws
            // KeyNotFoundException.
            var currentDemandDef = attributes[currentDemandPropName.ToString()];
            var vrDef = attributes[vrPropName.ToString()];

            var currentDemand = Decorator.Migrate(currentDemandPropName, currentDemandDef, RegionalTypeEnumeration.Engine);
            var vr = Decorator.Migrate(vrPropName, vrDef, RegionalTypeEnumeration.Engine);

            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetPowerTransformer>(x => x.CurrentDemand), ratedCurrent);

            // sourceCurrent is passed as the Vr argument. VrInput is converted to a double
            // and multiplied by 1000, so a fractional value such as "20.5" is kept.
            UpdateTransformerSolutionValues(db, currentDemand, sourceCurrent.ToString(), Convert.ToDouble(ratedCurrent), Convert.ToDouble(vr) * 1000);
        }

        #endregion

        /// <summary>
        /// Returns the values to keep for the dependent properties when the current
        /// losses type is not part of the catalogue range; otherwise null.
        /// </summary>
        public Dictionary<string,string> GetDependentDefaultParams(PropertyContainer props)
        {
            // Returns null when the model's LossesType is in the catalogue range in Engine form.
            // Otherwise it returns the current Insulation, LossesType, ConnectionInput,
            // ConnectionOutput and Sr values for the caller to keep.
            string insulation = string.Empty;
            NetPowerTransformer transformer = NetComponent as NetPowerTransformer;
            // InsulationEng is read here, so the Insulation key below carries the Engine form
            // rather than Insulation.
            insulation = transformer.InsulationEng;
            var prop = props.GetProperty<NetPowerTransformer>(x => x.LossesType);
            if (prop.RangeValues.Value.ContainsKey(transformer.LossesType, RegionalTypeEnumeration.Engine))
            {
                // no action
                return null;
            }
            // Case-insensitive keys match the dictionary used in UpdateTransformerSolutionValues.
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            values.Add(
                Decorator.GetPropName<NetPowerTransformer>(x => x.Insulation),
                insulation
            );
            values.Add(
                Decorator.GetPropName<NetPowerTransformer>(x => x.LossesType),
                transformer.LossesType
            );
            values.Add(
                Decorator.GetPropName<NetPowerTransformer>(x => x.ConnectionInput),
                transformer.ConnectionInput
            );
            values.Add(
                Decorator.GetPropName<NetPowerTransformer>(x => x.ConnectionOutput),
                transformer.ConnectionOutput
            );
            // Sr is taken as currently held by the model, including any suffix UpdateDefaultValues
            // added.
            values.Add(
              Decorator.GetPropName<NetPowerTransformer>(x => x.Sr),
              transformer.Sr
          );
            return values;
        }
    }
}
