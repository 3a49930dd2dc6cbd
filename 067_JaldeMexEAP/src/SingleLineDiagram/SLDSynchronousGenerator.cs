/*
 * Drives the single-line-diagram block for a synchronous generator and keeps its drawing
 * attributes in step with the NetSynchronousGenerator property values. Draw places the component
 * block and its annotation block; the attribute methods later use the ComponentId and AttributeId
 * these set. Values move through the Decorator: they are decorated in EN format when written to
 * attributes and migrated to UK format when read back into properties. The class also fills
 * default values and turns off the Undefined and IT earthing choices. When a rated current comes
 * from downstream, it resizes Sr and updates Sr and Ir in the drawing. It also rejects a new
 * generator kVA that is below any downstream busbar's kVA.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using System;
using System.Linq;
using System.Linq.Expressions;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.Helpers;

namespace JaldeMex.EAP.SingleLineDiagram
{
    internal class SLDSynchronousGenerator : SLDComponent, ISLDEarthingFromSourcePropogator, ISLDSourceRatedCurrentPropogator
    {
        /// <summary>
        /// Attribute key for the earthing arrangement, and the default arrangement value.
        /// </summary>
        private static readonly string sea = "Sea";
        private static readonly string tns = "TNS";

        public SLDSynchronousGenerator(NetComponent comp) : base(comp) { }

        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            var ints = new Point3dCollection();
            // The intersection points filled by the component block are passed to the annotation
            // block for placement and returned to the caller.
            var compId = PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetSynchronousGenerator, pt, ref ints, bHasBis: false);
            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetSynchronousGeneratorAtt, ints, compId, false);
            return ints;
        }

        /// <summary>
        /// Both block ids must be set; otherwise a GenericException is thrown. When bAddSuffix is
        /// true, the value is decorated in EN format before it is written.
        /// </summary>
        internal override void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            if (!this.ComponentId.HasValue || !this.AttributeId.HasValue)
            {
                var msg = string.Format(CompositeApplicationResource.resUpdateAttributeFailedFor0, GetType().Name);//"Update attribute for {0} failed."
                throw new GenericException(msg);
            }

            if (bAddSuffix)
            {
                attVal = this.Decorator.Concat(attName, attVal, RegionalTypeEnumeration.ENUM_RegionalType_EN, false);
            }

            //SA0020_In case of Generator, If the 'Sr locked?' is false then user can modify the kVA. which should get updated in the SLD. 

            Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, attName, attVal);

            var srLockedPropName = Decorator.GetPropName<NetSynchronousGenerator>(x => x.SrLocked);
            // Compares names without regard to case. When the SrLocked attribute changes, a marker
            // attribute on the component block is set when the value is "true" and cleared
            // otherwise, so the drawing shows the lock state.
            if (attName.ToLower() == srLockedPropName.ToLower())
            {
                if (attVal.ToLower() == "true")
                {
                    Utils.Instance.Dwg.UpdateAttribute(db, this.ComponentId.Value, "IsSrLockedBlk", "Ï");
                }
                else
                {
                    Utils.Instance.Dwg.UpdateAttribute(db, this.ComponentId.Value, "IsSrLockedBlk", string.Empty);
                }
            }
        }

        /// <summary>
        /// Returns quietly when no annotation block exists.
        /// </summary>
        internal override void UpdateProperties(Database db)
        {
            if (!this.AttributeId.HasValue)
                return;

            //Get Attributes based on BlockRef objId (AttributeId)
            var attDict = Utils.Instance.Dwg.GetAttributes(db, this.AttributeId.Value);
            // The earthing arrangement is read from the raw attribute dictionary before
            // MigrateToEngine rewrites the entries.
            this.UpdateSystemEarthingArrangement(attDict[sea]);
            // MigrateToEngine converts the values to UK format before they are copied onto the
            // component properties.
            this.Decorator.MigrateToEngine(ref attDict);
            this.AttributeToProperty(attDict); //NetSynchronousGenerator
            //NOTE: Property attribute value in this place will be in English Regional format.
        }

        #region ___ SECTION_DefaultValues ___

        /// <summary>
        /// For each rated and impedance property, the undecorated default is fetched and then
        /// decorated in EN format before it is stored on the component.
        /// </summary>
        internal override void UpdateDefaultValues()
        {
            var synGen = this.NetComponent as NetSynchronousGenerator;            
            var srDefault = this.Decorator.GetDefaultValue<NetSynchronousGenerator>(x => x.Sr, RegionalTypeEnumeration.ENUM_RegionalType_EN);
            synGen.Sr = this.Decorator.Concat<NetSynchronousGenerator>(x => x.Sr, srDefault, RegionalTypeEnumeration.ENUM_RegionalType_EN);

            var vrDefault = this.Decorator.GetDefaultValue<NetSynchronousGenerator>(x => x.Vr, RegionalTypeEnumeration.ENUM_RegionalType_EN);
            synGen.Vr = this.Decorator.Concat<NetSynchronousGenerator>(x => x.Vr, vrDefault, RegionalTypeEnumeration.ENUM_RegionalType_EN);

            var tmp = this.Decorator.GetDefaultValue<NetSynchronousGenerator>(x => x.Ra, RegionalTypeEnumeration.ENUM_RegionalType_EN);
            synGen.Ra = this.Decorator.Concat<NetSynchronousGenerator>(x => x.Ra, tmp, RegionalTypeEnumeration.ENUM_RegionalType_EN);

            tmp = this.Decorator.GetDefaultValue<NetSynchronousGenerator>(x => x.Rb, RegionalTypeEnumeration.ENUM_RegionalType_EN);
            synGen.Rb = this.Decorator.Concat<NetSynchronousGenerator>(x => x.Rb, tmp, RegionalTypeEnumeration.ENUM_RegionalType_EN);

            tmp = this.Decorator.GetDefaultValue<NetSynchronousGenerator>(x => x.X0Percent, RegionalTypeEnumeration.ENUM_RegionalType_EN);
            synGen.X0Percent = this.Decorator.Concat<NetSynchronousGenerator>(x => x.X0Percent, tmp, RegionalTypeEnumeration.ENUM_RegionalType_EN);

            tmp = this.Decorator.GetDefaultValue<NetSynchronousGenerator>(x => x.XpdPercent, RegionalTypeEnumeration.ENUM_RegionalType_EN);
            synGen.XpdPercent = this.Decorator.Concat<NetSynchronousGenerator>(x => x.XpdPercent, tmp, RegionalTypeEnumeration.ENUM_RegionalType_EN);

            tmp = this.Decorator.GetDefaultValue<NetSynchronousGenerator>(x => x.XsubdPercent, RegionalTypeEnumeration.ENUM_RegionalType_EN);
            synGen.XsubdPercent = this.Decorator.Concat<NetSynchronousGenerator>(x => x.XsubdPercent, tmp, RegionalTypeEnumeration.ENUM_RegionalType_EN);

            // The earthing arrangement starts as TNS, migrated instead of decorated.
            synGen.Sea = this.Decorator.Migrate<NetSynchronousGenerator>(x => x.Sea, tns, RegionalTypeEnumeration.ENUM_RegionalType_EN);

            var propName = this.Decorator.GetPropName<NetSynchronousGenerator>(x => x.Sr);
            var srValue = this.Decorator.Migrate(propName, srDefault, RegionalTypeEnumeration.ENUM_RegionalType_UK);
            // Ir = round(Sr / (√3 × Vr)). For example, Sr 1000 and Vr 400 give 1000 / 692.8 ≈
            // 1.44, which rounds to 1.
            var short_circuit = Math.Round(Convert.ToDouble(srValue) / (Math.Sqrt(3) * Convert.ToDouble(vrDefault)));
            synGen.Ir = short_circuit.ToString();
        }
        #endregion ___ SECTION_DefaultValues ___

        #region ___ SECTION_DefaultConfig ___

        /// <summary>
        /// Source default custom config is for overriding the default values ouside the attribute, 
        /// it will be consider as NetComponentConfig preprocessing for setting default values
        /// </summary>
        /// <param name="config"></param>
        /// <param name="fb"></param>
        public override void CustomizeConfig(NetComponentConfig config, FunctionalBunch fb)
        {
            // Sea Open Earthing 
            base.CustomizeConfig(config, fb);
            // Removes the Undefined and IT earthing choices from the generator's configuration
            // after the base customization runs.
            config.MakeInactive<NetSynchronousGenerator>(x => x.Sea, "Undefined");
            config.MakeInactive<NetSynchronousGenerator>(x => x.Sea, "IT");
        }
        #endregion ___ SECTION_DefaultConfig ___

        public SystemEarthingArrangementEnumeration SourceEarthingSystem
        {
            get
            {
                // Hyphens are removed so a value such as "TN-S" parses as the enum member TNS.
                // Enum.Parse throws if no member matches.
                return (SystemEarthingArrangementEnumeration)Enum.Parse(typeof(SystemEarthingArrangementEnumeration), (this.NetComponent as NetSynchronousGenerator).Sea.Replace("-", ""));
            }
        }

        #region ___ SECTION_UpdateSourceRatedCurrent ___

        /// <summary>
        /// Does nothing when Sr is locked. bool.Parse throws if SrLocked is not a boolean string.
        /// </summary>
        void ISLDSourceRatedCurrentPropogator.UpdateSourceRatedCurrent(Database db, string ratedCurrent)
        {
            // isSrLocked is true, then no need update Sr in Compononet, attribute, update back to database
            if (bool.Parse((this.NetComponent as NetSynchronousGenerator).SrLocked))
            {
                return;
            }

            //Change sr value, update attribute, and componet
            PropertyContainer propContainer = ComponentPropertyManager.Instance.GetCompConfig(typeof(NetSynchronousGenerator));
            NetSynchronousGenerator netGen = this.NetComponent as NetSynchronousGenerator;
            // Required apparent power = √3 × Vr × current. For example, Vr 400 and 100 A give
            // about 69282.
            double maxPowerDemand = Math.Sqrt(3) * netGen.Vr.ToDouble() * ratedCurrent.ToDouble();
            if (propContainer == null)
            {
                // Without a configuration for the generator type, nothing is changed.
                return;
            }
            ConfigFactory configFac = new ConfigFactory();
            GeneratorSourceBunch fb = new GeneratorSourceBunch();
            // A configuration is built for this component so the allowed Sr range values can be
            // read from it.
            NetComponentConfig config = configFac.Create(this.NetComponent, propContainer.PropertyList, fb, this);
            RegionalDictionary rdSr = config.GetRangeValues<NetSynchronousGenerator>(x => x.Sr);
            // Picks the first engine-format Sr value, in list order, that is strictly greater than
            // the demand. If none is greater, Sr and the attributes stay as they are.
            string closestValue = rdSr.EngineValueList.ToList().Find(x => x.ToDouble() > maxPowerDemand);
            if (closestValue != null)
            {
                //update componet class
                NetSynchronousGenerator generator = this.NetComponent as NetSynchronousGenerator;
                generator.Sr = closestValue;
                string srPropName = config.GetPropName<NetSynchronousGenerator>(x => x.Sr);
                // The engine value is migrated to EN format and then decorated before it is
                // written to the attribute. The component property keeps the engine value.
                string srValue = Decorator.Migrate(srPropName, closestValue, RegionalTypeEnumeration.ENUM_RegionalType_EN);
                srValue = Decorator.Concat(srPropName, srValue, RegionalTypeEnumeration.ENUM_RegionalType_EN);
                //update attribute
                Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, srPropName, srValue);
                // Update the generator rated current Ir in Amps
                double curr = Math.Round(Convert.ToDouble(closestValue) / (Math.Sqrt(3) * Convert.ToDouble(generator.Vr)));
                // Ir is recalculated from the new Sr with the same √3 formula as
                // UpdateDefaultValues and written without decoration.
                Utils.Instance.Dwg.UpdateAttribute(db, this.AttributeId.Value, Decorator.GetPropName<NetSynchronousGenerator>(x => x.Ir), curr.ToString());
            }
        }
        #endregion ___ SECTION_UpdateSourceRatedCurrent ___

        /// <summary>
        /// Traces downstream distribution components and checks only the busbars among them. Each
        /// busbar's kVA text is upper-cased and "KVA" is removed, so "630kVA" becomes 630. A new
        /// value such as "500" is then rejected with a TransformerException.
        /// </summary>
        internal override void ValidateProperty(Database db, string propertyName, string newValue, string oldValue, string minValue, string maxValue)
        {
            SldComponentTracer sldTracer = (SldComponentTracer)this;
            var listNodes = sldTracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(DistributionComponent), true));
            foreach (var item in listNodes)
            {
                var busbarComponent = item as SLDBusbar;
                if (busbarComponent != null)
                {
                    var busbar = (SLDBusbar)item;
                    var netBusbar = busbar.NetComponent as NetBusbar;
                    var sratedBus = Convert.ToDouble(netBusbar.KVA.ToUpper().Replace("KVA", ""));
                    var generatorKVA = Convert.ToDouble(newValue);
                    if (generatorKVA < sratedBus)
                    {
                        string errString = string.Format(CompositeApplicationResource.resGeneratorIsUndersizedTheSelectedGeneratorkVAIsLowerThanTheRequiredRating, this.NetComponent.Name, newValue, netBusbar.KVA);
                        // When the new value equals the minimum, the message also includes
                        // maxValue.
                        if (minValue == newValue)
                        {
                            errString = string.Format(CompositeApplicationResource.resGeneratorIsUndersizedTheSelectedGeneratorkVAIsLowerThanTheRequiredRatingPluginSelectedTheHighestPowerRatingAvailableInTheCatalogue, this.NetComponent.Name, newValue, netBusbar.KVA, maxValue);
                        }
                        throw new TransformerException(errString);
                    }
                }                
            }
        }
    }
}
