/*
 * Represents a cable in the single-line diagram and keeps its AutoCAD block pair in step with the
 * NetCable data model. Draw places a component block and an annotation block. UpdateAttribute
 * writes edited values into the annotation's attributes and the component's Visibility1 dynamic
 * property. UpdateProperties reads those attributes back into the model, and UpdateDefaultValues
 * fills empty model fields from EU defaults. CustomizeConfig decides which component choices the
 * editor offers, and the two interface implementations rewrite the visibility name for the
 * earthing system and polarity, all through the shared ComponentId and AttributeId handles.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using System;
using System.Linq.Expressions;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using System.Linq;
using JaldeMex.EAP.Plugin;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// A cable component that also reacts to the source earthing system and to polarity changes by
    /// switching the visibility state of its dynamic block.
    /// </summary>
    class SLDCable : SLDComponent, ISLDEarthingVisibilityUpdator, ISLDPolarityVisibilityImplementor
    {
        #region Constants
        /// <summary>
        /// These strings are fragments of Visibility1 state names ("Cable_", "_TNC", "OnePhase",
        /// "Neutral"), attribute names, and ComponentChoice values. The methods below combine them
        /// by string replacement, so changing one changes which visibility states can be reached.
        /// </summary>
        static readonly string onephase = "OnePhase";
        static readonly string neutral = "Neutral";
        static readonly string phaseconductorcore = "PhaseConductorCore";
        static readonly string neutralconductorcore = "NeutralConductorCore";
        static readonly string underscoreTNC = "_TNC";
        static readonly string visibility1 = "Visibility1";
        static readonly string cableUnderscore = "Cable_";
        static readonly string strUnderscrore = "_";
        static readonly string strComponenttype = "ComponentChoice";
        /// <summary>
        /// Values of ComponentChoice that trigger special handling. Both of them drop the "_TNC"
        /// visibility suffix, and DirectLink is switched on or off in CustomizeConfig.
        /// </summary>
        static readonly string bts = "Bts";
        static readonly string directlink = "DirectLink";
        #endregion

        /// <summary>
        /// Methods below read NetComponent back as a NetCable, so they rely on this constructor
        /// being given a cable.
        /// </summary>
        public SLDCable(NetCable cable) : base(cable)
        {
        }

        /// <summary>
        /// The component block is placed first because the annotation block needs its ObjectId.
        /// PlaceCompBlock fills moveDis by ref, and the same collection is passed on and returned
        /// to the caller.
        /// </summary>
        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d  pt)
        {
            Point3dCollection moveDis = new Point3dCollection();
            ObjectId compid=PlaceCompBlock(db, fb, NetBlockNameEnumerator.NetCable, pt, ref moveDis, false);
            PlaceAnnotationBlock(db, fb, NetAttBlockNameEnumerator.NetCableAtt, moveDis, compid, false);
            return moveDis;
        }

        /// <summary>
        /// Writes one edited value to the drawing. A ComponentChoice change is handled on its own
        /// and returns early. Every other name is written to the annotation, and then follow-up
        /// attributes derived from it, such as the Phase, Neutral and PE labels, are rewritten.
        /// </summary>
        internal override void UpdateAttribute(Database db, String attName, string attVal, bool bAddSuffix)
        {
            // Both block handles are needed below, so a cable without a component or annotation
            // block fails with an exception instead of being skipped.
            if (!ComponentId.HasValue || !AttributeId.HasValue)
            {
                string exMsg = string.Format(CompositeApplicationResource.resUpdateAttributeFailedFor0, GetType().Name);
                throw new GenericException(exMsg);
            }

            if (attName == strComponenttype)
            {
                // Switching the component type renames the visibility state. For example,
                // "Cable_OnePhase_TNC" with the new type "Bts" becomes "Bts_OnePhase_TNC", and the
                // check below then strips it to "Bts_OnePhase". The replacement only matches the
                // "Cable_" prefix, so a state name without it keeps its old prefix.
                string _newComponenttype = Decorator.Migrate(attName, attVal, RegionalTypeEnumeration.Engine);
                string _oldVisibility = Utils.Instance.Dwg.GetDynamicProperty(db, ComponentId.Value, visibility1).ToString();
                string _newVisibility = _oldVisibility.Replace(cableUnderscore,_newComponenttype+strUnderscrore);
                if (_newComponenttype == bts || _newComponenttype == directlink)
                { 
                    _newVisibility = _newVisibility.Replace(underscoreTNC, "");
                }
                Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, visibility1, _newVisibility);
                // Conductor labels, voltage drop and busway designation/rating are cleared because
                // they describe the previous component type.
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCable>(x => x.Phase), string.Empty);
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCable>(x => x.PE), string.Empty);
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCable>(x => x.Neutral), string.Empty);
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetCable>(x => x.Deltau), string.Empty);
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetBts>(x => x.Designation), string.Empty);
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, Decorator.GetPropName<NetBts>(x => x.Rating), string.Empty);
                return;
            }

            // The undecorated value is kept so that the neutral core further down is decorated
            // from the raw input and not from the phase-decorated text.
            string storedval = attVal;
            string innerinsulation = Decorator.GetPropName<NetCable>(x => x.ConductorConstitution);
            // The conductor constitution value is always written as given, even when the caller
            // asked for a suffix. The comparison is case-insensitive.
            if (attName.ToLower() == innerinsulation.ToLower())
            {
                bAddSuffix = false;
            }
            if (bAddSuffix)
            {
                // The value stored in the drawing is the Decorator.Concat form for the EU region.
                // All later checks in this method see this decorated attVal.
                attVal = Decorator.Concat(attName, attVal, RegionalTypeEnumeration.EU, false);
            }

            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);

            // Editing the phase conductor core also writes the same raw value, decorated for the
            // neutral core, into NeutralConductorCore, so the two stay equal.
            if (attName == phaseconductorcore)
            {
                attVal = Decorator.Concat(neutralconductorcore, storedval, RegionalTypeEnumeration.EU, false);
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, neutralconductorcore, attVal);
            }

            // Despite its variable name, this matches the IsSolutionLocked property. The marker is
            // written to the component block (ComponentId), not to the annotation. It is set only
            // for the exact text "True" and cleared for anything else.
            string netbtsnetbtscrosssectionarea = Decorator.GetPropName<NetCable>(x => x.IsSolutionLocked);
            if (attName.ToLower() == netbtsnetbtscrosssectionarea.ToLower())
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
            // A new phase cross-section replaces only the area inside the existing "Phase" label.
            // Taking text before and after "x" and the first space, a label of "3x16 mm2" with a
            // new value of "25 mm2" keeps the count "3" and the unit "mm2" and becomes "3x25 mm2".
            // An empty label is left empty.
            string cblpcab = Decorator.GetPropName<NetCable>(x => x.PhaseConductorCrossSectionArea);
            if (attName.ToLower() == cblpcab.ToLower())
            {
                string phaseconductordetais = Utils.Instance.Dwg.GetAttribute(AttributeId.Value, "Phase", db);
                if (!string.IsNullOrEmpty(phaseconductordetais))
                {
                    string areaAndUnit = phaseconductordetais.After("x");
                    string unit = areaAndUnit.After(" ");
                    string count = phaseconductordetais.Before("x");
                    string label = count + "x" + attVal.Before(" ") + " " + unit;
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Phase", label);
                }
            }

            // The neutral label is only touched when the model says the cable carries a neutral,
            // and HasNeutral is compared as the string "True".
            var netcable = NetComponent as NetCable;
            string cblncab = Decorator.GetPropName<NetCable>(x => x.NeutralConductorCrossSectionArea);
            if (attName.ToLower() == cblncab.ToLower() && netcable.HasNeutral=="True")
            {
                string neutralconductordetils = Utils.Instance.Dwg.GetAttribute(AttributeId.Value, "Neutral", db);
                if (!string.IsNullOrEmpty(neutralconductordetils))
                {
                    string areaAndUnit = neutralconductordetils.After("x");
                    string unit = areaAndUnit.After(" ");
                    string count = neutralconductordetils.Before("x");
                    string label = count + "x" + attVal.Before(" ") + " " + unit;
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Neutral", label);
                }
            }

            // PE and PEN cross-sections share the single "PE" label, so either name rewrites it in
            // the same way as the phase label above.
            string cblpecab = Decorator.GetPropName<NetCable>(x => x.PEConductorCrossSectionArea);
            string cblpencab = Decorator.GetPropName<NetCable>(x => x.PENConductorCrossSectionArea);
            if (attName.ToLower() == cblpecab.ToLower() || attName.ToLower() == cblpencab.ToLower())
            {
                string peconductordetils = Utils.Instance.Dwg.GetAttribute(AttributeId.Value, "PE", db);
                if (!string.IsNullOrEmpty(peconductordetils))
                {
                    string areaAndUnit = peconductordetils.After("x");
                    string unit = areaAndUnit.After(" ");
                    string count = peconductordetils.Before("x");
                    string label = count + "x" + attVal.Before(" ") + " " + unit;
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "PE", label);
                }
            }

            // A new conductor count replaces the part between ":" and "x" while keeping the prefix
            // and the area. For example, a label of "P:3x16 mm2" with the value "N:4" becomes
            // "P:4x16 mm2".
            string cblpcno = Decorator.GetPropName<NetCable>(x => x.PhaseConductorNumberOf);
            if (attName.ToLower() == cblpcno.ToLower())
            {
                string phaseconductordetais = Utils.Instance.Dwg.GetAttribute(AttributeId.Value, "Phase", db);
                if (!string.IsNullOrEmpty(phaseconductordetais))
                {
                    string areaAndUnit = phaseconductordetais.After("x");
                    string countPart = phaseconductordetais.Before("x");
                    string prefix = countPart.Before(":");
                    string label = prefix + ":" + attVal.After(":") + "x" + areaAndUnit;
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Phase", label);
                }
            }

            string cblpncno = Decorator.GetPropName<NetCable>(x => x.NeutralConductorNumberOf);
            if (attName.ToLower() == cblpncno.ToLower() && netcable.HasNeutral == "True")
            {
                string neutralconductordetils = Utils.Instance.Dwg.GetAttribute(AttributeId.Value, "Neutral", db);
                if (!string.IsNullOrEmpty(neutralconductordetils))
                {
                    string areaAndUnit = neutralconductordetils.After("x");
                    string countPart = neutralconductordetils.Before("x");
                    string prefix = countPart.Before(":");
                    string label = prefix + ":" + attVal.After(":") + "x" + areaAndUnit;
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "Neutral", label);
                }
            }

            // PE and PEN counts both rewrite the shared "PE" label with the same prefix-keeping
            // rule as the phase count.
            string cblpecno = Decorator.GetPropName<NetCable>(x => x.PEConductorNumberOf);
            string cblpencno = Decorator.GetPropName<NetCable>(x => x.PENConductorNumberOf);
            if (attName.ToLower() == cblpecno.ToLower() || attName.ToLower() == cblpencno.ToLower())
            {
                string peconductordetils = Utils.Instance.Dwg.GetAttribute(AttributeId.Value, "PE", db);
                if (!string.IsNullOrEmpty(peconductordetils))
                {
                    string areaAndUnit = peconductordetils.After("x");
                    string countPart = peconductordetils.Before("x");
                    string prefix = countPart.Before(":");
                    string label = prefix + ":" + attVal.After(":") + "x" + areaAndUnit;
                    Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "PE", label);
                }
            }
        }

        /// <summary>
        /// Loads the annotation's attribute values into the model properties. A drawing without an
        /// annotation block is left untouched.
        /// </summary>
        internal override void UpdateProperties(Database db)
        {
            if (!AttributeId.HasValue)
            {
                return;
            }

            // The dictionary is indexed with upper-cased property names, as the Length lookup
            // shows.
            var propDictionary = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);

            string netpiplength = Decorator.GetPropName<NetCable>(x => x.Length);
            // An empty Length is given the decorated EU default both in the dictionary and in the
            // drawing, so the attribute is filled on the next read too.
            if (string.IsNullOrEmpty(propDictionary[netpiplength.ToUpper()]))
            {   
                string piplength = Decorator.GetDefaultValue<NetCable>(x => x.Length, RegionalTypeEnumeration.EU);
                string newpiplength = Decorator.Concat<NetCable>(x => x.Length, piplength, RegionalTypeEnumeration.EU);

                propDictionary[netpiplength] = newpiplength;
                Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, netpiplength, newpiplength);
            }

            // Values are converted to the engine's form before AttributeToProperty copies them
            // onto the model.
            Decorator.MigrateToEngine(ref propDictionary);
            AttributeToProperty(propDictionary);

            // Update ComponentChoice 
            var cable = NetComponent as NetCable;
            // ComponentChoice is always reset to "Cable" after loading, whatever the attribute
            // held.
            cable.ComponentChoice = "Cable";
        }

        /// <summary>
        /// Fills each empty cable property with its EU default from Decorator. Non-empty values are
        /// kept, with the exceptions noted below that always overwrite.
        /// </summary>
        internal override void UpdateDefaultValues()
        {
            var cable = NetComponent as NetCable;

            if (string.IsNullOrEmpty(cable.Insulation)) cable.Insulation = Decorator.GetDefaultValue<NetCable>(x => x.Insulation, RegionalTypeEnumeration.EU);
            string olength = Decorator.GetDefaultValue<NetCable>(x => x.Length, RegionalTypeEnumeration.EU);
            // Length is stored in decorated form, unlike most defaults here, which are stored raw.
            if (string.IsNullOrEmpty(cable.Length)) cable.Length = Decorator.Concat<NetCable>(x => x.Length, olength, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.LiveConductorType)) cable.LiveConductorType = Decorator.GetDefaultValue<NetCable>(x => x.LiveConductorType, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.PhaseConductorCore)) cable.PhaseConductorCore = Decorator.GetDefaultValue<NetCable>(x => x.PhaseConductorCore, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.PEConductorCore)) cable.PEConductorCore = Decorator.GetDefaultValue<NetCable>(x => x.PEConductorCore, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.NeutralConductorCore)) cable.NeutralConductorCore = Decorator.GetDefaultValue<NetCable>(x => x.NeutralConductorCore, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.Insulation)) cable.Insulation = Decorator.GetDefaultValue<NetCable>(x => x.Insulation, RegionalTypeEnumeration.EU);

            var parameter = ProjectHelper.Instance.Project.ProjectParameters;
            // DeltaUMax is always taken from the project cable parameters and is never kept from
            // the model.
            cable.DeltaUMax = parameter.CablesParameters.CablesMaxDeltaU.ToString();
            if (string.IsNullOrEmpty(cable.PhaseConductorNumberOf)) cable.PhaseConductorNumberOf = Decorator.GetDefaultValue<NetCable>(x => x.PhaseConductorNumberOf, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.PhaseConductorCrossSectionArea)) cable.PhaseConductorCrossSectionArea = Decorator.GetDefaultValue<NetCable>(x => x.PhaseConductorCrossSectionArea, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.PhaseIz)) cable.PhaseIz = Decorator.GetDefaultValue<NetCable>(x => x.PhaseIz, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.NeutralConductorNumberOf)) cable.NeutralConductorNumberOf = Decorator.GetDefaultValue<NetCable>(x => x.NeutralConductorNumberOf, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.NeutralConductorCrossSectionArea)) cable.NeutralConductorCrossSectionArea = Decorator.GetDefaultValue<NetCable>(x => x.NeutralConductorCrossSectionArea, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.NeutralIz)) cable.NeutralIz = Decorator.GetDefaultValue<NetCable>(x => x.NeutralIz, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.PEConductorNumberOf)) cable.PEConductorNumberOf = Decorator.GetDefaultValue<NetCable>(x => x.PEConductorNumberOf, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.PEConductorCrossSectionArea)) cable.PEConductorCrossSectionArea = Decorator.GetDefaultValue<NetCable>(x => x.PEConductorCrossSectionArea, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.SizingCurrentChoice)) cable.SizingCurrentChoice = Decorator.GetDefaultValue<NetCable>(x => x.SizingCurrentChoice, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.Thdi3)) cable.Thdi3 = Decorator.GetDefaultValue<NetCable>(x => x.Thdi3, RegionalTypeEnumeration.EU);
            // A harmonic value of "0", or one still empty after the default lookup, is forced to
            // "1.0".
            if (cable.Thdi3 == "0" || string.IsNullOrEmpty(cable.Thdi3)) cable.Thdi3 = "1.0";
            if (string.IsNullOrEmpty(cable.CsaMaxRequested)) cable.CsaMaxRequested = Decorator.GetDefaultValue<NetCable>(x => x.CsaMaxRequested, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.KUser)) cable.KUser = Decorator.GetDefaultValue<NetCable>(x => x.KUser, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.PEConductorType)) cable.PEConductorType = Decorator.GetDefaultValue<NetCable>(x => x.PEConductorType, RegionalTypeEnumeration.EU);

            // These two defaults are fixed literals rather than values from Decorator.
            if (string.IsNullOrEmpty(cable.InstallationMethod)) cable.InstallationMethod = "31/E";
            if (string.IsNullOrEmpty(cable.ConductorConstitution)) cable.ConductorConstitution = "3Ph+PE";

            // This relies on LiveConductorType having been filled above. Any type containing
            // "Single" overwrites PEConductorType even when it was already set.
            if (cable.LiveConductorType.Contains("Single"))
            {
                cable.PEConductorType = "Separate PE";
            }
            // HasNeutral is set to "True" unconditionally here. SetPolarityVisibility later sets
            // it from the polarity.
            cable.HasNeutral = "True"; 

            if (string.IsNullOrEmpty(cable.Situation)) cable.Situation = Decorator.GetDefaultValue<NetCable>(x => x.Situation, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.InstallationSystem)) cable.InstallationSystem = Decorator.GetDefaultValue<NetCable>(x => x.InstallationSystem, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.SubInstallationSystem)) cable.SubInstallationSystem = Decorator.GetDefaultValue<NetCable>(x => x.SubInstallationSystem, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.InstallationMethodNumber)) cable.InstallationMethodNumber = Decorator.GetDefaultValue<NetCable>(x => x.InstallationMethodNumber, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.ReferenceMethod)) cable.ReferenceMethod = Decorator.GetDefaultValue<NetCable>(x => x.ReferenceMethod, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.AdditionalTouchingCircuitsNumberOf)) cable.AdditionalTouchingCircuitsNumberOf = Decorator.GetDefaultValue<NetCable>(x => x.AdditionalTouchingCircuitsNumberOf, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.AmbientTemperatureAir)) cable.AmbientTemperatureAir = Decorator.GetDefaultValue<NetCable>(x => x.AmbientTemperatureAir, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.AmbientTemperatureGround)) cable.AmbientTemperatureGround = Decorator.GetDefaultValue<NetCable>(x => x.AmbientTemperatureGround, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.ArrangementTouchingCircuit)) cable.ArrangementTouchingCircuit = Decorator.GetDefaultValue<NetCable>(x => x.ArrangementTouchingCircuit, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.NumberOfTrays)) cable.NumberOfTrays = Decorator.GetDefaultValue<NetCable>(x => x.NumberOfTrays, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.GroundThermalResistivity)) cable.GroundThermalResistivity = Decorator.GetDefaultValue<NetCable>(x => x.GroundThermalResistivity, RegionalTypeEnumeration.EU);
            if (string.IsNullOrEmpty(cable.ConductorArrangementTrefoilOrFlat)) cable.ConductorArrangementTrefoilOrFlat = Decorator.GetDefaultValue<NetCable>(x => x.ConductorArrangementTrefoilOrFlat, RegionalTypeEnumeration.EU);
        }

        /// <summary>
        /// Refreshes only DeltaUMax from the project parameters and leaves every other property as
        /// it is.
        /// </summary>
        internal override void UpdateDefaultExtentedPropertyValues()
        {
            
            var cable = this.NetComponent as NetCable;
            
            var parameter = ProjectHelper.Instance.Project.ProjectParameters;
            cable.DeltaUMax = parameter.CablesParameters.CablesMaxDeltaU.ToString();
        }
             
        
        /// <summary>
        /// Adjusts which ComponentChoice and LiveConductorType options the editor shows for this
        /// cable, and whether ComponentChoice can be changed at all. The base configuration is
        /// applied first and then overridden.
        /// </summary>
        public override void CustomizeConfig(NetComponentConfig config, FunctionalBunch fb)
        {
            base.CustomizeConfig(config, fb);
            bool isnetcablesourceloadpresent = false;
            // DirectLink is offered only when the cable sits in a load bunch. It is hidden for
            // source and interconnection bunches.
            if (fb is SourceBunch || fb is InterConnectionBunch)
            {
                config.MakeInactive<NetCable>(x => x.ComponentChoice, directlink);
            }
            else if (fb is LoadBunch)
            {
                config.MakeActive<NetCable>(x => x.ComponentChoice, directlink);
            }
            // The "Insulated" live conductor type is never offered for cables.
            config.MakeInactive<NetCable>(x => x.LiveConductorType, "Insulated");

            // With no functional bunch, the cable's surroundings are found by tracing the diagram
            // downstream from this component instead.
            if (fb == null)
            {
                var sldutil = (SldComponentTracer)(SLDComponent)this;
                var lstnetobj = sldutil.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(NetLoad), true));

                var lstnewload = lstnetobj.Where(x => x.NetComponent is NetLoad).ToList();
                var lstcomponent = lstnetobj.Where(x => x.NetComponent is NetBtsDistribution || x.NetComponent is NetBusbar).ToList();

                // DirectLink is offered only if loads lie downstream and no busway distribution or
                // busbar does.
                if (lstnewload.Count > 0 && lstcomponent.Count == 0)
                {
                    config.MakeActive<NetCable>(x => x.ComponentChoice, directlink);
                }
                else
                {
                    config.MakeInactive<NetCable>(x => x.ComponentChoice, directlink);
                }

                // When loads and distribution components are both downstream, the trace is
                // repeated with DistributionComponent as the target type. In either case, finding
                // exactly two wiring components locks the choice.
                if (lstnewload.Count > 0 && lstcomponent.Count > 0)
                {
                    lstnetobj = sldutil.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(DistributionComponent), true));
                    var lstcldldevice = lstnetobj.Where(x => x.NetComponent is WiringComponent).Cast<SLDComponent>().ToList();

                    if (lstcldldevice.Count == 2) isnetcablesourceloadpresent = true;
                }
                else
                {
                    var lstcldldevice = lstnetobj.Where(x => x.NetComponent is WiringComponent).Cast<SLDComponent>().ToList();
                    if (lstcldldevice.Count == 2) isnetcablesourceloadpresent = true;
                }
            }
            // A cable in an interconnection protection wiring bunch always has its component
            // choice locked.
            if (fb is InterConnectionProtectionWiringBtsBunch)
                isnetcablesourceloadpresent = true;


            // When the flag is set, ComponentChoice is disabled in the editor. Otherwise it is
            // explicitly re-enabled.
            if (isnetcablesourceloadpresent)
            {
                config.MakeDisable<NetCable>(x => x.ComponentChoice, true);
            }
            else
           
            {
                config.MakeDisable<NetCable>(x => x.ComponentChoice, false);
            }
        }
        


        /// <summary>
        /// Rewrites the visibility state name to match the source earthing system.
        /// </summary>
        void ISLDEarthingVisibilityUpdator.UpdateVisibilityBasedOnEarthingSystem(Database db, SystemEarthingArrangementEnumeration sourceEarthingSystem)
        {
            string _oldVisiblity = Utils.Instance.Dwg.GetDynamicProperty(db, ComponentId.Value, visibility1).ToString();
            // The "_TNC" suffix is stripped first, so non-TN systems always end up without it. For
            // example, "Cable_OnePhase_TNC" becomes "Cable_OnePhase"; a name without it stays.
            string _newVisiblity = _oldVisiblity.Replace(underscoreTNC, "");
            if (sourceEarthingSystem == SystemEarthingArrangementEnumeration.TNS)
            {
                if (_oldVisiblity.Contains(onephase) || _oldVisiblity.Contains(neutral))
                {
                    // Under TN, one-phase or neutral variants get the "_TNC" suffix added to the
                    // stripped name.
                    _newVisiblity = _newVisiblity + underscoreTNC;
                }
            }
            Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, visibility1, _newVisiblity);
        }
        #region ISLDPolarityVisibilityImplementor

        /// <summary>
        /// Builds the visibility name from the polarity, converted through NetLoad's property
        /// decoration to its engine value, and always prefixes it with "Cable_". The model's
        /// HasNeutral flag is set by a case-insensitive "neutral" check on that value. It is then
        /// written to the "HasNeutral" attribute before the visibility changes.
        /// </summary>
        void ISLDPolarityVisibilityImplementor.SetPolarityVisibility(Database db, string polarity)
        {
            PropertyDecorationImplementor decorator = new PropertyDecorationImplementor(typeof(NetLoad));
            var existingvisibility = decorator.Migrate<NetLoad>(x => x.Polarity, polarity, RegionalTypeEnumeration.Engine);
            string newvisibility = cableUnderscore + existingvisibility;
            NetCable netobj = NetComponent as NetCable;
            if (existingvisibility.ToLower().Contains("neutral"))
            {
                netobj.HasNeutral = "True";
            }
            else
            {
                netobj.HasNeutral = "False";
            }
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, "HasNeutral", netobj.HasNeutral);
            Utils.Instance.Dwg.UpdateDynamicProperty(db, ComponentId.Value, visibility1, newvisibility);
        }

        /// <summary>
        /// Recovers the polarity as the second "_"-separated part of the visibility name. For
        /// example, "Cable_OnePhase_TNC" gives "OnePhase". An empty string is returned when the
        /// block has no Visibility1 value.
        /// </summary>
        string ISLDPolarityVisibilityImplementor.GetPolarityFromVisibility(Database db)
        {
            string strpolarity = string.Empty;
            var visibility = Utils.Instance.Dwg.GetDynamicProperty(db, ComponentId.Value, "Visibility1");
            if (visibility != null)
            {
                string[] arrstr = visibility.ToString().Split('_');

                strpolarity = arrstr[1];
            }
            return strpolarity;
        }

        #endregion
    }
}
