/*
 * Copies text-valued settings from a functional bunch's components onto the matching electrical
 * components of a functional block, and copies project parameters onto the current network's
 * distribution item. Fill walks the bunch components and finds each one's counterpart in the block
 * by network component type, using positional matching when the block holds several of that type.
 * It sets cable and motor fields directly, then calls FillProp, which converts each text value
 * through a table of converters keyed by property type and passes the result to the property's
 * change delegate. Fill then applies busbar, inhibit, direct-link, name, earthing and
 * manual-choice steps. TransProjParams does not depend on the other members.
 */
using JaldeMex.CustomerSoftware.Kernel.Controller;
using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.ElectricalProperties;
using JaldeMex.CustomerSoftware.Kernel.ElectricalResources;
using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.CalculationEngine.ManualChoiceController;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System;
using System.Collections.Generic;
using System.Reflection;
using NetCircuitBreaker = JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker;

namespace EcodialCalculationEngine
{
    /// <summary>
    /// Holds a converter table, an earthing handler and a controller factory, all created once per
    /// instance and reused by every Fill call.
    /// </summary>
    public class PropertyFiller
    {
        /// <summary>
        /// The lookup uses the property's exact runtime type from GetType, so a property whose type
        /// derives from a registered type is not found, and FillProp throws FormatException for it.
        /// Each converter parses the text and returns the change delegate's bool.
        /// </summary>
        private readonly Dictionary<Type, Func<ElectricalComponent, ElectricalProperty, string, bool>> _map =
            new Dictionary<Type, Func<ElectricalComponent, ElectricalProperty, string, bool>>();

        /// <summary>
        /// Runs once per filled component, near the end of each Fill iteration, and is shared by
        /// all Fill calls on this instance.
        /// </summary>
        private readonly EarthingSystemHandler esh = new EarthingSystemHandler();
        /// <summary>
        /// Looked up by the bunch component's ComponentType; when Get returns null, Fill skips the
        /// manual-choice step for that component.
        /// </summary>
        private readonly GenericFactory<ElectricalNetworkComponentTypeEnumeration, ManualChoiceControllerBase> manulControllers = new GenericFactory<ElectricalNetworkComponentTypeEnumeration, ManualChoiceControllerBase>();


        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each property type can be registered only
        /// once. Voltage, cable CSA and double-collection properties all go through double parsing,
        /// and string-like types pass the text through unchanged.
        /// </summary>
        public PropertyFiller()
        {
            _map.Add(typeof (StringElectricalProperty), FillStringProperty);
            _map.Add(typeof (DoubleElectricalProperty), FillDoubleProperty);
            _map.Add(typeof(CableCsaProperty), FillCableCsaProperty);
            _map.Add(typeof (IntegerElectricalProperty), FillIntegerProperty);
            _map.Add(typeof (VoltageElectricalProperty), FillDoubleProperty);
            _map.Add(typeof (BooleanElectricalProperty), FillBooleanProperty);
            _map.Add(typeof (StringCollectionElectricalProperty), FillStringCollectionProperty);
            _map.Add(typeof(DoubleCollectionElectricalProperty), FillDoubleCollectionProperty);
            _map.Add(typeof (StringHashtableElectricalProperty), FillStringHashTableProperty);
        }

        private bool FillDoubleCollectionProperty(ElectricalComponent component, ElectricalProperty property, string valueText)
        {
            // double.Parse uses the current culture, so whether "1.5" or "1,5" is accepted depends
            // on it. Text that cannot be parsed throws FormatException here instead of producing a
            // false return.
            double value = double.Parse(valueText);
            var result = property.ChangePropertyDelegateToCall(component, property, value);
            return result;
        }

        private bool FillCableCsaProperty(ElectricalComponent component, ElectricalProperty property, string valueText)
        {
            double width = double.Parse(valueText);
            var result = property.ChangePropertyDelegateToCall(component, property, width);
            return result;
        }

        private bool FillStringCollectionProperty(ElectricalComponent component, ElectricalProperty property, string valueText)
        {
            // The raw text goes to the delegate unparsed, so any splitting of the collection is
            // left to the delegate.
            var result = property.ChangePropertyDelegateToCall(component, property, valueText);
            return result;
        }

        private bool FillBooleanProperty(ElectricalComponent component, ElectricalProperty property, string valueText)
        {
            // Boolean.Parse accepts only "true" or "false" in any letter case. "Yes" throws here,
            // unlike the HasRCD special case in FillProp.
            bool isOptionsParcours = Boolean.Parse(valueText);
            var result = property.ChangePropertyDelegateToCall(component, property, isOptionsParcours);
            return result;
        }

        private bool FillStringProperty(ElectricalComponent component, ElectricalProperty property, string valueText)
        {
            string value = valueText;
            var result = property.ChangePropertyDelegateToCall(component, property, value);
            return result;
        }

        private bool FillIntegerProperty(ElectricalComponent component, ElectricalProperty property, string valueText)
        {
            // int.Parse rejects text such as "2.0" or "2.5", and it throws OverflowException for
            // values outside the Int32 range.
            int value = int.Parse(valueText);
            var result = property.ChangePropertyDelegateToCall(component, property, value);
            return result;
        }

        private bool FillDoubleProperty(ElectricalComponent component, ElectricalProperty property, string valueText)
        {
            double value = Double.Parse(valueText);
            var result = property.ChangePropertyDelegateToCall(component, property, value);
            return result;
        }

        private bool FillStringHashTableProperty(ElectricalComponent component, ElectricalProperty property, string valueText)
        {
            string value = valueText;
            var result = property.ChangePropertyDelegateToCall(component, property, value);
            return result;
        }

        /// <summary>
        /// Each key must name a property of the component, otherwise KeyNotFoundException is
        /// thrown. Entries are applied in dictionary order, and the first failure stops the loop,
        /// so properties set before it keep their new values.
        /// </summary>
        private void FillProp(Dictionary<string, string> bunchProps, Dictionary<string, PropertyInfo> compProps,
            ElectricalComponent component)
        {
            foreach (var bunchProp in bunchProps)
            {
                if (!compProps.ContainsKey(bunchProp.Key))
                {
                    var errMsg = string.Format("{0} key does not exist in {1}", bunchProp.Key,
                        component.GetType().ToString());
                    throw new KeyNotFoundException(errMsg);
                }


                // HasRCD bypasses the converter table. Only the exact texts "Yes" or "True" give
                // true; anything else, including "yes" or an empty value, gives false. The value
                // is written through WriteValue and also assigned to Value. Components that are
                // not switches, fuse combination units or circuit breakers fall through to the
                // generic path below.
                if (bunchProp.Key.Equals("HasRCD", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (component is Switch)
                    {
                        var sw = component as Switch;
                        var value = false;
                        if (bunchProp.Value == "Yes" || bunchProp.Value == "True")
                        {
                            value = true;
                        }

                        sw.HasRcd.WriteValue(value);
                        sw.HasRcd.Value = value;
                        continue;
                    }

                    if (component is FuseCombinationUnit)
                    {
                        var sw = component as FuseCombinationUnit;
                        var value = false;
                        if (bunchProp.Value == "Yes" || bunchProp.Value == "True")
                        {
                            value = true;
                        }

                        sw.HasRcd.WriteValue(value);
                        sw.HasRcd.Value = value;
                        continue;
                    }

                    if (component is CircuitBreaker)
                    {
                        var sw = component as Switchgear;
                        var value = false;
                        if (bunchProp.Value == "Yes" || bunchProp.Value == "True")
                        {
                            value = true;
                        }

                        sw.HasRcd.WriteValue(value);
                        sw.HasRcd.Value = value;
                        continue;
                    }
                }

                // The property object is read by reflection. Values that are not
                // ElectricalProperty instances are skipped, and so are blank texts, so a blank
                // value never clears what is already set.
                var obj = compProps[bunchProp.Key].GetValue(component, null);
                var sProp = obj as ElectricalProperty;
                if (sProp != null && !string.IsNullOrEmpty(bunchProp.Value) && !string.IsNullOrWhiteSpace(bunchProp.Value))
                {
                    if (_map.ContainsKey(sProp.GetType()))
                    {
                        // Parse exceptions from the converter propagate as they are; a false
                        // return from the change delegate is turned into a FormatException below.
                        var setVal = _map[sProp.GetType()](component, sProp, bunchProp.Value);
                        if (!setVal)
                        {
                            // A rejected value is tolerated for these two connection keys only,
                            // and the loop moves on without raising an error.
                            if (sProp.Key == "EC.TR2.ATT.ConnectionInput" || sProp.Key == "EC.TR2.ATT.ConnectionOutput")
                            {
                                continue;
                            }

                            var errMsg = string.Format("{0} is not in the correct format to set {1} for {2}",
                                bunchProp.Value, bunchProp.Key, component.GetType().Name);
                            throw new FormatException(errMsg);
                        }
                    }
                    else
                    {
                        // A property type with no registered converter stops the whole fill, even
                        // when its value text is valid.
                        var errMsg =
                            string.Format(
                                "{0} is not supported in the Calculation Engine for Property Filling",
                                sProp.GetType().Name);
                        throw new FormatException(errMsg);
                    }
                    // This is reached only after Ks has been set successfully, and it then clears
                    // the lock on that property.
                    if (bunchProp.Key.Equals("Ks", StringComparison.InvariantCultureIgnoreCase))
                    {
                        sProp.IsLocked = false;
                    }
                }
            }
        }

        /// <summary>
        /// A null pp returns without effect, and each parameter group is copied only when it is
        /// present, so missing groups leave the current values in place. kc and its current project
        /// and network are dereferenced without null checks.
        /// </summary>
        public void TransProjParams(ProjectParameters pp, KernelController kc)
        {
            if (pp == null)
            {
                return;
            }

            var ed = kc.CurrentProject.CurrentElectricalNetwork.ElectricalDistributionSolutionItem;
            if (pp.ElectricalNetworkParameters != null)
            {
                ed.Frequency.Value = pp.ElectricalNetworkParameters.Frequency;
                ed.TargetCosPhi.Value = pp.ElectricalNetworkParameters.TargetCosPhi;
                ed.ReactivePowerForCompensationThreshold.Value = pp.ElectricalNetworkParameters.ReactivePowerForCompensationThreshold;
            }

            if (pp.SurgeProtectionParameters != null)
            {
                ed.SurgeProtectionIsEnabled.Value = pp.SurgeProtectionParameters.SurgeProtectionIsEnabled;
            }

            if (pp.SwitchgearParameters != null)
            {
                ed.SwitchgearIsCascadingAllowed.Value = pp.SwitchgearParameters.SwitchgearIsCascadingAllowed;
            }

            if (pp.FuseCombinationUnitParameters != null)
            {
                ed.FuseTechnology.Value = pp.FuseCombinationUnitParameters.FuseTechnology;
                ed.IsFuseSizedAlone.Value = pp.FuseCombinationUnitParameters.IsFuseSizedAlone;
            }

            if (pp.CablesParameters != null)
            {
                ed.CablesMaxCsaRequested.Value = pp.CablesParameters.CablesMaxCsaRequested;
                ed.CablesNeutralPhaseCsaRequested.Value = pp.CablesParameters.CablesNeutralPhaseCsaRequested;
                ed.CablesAirAmbientTemperature.Value = pp.CablesParameters.CablesAirAmbientTemperature;
                ed.CablesGroundAmbientTemperature.Value = pp.CablesParameters.CablesGroundAmbientTemperature;
                ed.CablesMaxDeltaU.Value = pp.CablesParameters.CablesMaxDeltaU;
                ed.SizingCurrentChoiceProperty.Value = pp.CablesParameters.CablesDefaultSizingCurrent;
            }

            if (pp.BTSParameters != null)
            {
                ed.BtsAirAmbientTemperature.Value = pp.BTSParameters.BtsAirAmbientTemperature;
                ed.BtsMaxDeltaU.Value = pp.BTSParameters.BtsMaxDeltaU;
            }

            if (pp.LoadParameters != null)
            {
                ed.PassiveLoadsMaxDeltaU.Value = pp.LoadParameters.PassiveLoadsMaxDeltaU;
                ed.SockectsMaxDeltaU.Value = pp.LoadParameters.SockectsMaxDeltaU;
                ed.LightingsMaxDeltaU.Value = pp.LoadParameters.LightingsMaxDeltaU;
                ed.MotorsMaxDeltaU.Value = pp.LoadParameters.MotorsMaxDeltaU;
            }
        }

        /// <summary>
        /// Returns the first block component of the requested type, in the enumeration order of
        /// ElectricalComponents, or null when there is none.
        /// </summary>
        private ElectricalNetworkComponent GetElectricalComponent(ElectricalNetworkComponentTypeEnumeration bunchCompType, FunctionalBlock block)
        {
            foreach (var compKvp in block.ElectricalComponents)
            {
                var comp = compKvp.Value;
                var compElecTyp = comp.ElectricalNetworkComponentType;
                if (compElecTyp == bunchCompType)
                {
                    return comp;
                }
            }
            return null;
        }

        /// <summary>
        /// compPosition is 1-based. With three breakers in the block, a position of 2 returns the
        /// second one, while a position of 0 or 4 returns null.
        /// </summary>
        private ElectricalNetworkComponent GetElectricalComponent(ElectricalNetworkComponentTypeEnumeration bunchCompType, FunctionalBlock block, int compPosition)
        {
            var count = 0;
            foreach (var compKvp in block.ElectricalComponents)
            {
                var comp = compKvp.Value;
                var compElecTyp = comp.ElectricalNetworkComponentType;
                if (compElecTyp == bunchCompType)
                {
                    count++;
                    if (count == compPosition)
                    {
                        return comp;
                    }
                }
            }
            return null;
        }


        public bool Fill(KernelController kc, FunctionalBunch bunch, FunctionalBlock block, bool bAddHandle)
        {
            // One counter is kept per component type for the whole loop. It advances only for
            // bunch components whose type occurs more than once in the block, and it picks that
            // position among the block's components of that type.
            var count = new Dictionary<ElectricalNetworkComponentTypeEnumeration, int>();
            foreach (var c in bunch.Components)
            {
                // A null c is not a ConnectorComponent, so it reaches the null check below and is
                // skipped there.
                if (c is ConnectorComponent)
                {
                    continue;
                }

                if (c == null)
                {
                    continue;
                }

                var isInhibit = false;
                var isDirectlink = false;
                string compType=c.GetType().Name;
                // An inhibit is looked up as a circuit breaker, and a direct link as a cable. The
                // flags set here later switch that breaker or cable to its special choice.
                if (compType == typeof(NetInhibit).Name)
                {
                    compType=typeof(NetCircuitBreaker).Name;
                    isInhibit = true;
                }
                if (compType == typeof(NetDirectLink).Name)
                {
                    compType = typeof(NetCable).Name;
                    isDirectlink = true;
                }

                var bunchCompType = c.GetComponetType(compType);

                // This first match is used as it is when the block has exactly one component of
                // the type; the per-type counter is left untouched in that case.
                var electricalComp = GetElectricalComponent(bunchCompType, block);
                // Example: a block holding two cables, filled from a bunch with cables A and B,
                // gives A position 1 and B position 2. A third bunch cable would get position 3,
                // find nothing, and throw below.
                var compTypeCount = 0;
                foreach (var compKvp in block.ElectricalComponents)
                {
                    var comp = compKvp.Value;
                    var compElecTyp = comp.ElectricalNetworkComponentType;
                    if (compElecTyp == bunchCompType)
                    {
                        compTypeCount++;
                    }
                }
                if (compTypeCount > 1)
                {
                    int typePosition;
                    count.TryGetValue(bunchCompType, out typePosition);
                    typePosition++;
                    count[bunchCompType] = typePosition;
                    electricalComp = GetElectricalComponent(bunchCompType, block, typePosition);
                }
                
                // Also reached when the bunch holds more components of a type than the block does.
                if (electricalComp == null)
                {
                    var errMsg =
                        string.Format("{0} does not exist in the FunctionalBlock {1}", compType,
                            block.GetType().Name);
                    throw new KeyNotFoundException(errMsg);
                }

                // The property lookup is rebuilt for every component and maps property names to
                // PropertyInfo for FillProp.
                var compProps =
                    KernelController.ForceBuildComponentElectricalPropertyInfoList(
                        electricalComp.ElectricalComponent);

                if (electricalComp.ElectricalComponent is Cable)
                {
                    var cableNet = electricalComp.ElectricalComponent as Cable;
                    var netC = c as NetCable;
                    if (!String.IsNullOrEmpty(netC.LiveConductorType)) cableNet.LiveConductorType.Value = netC.LiveConductorType;
                    if (!String.IsNullOrEmpty(netC.ReferenceMethod)) cableNet.MethodOfInstallation.ReferenceMethod.Value = netC.ReferenceMethod;
                    if (!String.IsNullOrEmpty(netC.InstallationMethodNumber)) cableNet.MethodOfInstallation.InstallationMethodNumber.Value = netC.InstallationMethodNumber;
                    if (!String.IsNullOrEmpty(netC.Situation)) cableNet.MethodOfInstallation.Situation.Value = netC.Situation;
                    if (!String.IsNullOrEmpty(netC.InstallationSystem)) cableNet.MethodOfInstallation.InstallationSystem.Value = netC.InstallationSystem;
                    if (!String.IsNullOrEmpty(netC.SubInstallationSystem)) cableNet.MethodOfInstallation.SubInstallationSystem.Value = netC.SubInstallationSystem;
                    if (!String.IsNullOrEmpty(netC.AdditionalTouchingCircuitsNumberOf)) cableNet.MethodOfInstallation.AdditionalTouchingCircuitsNumberOf.Value = Convert.ToInt16(netC.AdditionalTouchingCircuitsNumberOf);
                    if (!String.IsNullOrEmpty(netC.AmbientTemperatureAir)) cableNet.MethodOfInstallation.AmbientTemperatureAir.Value = Convert.ToDouble(netC.AmbientTemperatureAir);
                    if (!String.IsNullOrEmpty(netC.AmbientTemperatureGround)) cableNet.MethodOfInstallation.AmbientTemperatureGround.Value = Convert.ToDouble(netC.AmbientTemperatureGround);
                    if (!String.IsNullOrEmpty(netC.GroundThermalResistivity)) cableNet.MethodOfInstallation.GroundThermalResistivity.Value = Convert.ToDouble(netC.GroundThermalResistivity);
                    if (!String.IsNullOrEmpty(netC.NumberOfTrays)) cableNet.MethodOfInstallation.NumberOfTrays.Value = Convert.ToInt16(netC.NumberOfTrays);

                    
                }

                if (electricalComp.ElectricalComponent is AsynchronousMotor)
                {
                    var motor = electricalComp.ElectricalComponent as AsynchronousMotor;
                    var netM = c as NetAsynchronousMotor;
                    // The motor's Ir text is stored in Ir400V.
                    if (!String.IsNullOrEmpty(netM.Ir)) motor.Ir400V = Convert.ToDouble(netM.Ir);
                }
                // Only properties flagged with StartupAlternatives are filled.
                var properties = c.GetProperties(ColumnDisplayFlag.StartupAlternatives);
                FillProp(properties, compProps, electricalComp.ElectricalComponent);

                // The bus parameters go to the last switchboard in the enumeration order of
                // LVSwitchboardDictionary, since m reaches count1 - 1 only on the final key. Only
                // Range, IP and LvBoardName are applied, and nothing happens when the dictionary
                // is empty.
                if (compType == typeof(NetBusbar).Name)
                {
                    var boardDetails = c.GetProperties(ColumnDisplayFlag.BusParameters);
                    var count1 = kc.CurrentProject.CurrentElectricalNetwork.LVSwitchboardDictionary.Count;
                    var m = 0;
                    foreach (var myKeyValuePair in kc.CurrentProject.CurrentElectricalNetwork.LVSwitchboardDictionary.Keys)
                    {
                        if (m == (count1 - 1))
                        {
                            NetLVSwitchboard updateLVSwitchboard = kc.CurrentProject.CurrentElectricalNetwork.LVSwitchboardDictionary[myKeyValuePair];
                            foreach (var keyValuePair in boardDetails)
                            {
                                if (keyValuePair.Key.ToString() == "Range")
                                {
                                    updateLVSwitchboard.Range.Value = keyValuePair.Value.ToString();
                                }
                                else if (keyValuePair.Key.ToString() == "IP")
                                {
                                    updateLVSwitchboard.IP.Value = keyValuePair.Value.ToString();
                                }
                                else if (keyValuePair.Key.ToString() == "LvBoardName")
                                {
                                    updateLVSwitchboard.Name.Value = keyValuePair.Value.ToString();
                                }
                            }
                        }
                        m++;
                    }
                }

                // The choice is set before NoProtectionComponentPropertySet is called, and the
                // direct-link branch below follows the same order.
                if (isInhibit)
                {
                    electricalComp.ElectricalComponent.ComponentChangeChoice.Value =
                        SwitchgearChoice.NoProtection.ToString();
                    electricalComp.NoProtectionComponentPropertySet();
                }
                if (isDirectlink)
                {
                    electricalComp.ElectricalComponent.ComponentChangeChoice.Value =
                        WiringSystemChoice.ChangableIfcDerivationCircuitType.ToString();
                    electricalComp.DirectLinkComponentPropertySet();
                }

                // Value and DisplayedValue are both set, and an empty bunch name leaves the
                // existing name in place.
                if (!string.IsNullOrEmpty(c.Name))
                {
                    electricalComp.Name.Value = c.Name;
                    electricalComp.Name.DisplayedValue = c.Name;
                }

                if (bAddHandle)
                {
                    // Only Value gets the suffix. A name "Q1" with handle "2A" becomes "Q1|2A",
                    // while DisplayedValue stays "Q1".
                    electricalComp.Name.Value = string.Format("{0}|{1}", electricalComp.Name.Value, c.Handle);
                }

                // This runs after the name steps, and kc is passed by reference.
                esh.Handle(ref kc, electricalComp.ElectricalComponent, c);

                // Components that do not implement IManualControllable skip this step.
                if (c is IManualControllable)
                {
                    var manualFactory = manulControllers.Get(c.ComponentType);
                    if (manualFactory != null)
                    {
                        manualFactory.Execute(kc, c, electricalComp);
                    }
                }
            }
            // Every failure surfaces as an exception, so reaching this line always means every
            // component was filled.
            return true;
        }
    }
}
