/*
 * Converts a neutral-file XML string into the plugin's internal component model. It deserializes
 * an ElectricalProject, copies the description and contacts into ProjectProperties, then builds a
 * flat list of Component objects: first from devices and their product packs, then from network
 * components that no device claimed. The components are wired into a downstream graph by following
 * power connections from each source, then Unknown, ThermalRelay and Contactor nodes are spliced
 * out and sources are filtered and renamed. Shared references and busbar associations are assigned
 * next, and fake coupling and cable nodes are inserted last, each step relying on the graph left
 * by the one before. Any exception anywhere returns null rather than a partial result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using JaldeMex.EAP.NeutralFileModel.XSD;
using JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader.InternalModel;
using JaldeMex.EAP.Plugin.Foliotage.Utils;
using JaldeMex.EAP.Plugin.Foliotage.Utils.Enum;
using JaldeMex.EAP.Common.Helpers;

namespace JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader
{
    /// <summary>
    /// Holds only static members and no fields. Every method works either on the deserialized
    /// ElectricalProject or on Component graphs passed in, and nothing is kept between calls.
    /// </summary>
    class NeutralFileReader
    {
        /// <summary>
        /// Entry point. The result carries four things: ProjectProperties; SourceComponents, which
        /// are the sources kept after filtering; LinkedComponents, the flat list whose
        /// NextComponent links form the graph; and AssociatedComponents, which pair components with
        /// the busbar or BTS distribution they feed. An exception at any step, including a failed
        /// deserialization, is caught at the end and turns into a null return.
        /// </summary>
        public static ConversionResult ConvertToInternalModel(string neutralFileXmlString)
        {
            try
            {
                // Flat list of every Component created in both passes. Several entries can share
                // one Id when a device's pack holds several products. Later lookups by Id
                // (FirstOrDefault, Find) take the earliest one created.
                List<Component> components = new List<Component>();
                // Terminals already used as the entry of a link. One list is shared by the
                // recursive walks from all sources, so a terminal is entered at most once. A
                // component entered from one source is therefore never attached again from
                // another.
                List<ElectricalComponentTerminal> connectedTerminals = new List<ElectricalComponentTerminal>();
                ConversionResult conversionResult = new ConversionResult();
                ElectricalProject neutralFileProject = ElectricalProject.Deserialize(neutralFileXmlString);
                // Ids of network components already represented: the first component id of each
                // device, then each component made in the second pass. The second pass skips any
                // network component whose id is already here.
                List<string> addedElementsId = new List<string>();
                // Source components found in the second pass. They are the roots from which the
                // graph is linked, and are later replaced by only those that pass the
                // NextComponent count check.
                List<Component> sources = new List<Component>();
                // Marks that the current item has been classified. In the product loop, the cable,
                // BTS, fuse, contactor, transformer, switch, thermal relay and UPS branches run
                // only while it is false, and the last branch creates an Unknown component if
                // nothing set it. In the second pass it plays the same role for network
                // components.
                bool flag = false;

                LoadProjectProperties(neutralFileProject, conversionResult);

                if (neutralFileProject.Network.Devices.Device!=null)
                foreach (var device in neutralFileProject.Network.Devices.Device)
                {
                    // Reset per device, not per product. Once any product of a pack has set it,
                    // the flag-guarded branches are skipped for that device's remaining products.
                    // The exact-type branches (capacitor, circuit breaker, surge arrester,
                    // residual current device, variable speed drive) still run for each product.
                    flag = false;
                    // Only the device's first component id is used, and every component created
                    // for this device takes it. If the device lists none, id is null and
                    // GetComponentById returns null.
                    var id = device.Components.FirstOrDefault();
                    // Recorded before the product instance is checked. A device without a product
                    // instance or matching pack gets no component in this pass, yet its id is
                    // still skipped by the second pass.
                    addedElementsId.Add(id);
                    // Network component for this id. Only the transformer branch reads it, to find
                    // the converter function that lists it.
                    var currentReadingComponent = GetComponentById(neutralFileProject, id);
                    if (device.ProductInstance != null)
                    {
                        // Pack whose instance list contains the device's product instance; null
                        // when none matches, in which case the device produces no component.
                        ProductPack ProductPack = GetProductPackByInstanceId(neutralFileProject, device.ProductInstance);
                        if (ProductPack != null)
                        {
                            // Each product of the pack is examined in order, so a pack with
                            // several products can create several components sharing the device's
                            // id.
                            foreach (var product in ProductPack.Product.Items)
                            {
                                // Exact runtime type comparison: only that concrete generated
                                // class matches, not a derived one.
                                if (product.GetType() == typeof(ProductPackProductCapacitor))
                                {
                                    // The component takes the device's first component id; the
                                    // linking step later finds it by that id to place it in the
                                    // graph.
                                    Component currentCapacitorComponent = new Component(id, ComponentTypeEnum.Capacitor);
                                    components.Add(currentCapacitorComponent);
                                    currentCapacitorComponent.SetComponentNameProperty(device.FunctionalName);

                                    // Stays empty when the capacitor has no range display name, so
                                    // the range property is written in every case.
                                    string capRange = "";
                                    if(((ProductPackProductCapacitor)product).Capacitor.RangeDisplayName != null)
                                    {
                                        capRange = ((ProductPackProductCapacitor)product).Capacitor.RangeDisplayName.ToString();
                                    }
                                    // Qr is stored tagged VA and the capacitor nature untagged;
                                    // both are the ToString text of the deserialized values.
                                    var capQr = ((ProductPackProductCapacitor)product).Capacitor.Qr.ToString();
                                    var capNature = ((ProductPackProductCapacitor)product).Capacitor.CapacitorNature.ToString();

                                    currentCapacitorComponent.SetComponentProperty(PropertyNameEnum.CapacitorRange, capRange, UnitEnum.None);
                                    currentCapacitorComponent.SetComponentProperty(PropertyNameEnum.CapacitorQr, capQr, UnitEnum.VA);
                                    currentCapacitorComponent.SetComponentProperty(PropertyNameEnum.CapacitorRegulationType, capNature, UnitEnum.None);

                                    // First network function that lists this component id. Its
                                    // first exploitation mode supplies the cumulated voltage drop,
                                    // and the branches below look up functions and exploitation
                                    // modes in the same way.
                                    var capFunction = neutralFileProject.Network.Functions.Function.FirstOrDefault(function => function.Components.Contains(currentCapacitorComponent.Id));
                                    if (capFunction != null)
                                    {
                                        var deltaU = Convert.ToDouble(capFunction.ExploitationModes.Properties.FirstOrDefault().CumulatedVoltageDrop.ThreePhases);
                                        // Rounded to three decimals before formatting and stored
                                        // as a percent. For example, a cumulated three-phase drop
                                        // of 1.23456 becomes 1.235.
                                        deltaU = Math.Round(deltaU, 3);
                                        currentCapacitorComponent.SetComponentProperty(PropertyNameEnum.GeneralDeltaU, deltaU.ToString(), UnitEnum.Percent);
                                    }
                                }
                                if (product.GetType() == typeof(ProductPackProductCircuitBreaker))
                                {
                                    // Set first, so the flag-guarded cast branches below skip this
                                    // product.
                                    flag = true;

                                    Component currentCircuitBreakerComponent = new Component(id, ComponentTypeEnum.CircuitBreaker);
                                    components.Add(currentCircuitBreakerComponent);
                                    currentCircuitBreakerComponent.SetComponentNameProperty(device.FunctionalName);
                                    
                                    // Only breakers whose functional name contains the text "bis"
                                    // (ordinal, case-sensitive) get a cumulated voltage drop here.
                                    // Other breakers get none from this branch.
                                    if (device.FunctionalName.Contains("bis"))
                                    {
                                        var function = neutralFileProject.Network.Functions.Function.FirstOrDefault(scopedFunction => scopedFunction.Components.Contains(currentCircuitBreakerComponent.Id));
                                        if (function != null)
                                        {
                                            var func_deltaU = Convert.ToDouble(function.ExploitationModes.Properties.FirstOrDefault().CumulatedVoltageDrop.ThreePhases);
                                            func_deltaU = Math.Round(func_deltaU, 3);
                                            currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.GeneralDeltaU, func_deltaU.ToString(), UnitEnum.Percent);
                                        }
                                    }

                                    // Breaking capacity is stored as the Icu property in amperes.
                                    var breakingCapacity = ((ProductPackProductCircuitBreaker)product).CircuitBreaker.BreakingCapacity.ToString();
                                    currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.CircuitBreakerIcu, breakingCapacity, UnitEnum.A);
                                    var designation = EnumHelper.ToStringUsingXmlEnumAttribute(((ProductPackProductCircuitBreaker)product).CircuitBreaker.Designation);
                                    var designationDisplayName = ((ProductPackProductCircuitBreaker)product).CircuitBreaker.DesignationDisplayName;
                                    // The stored designation is the display name, not the enum's
                                    // XML text.
                                    currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.CircuitBreakerDesignation, designationDisplayName, UnitEnum.None);
                                    
                                    var function1 = neutralFileProject.Network.Functions.Function.FirstOrDefault(function => function.Components.Contains(currentCircuitBreakerComponent.Id));
                                    if (function1 != null)
                                    {                     
                                        var generalIkmin = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK1Min);
                                        // Short-circuit currents are read in amperes and stored in
                                        // kA with two decimals: an IK1Min of 15678 becomes 15.68.
                                        // IK1Min feeds Ikmin, IK3Max feeds Ikmax and If feeds Ief.
                                        // The same conversion is repeated in the cable, fuse, BTS,
                                        // busbar and load branches.
                                        generalIkmin = Math.Round(generalIkmin / 1000, 2);
                                        currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmin, generalIkmin.ToString(), UnitEnum.KA);

                                        var generalIkmax = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK3Max);
                                        generalIkmax = Math.Round(generalIkmax / 1000, 2);
                                        currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmax, generalIkmax.ToString(), UnitEnum.KA);

                                        var generalIef = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.If);
                                        generalIef = Math.Round(generalIef / 1000, 2);
                                        currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.GeneralIef, generalIef.ToString(), UnitEnum.KA);
                                    }

                                    var cbRange = EnumHelper.ToStringUsingXmlEnumAttribute(((ProductPackProductCircuitBreaker)product).CircuitBreaker.Range);
                                    var cbRangeName = ((ProductPackProductCircuitBreaker)product).CircuitBreaker.RangeDisplayName;
                                    // The range is stored from the display name.
                                    currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.CircuitBreakerRange, cbRangeName, UnitEnum.None);
                                    var cbTi = ((ProductPackProductCircuitBreaker)product).CircuitBreaker.Settings.Ti;
                                    // Ti is text in the file (invariant culture); a number is stored in the
                                    // current culture like the other values, which are read back in it.
                                    if (double.TryParse(cbTi, NumberStyles.Float, CultureInfo.InvariantCulture, out double cbTiValue)) cbTi = cbTiValue.ToString();
                                    currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.CircuitBreakerTi, cbTi.ToString(), UnitEnum.None);
                                    // The switched pole count is stored as the enum's XML
                                    // attribute text, while the protected pole count below uses
                                    // plain ToString.
                                    var cbpoleNb = EnumHelper.ToStringUsingXmlEnumAttribute(((ProductPackProductCircuitBreaker)product).CircuitBreaker.SwitchedPoleCount);
                                    currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.CircuitBreakerNumberOfPole, cbpoleNb, UnitEnum.None);
                                    var cbProtectedPole = ((ProductPackProductCircuitBreaker)product).CircuitBreaker.ProtectedPoleCount.ToString();
                                    currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.CircuitBreakerNumberOfProtectedPole, cbProtectedPole, UnitEnum.None);
                                    // The rating is stored as the breaker's In, tagged A.
                                    var cbInRating = ((ProductPackProductCircuitBreaker)product).CircuitBreaker.Rating.ToString();
                                    currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.CircuitBreakerIn, cbInRating, UnitEnum.A);
                                    var cbTripUnit = EnumHelper.ToStringUsingXmlEnumAttribute(((ProductPackProductCircuitBreaker)product).TripUnit.Designation);
                                    var cbTripUnitName = ((ProductPackProductCircuitBreaker)product).TripUnit.DesignationDisplayName;
                                    // The trip unit's display name is stored as the breaker curve.
                                    currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.CircuitBreakerCurve, cbTripUnitName, UnitEnum.None);
                                    
                                    // Setting names are mapped onto property keys as follows: Ild
                                    // is stored as Ir and Tld as Tr; Isd and Tsd keep their names;
                                    // Iid is stored as Li. Currents are tagged A and times S.
                                    var cbIldThermalOverloadThreshold = ((ProductPackProductCircuitBreaker)product).CircuitBreaker.Settings.Ild.ToString();
                                    currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.CircuitBreakerIr, cbIldThermalOverloadThreshold, UnitEnum.A);
                                    var cbTldThermalOverloadThresholdTime = ((ProductPackProductCircuitBreaker)product).CircuitBreaker.Settings.Tld.ToString();
                                    currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.CircuitBreakerTr, cbTldThermalOverloadThresholdTime, UnitEnum.S);
                                    var cbIsdShortTimeCurrentThreshold = ((ProductPackProductCircuitBreaker)product).CircuitBreaker.Settings.Isd.ToString();
                                    currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.CircuitBreakerIsd, cbIsdShortTimeCurrentThreshold, UnitEnum.A);
                                    var cbTsdShortTimeThreshold = ((ProductPackProductCircuitBreaker)product).CircuitBreaker.Settings.Tsd.ToString();
                                    currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.CircuitBreakerTsd, cbTsdShortTimeThreshold, UnitEnum.S);
                                    var cbIidInstantaneousShortCircuitCurrent = ((ProductPackProductCircuitBreaker)product).CircuitBreaker.Settings.Iid.ToString();
                                    currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.CircuitBreakerLi, cbIidInstantaneousShortCircuitCurrent, UnitEnum.A);

                                    // Residual current data is optional. This inner try keeps the
                                    // breaker and every property already written if reading the
                                    // RCD throws, and properties set before the failure remain.
                                    try
                                    {
                                        var rcd = ((ProductPackProductCircuitBreaker)product).ResidualCurrentDevice;
                                        // The Specified flag follows the XmlSerializer pattern for
                                        // optional value elements: the four RCD properties are
                                        // written only when Class was present in the XML.
                                        if (rcd != null && rcd.ClassSpecified)
                                        {
                                            currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.RcdDesignation, EnumHelper.ToStringUsingXmlEnumAttribute(rcd.Designation), UnitEnum.None);
                                            currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.RcdClass, EnumHelper.ToStringUsingXmlEnumAttribute(rcd.Class), UnitEnum.None);
                                            currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.RcdIDeltaN, rcd.Settings.Se.ToString(), UnitEnum.A);
                                            currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.RcdDeltaT, rcd.Settings.Tp.ToString(), UnitEnum.S);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // we are ok with this
                                    }
                                }
                                // Surge arrester products. Properties are written first and the
                                // component is added to the list afterwards.
                                if (product.GetType() == typeof(ProductPackProductSurgeArrester))
                                {
                                    flag = true;
                                    var surgeArrester = (ProductPackProductSurgeArrester)product;
                                    var surgeArresterComponent = new Component(id, ComponentTypeEnum.SurgeProtection);

                                    // Manufacturer, range, designation, type of SPD and
                                    // disconnector implementation are stored as enum XML attribute
                                    // text. The display names and the polarity are stored as
                                    // given.
                                    var manufacturer = EnumHelper.ToStringUsingXmlEnumAttribute(surgeArrester.SurgeArrester.Manufacturer);
                                    surgeArresterComponent.SetComponentProperty(PropertyNameEnum.SpdManufacturer, manufacturer, UnitEnum.None);
                                    var range = EnumHelper.ToStringUsingXmlEnumAttribute(surgeArrester.SurgeArrester.Range);
                                    surgeArresterComponent.SetComponentProperty(PropertyNameEnum.SpdRange, range, UnitEnum.None);
                                    var designation = EnumHelper.ToStringUsingXmlEnumAttribute(surgeArrester.SurgeArrester.Designation);
                                    surgeArresterComponent.SetComponentProperty(PropertyNameEnum.SpdDesignation, designation, UnitEnum.None);
                                    var rangeDisplayName = surgeArrester.SurgeArrester.RangeDisplayName;
                                    surgeArresterComponent.SetComponentProperty(PropertyNameEnum.SpdRangeDisplayName, rangeDisplayName, UnitEnum.None);
                                    var designationDisplayName = surgeArrester.SurgeArrester.DesignationDisplayName;
                                    surgeArresterComponent.SetComponentProperty(PropertyNameEnum.SpdDesignationDisplayName, designationDisplayName, UnitEnum.None);
                                    // Un is tagged V; Imax and Isc are tagged A.
                                    var un = surgeArrester.SurgeArrester.Un.ToString();
                                    surgeArresterComponent.SetComponentProperty(PropertyNameEnum.SpdUn, un, UnitEnum.V);
                                    var imax = surgeArrester.SurgeArrester.Imax.ToString();
                                    surgeArresterComponent.SetComponentProperty(PropertyNameEnum.SpdImax, imax, UnitEnum.A);
                                    var isc = surgeArrester.SurgeArrester.Isc.ToString();
                                    surgeArresterComponent.SetComponentProperty(PropertyNameEnum.SpdIsc, isc, UnitEnum.A);
                                    var typeOfSPDToString = EnumHelper.ToStringUsingXmlEnumAttribute(surgeArrester.SurgeArrester.TypeOfSPD);
                                    surgeArresterComponent.SetComponentProperty(PropertyNameEnum.TypeOfSPD, typeOfSPDToString, UnitEnum.None);
                                    var disconnectorImplementation = EnumHelper.ToStringUsingXmlEnumAttribute(surgeArrester.SurgeArrester.DisconnectorImplementation);
                                    surgeArresterComponent.SetComponentProperty(PropertyNameEnum.SpdDisconnectorImplementation, disconnectorImplementation, UnitEnum.None);
                                    var polarity = surgeArrester.SurgeArrester.Polarity;
                                    surgeArresterComponent.SetComponentProperty(PropertyNameEnum.SpdPolarity, polarity, UnitEnum.None);

                                    surgeArresterComponent.SetComponentNameProperty(device.FunctionalName);
                                    components.Add(surgeArresterComponent);

                                    // Optional RCD data, read the same way as for breakers.
                                    try
                                    {
                                        var rcd = surgeArrester.ResidualCurrentDevice;
                                        if (rcd != null && rcd.ClassSpecified)
                                        {
                                            surgeArresterComponent.SetComponentProperty(PropertyNameEnum.RcdDesignation, EnumHelper.ToStringUsingXmlEnumAttribute(rcd.Designation), UnitEnum.None);
                                            surgeArresterComponent.SetComponentProperty(PropertyNameEnum.RcdClass, EnumHelper.ToStringUsingXmlEnumAttribute(rcd.Class), UnitEnum.None);
                                            surgeArresterComponent.SetComponentProperty(PropertyNameEnum.RcdIDeltaN, rcd.Settings.Se.ToString(), UnitEnum.A);
                                            surgeArresterComponent.SetComponentProperty(PropertyNameEnum.RcdDeltaT, rcd.Settings.Tp.ToString(), UnitEnum.S);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // we are ok with this
                                    }
                                }
                                // From here on the product's type is found by casting. A wrong
                                // cast throws InvalidCastException, which the catch swallows while
                                // the flag stays false, so control moves to the next branch.
                                // Anything that throws after the flag is set leaves the component
                                // in the list with only the properties written so far.
                                if (!flag)
                                {
                                    try
                                    {
                                        // The cast comes first, so a non-cable product fails
                                        // before anything is created.
                                        var cable = ((ProductPackProductCable)product).Cable;

                                        flag = true;
                                        Component currentCableComponent = new Component(id, ComponentTypeEnum.Cable);
                                        components.Add(currentCableComponent);
                                        currentCableComponent.SetComponentNameProperty(device.FunctionalName);

                                        // Conductor text is the count, an "x", then the
                                        // cross-section, tagged mm2. For example, 3 conductors of
                                        // 95 give "3x95".
                                        var cablePen = cable.PEN.ConductorCount + "x" + cable.PEN.ConductorCrossSection;
                                        currentCableComponent.SetComponentProperty(PropertyNameEnum.CablePEN, cablePen, UnitEnum.mm2);
                                        var cablePhase = cable.Phase.ConductorCount + "x" + cable.Phase.ConductorCrossSection;
                                        currentCableComponent.SetComponentProperty(PropertyNameEnum.CablePhase, cablePhase, UnitEnum.mm2);
                                        var cableNeutral = cable.Neutral.ConductorCount + "x" + cable.Neutral.ConductorCrossSection;
                                        currentCableComponent.SetComponentProperty(PropertyNameEnum.CableNeutral, cableNeutral, UnitEnum.mm2);
                                        var cablePe = cable.PE.ConductorCount + "x" + cable.PE.ConductorCrossSection;
                                        currentCableComponent.SetComponentProperty(PropertyNameEnum.CablePE, cablePe, UnitEnum.mm2);
                                        // Insulation is stored as plain enum text.
                                        var cableInsulation = cable.Insulation.ToString();
                                        currentCableComponent.SetComponentProperty(PropertyNameEnum.CableInsulation, cableInsulation, UnitEnum.None);
                                        // Network component with the device's first id, the same
                                        // one GetComponentById returned. It supplies the
                                        // installation method, terminal data, length and the
                                        // conductor-core overrides.
                                        var ecMatch = neutralFileProject.Network.Components.Component.FirstOrDefault(component => (component.id == device.Components.FirstOrDefault()));
                                        if (ecMatch != null)
                                        {
                                            // The transmission item must be a cable item; for any
                                            // other item type the cast throws and the catch ends
                                            // the branch.
                                            var cableComponent = (ElectricalComponent_Cable)ecMatch.TransmissionComponent.Item;


                                            var method = cableComponent.Properties.InstallationMethod.InstallationMethodNumber;
                                            currentCableComponent.SetComponentProperty(PropertyNameEnum.CableInstalationMethodNumber, method, UnitEnum.None);
                                            var references = cableComponent.Properties.InstallationMethod.ReferenceMethod;
                                            currentCableComponent.SetComponentProperty(PropertyNameEnum.CableReferenceMethod, references, UnitEnum.None);
                                            // The first terminal supplies polarity (as XML enum
                                            // text) and voltage; when there is none, both are left
                                            // unset.
                                            var terminal = ecMatch.Terminals.Terminal.FirstOrDefault();

                                            if (terminal != null)
                                            {
                                                currentCableComponent.SetComponentProperty(PropertyNameEnum.Polarity, EnumHelper.ToStringUsingXmlEnumAttribute(terminal.Polarity), UnitEnum.None);
                                                currentCableComponent.SetComponentProperty(PropertyNameEnum.Voltage, terminal.Voltage.ToString(), UnitEnum.V);
                                            }
                                            // Length is stored tagged m.
                                            currentCableComponent.SetComponentProperty(PropertyNameEnum.CableLength, cableComponent.Properties.Length.ToString(), UnitEnum.m);
                                        }

                                        // Each conductor core prefers the network component's
                                        // value when its Specified flag is set, and otherwise
                                        // falls back to the product's conductor. Both go through
                                        // ToShortConductorCoreString; the two overloads match the
                                        // two enum types involved.
                                        if (ecMatch != null && ecMatch.TransmissionComponent.Properties.NeutralConductorCoreSpecified)
                                        {
                                            currentCableComponent.SetComponentProperty(PropertyNameEnum.CableNeutralCore, ToShortConductorCoreString(ecMatch.TransmissionComponent.Properties.NeutralConductorCore), UnitEnum.None);
                                        }
                                        else
                                        {
                                            currentCableComponent.SetComponentProperty(PropertyNameEnum.CableNeutralCore, ToShortConductorCoreString(cable.Neutral.ConductorCore), UnitEnum.None);
                                        }

                                        if (ecMatch != null && ecMatch.TransmissionComponent.Properties.PEConductorCoreSpecified)
                                        {
                                            currentCableComponent.SetComponentProperty(PropertyNameEnum.CablePECore, ToShortConductorCoreString(ecMatch.TransmissionComponent.Properties.PEConductorCore), UnitEnum.None);
                                        }
                                        else
                                        {
                                            currentCableComponent.SetComponentProperty(PropertyNameEnum.CablePECore, ToShortConductorCoreString(cable.PE.ConductorCore), UnitEnum.None);
                                        }

                                        if (ecMatch != null && ecMatch.TransmissionComponent.Properties.PhaseConductorCoreSpecified)
                                        {
                                            currentCableComponent.SetComponentProperty(PropertyNameEnum.CablePhaseCore, ToShortConductorCoreString(ecMatch.TransmissionComponent.Properties.PhaseConductorCore), UnitEnum.None);
                                        }
                                        else
                                        {
                                            currentCableComponent.SetComponentProperty(PropertyNameEnum.CablePhaseCore, ToShortConductorCoreString(cable.Phase.ConductorCore), UnitEnum.None);
                                        }



                                        // DeltaUMax is formatted with two decimals in the current
                                        // culture, so 2.5 becomes "2.50". It is stored only when
                                        // the network component flags it as specified.
                                        if (ecMatch != null && ecMatch.TransmissionComponent.Properties.DeltaUMaxSpecified)
                                        {
                                            double cDeltaUMax = Convert.ToDouble(ecMatch.TransmissionComponent.Properties.DeltaUMax);
                                            cDeltaUMax = Math.Round(cDeltaUMax, 2);
                                            string cDeltaUMaxStr = String.Format("{0:0.00}", cDeltaUMax);
                                            currentCableComponent.SetComponentProperty(PropertyNameEnum.GeneralDeltaU, cDeltaUMaxStr, UnitEnum.Percent);
                                        }

                                        // Both blocks below read the first function listing this
                                        // cable id, and the first exploitation mode of that
                                        // function.
                                        var cableFunction = neutralFileProject.Network.Functions.Function.FirstOrDefault(function => function.Components.Contains(currentCableComponent.Id));
                                        if (cableFunction != null)
                                        {
                                            var cableIb = Convert.ToDouble(cableFunction.ExploitationModes.Properties.FirstOrDefault().CurrentDemand.ThreePhases);
                                            // Ib is the three-phase current demand, rounded to two
                                            // decimals and tagged A.
                                            currentCableComponent.SetComponentProperty(PropertyNameEnum.CableIb, Math.Round(cableIb, 2).ToString(), UnitEnum.A);

                                            var generalIkmin = Convert.ToDouble(cableFunction.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK1Min);
                                            generalIkmin = Math.Round(generalIkmin / 1000, 2);
                                            currentCableComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmin, generalIkmin.ToString(), UnitEnum.KA);

                                            var generalIkmax = Convert.ToDouble(cableFunction.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK3Max);
                                            generalIkmax = Math.Round(generalIkmax / 1000, 2);
                                            currentCableComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmax, generalIkmax.ToString(), UnitEnum.KA);

                                            var generalIef = Convert.ToDouble(cableFunction.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.If);
                                            generalIef = Math.Round(generalIef / 1000, 2);
                                            currentCableComponent.SetComponentProperty(PropertyNameEnum.GeneralIef, generalIef.ToString(), UnitEnum.KA);
                                        }

                                        // Single-phase drops. Presence is tested per phase on
                                        // InnerVoltageDrop, while the value comes from
                                        // CumulatedVoltageDrop of the same phase. All three write
                                        // the same property, checked in phase order 1, 2, 3, so a
                                        // later phase is written after an earlier one.
                                        if (cableFunction != null)
                                        {
                                            if (cableFunction.ExploitationModes.Properties.FirstOrDefault().InnerVoltageDrop.Phase1NeutralSpecified)
                                            {
                                                var func_deltaU = Convert.ToDouble(cableFunction.ExploitationModes.Properties.FirstOrDefault().CumulatedVoltageDrop.Phase1Neutral);
                                                func_deltaU = Math.Round(func_deltaU, 3);
                                                currentCableComponent.SetComponentProperty(PropertyNameEnum.GeneralDeltaUSinglePhase, func_deltaU.ToString(), UnitEnum.Percent);
                                            }

                                            if (cableFunction.ExploitationModes.Properties.FirstOrDefault().InnerVoltageDrop.Phase2NeutralSpecified)
                                            {
                                                var func_deltaU = Convert.ToDouble(cableFunction.ExploitationModes.Properties.FirstOrDefault().CumulatedVoltageDrop.Phase2Neutral);
                                                func_deltaU = Math.Round(func_deltaU, 3);
                                                currentCableComponent.SetComponentProperty(PropertyNameEnum.GeneralDeltaUSinglePhase, func_deltaU.ToString(), UnitEnum.Percent);
                                            }

                                            if (cableFunction.ExploitationModes.Properties.FirstOrDefault().InnerVoltageDrop.Phase3NeutralSpecified)
                                            {
                                                var func_deltaU = Convert.ToDouble(cableFunction.ExploitationModes.Properties.FirstOrDefault().CumulatedVoltageDrop.Phase3Neutral);
                                                func_deltaU = Math.Round(func_deltaU, 3);
                                                currentCableComponent.SetComponentProperty(PropertyNameEnum.GeneralDeltaUSinglePhase, func_deltaU.ToString(), UnitEnum.Percent);
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // we are ok with this
                                    }
                                }

                                // Busway products. The component kind is decided by the matching
                                // network component: a transmission item gives BTSTransmission,
                                // otherwise a distribution item gives BTSDistribution.
                                if (!flag)
                                {
                                    try
                                    {
                                        var bts = ((ProductPackProductBTS)product).BTS;
                                        Component currentBuswayComponent = null;
                                        // Scans every network component for the device's first id.
                                        // If several match, the last one decides the kind.
                                        foreach (var testedTransmissionComponent in neutralFileProject.Network.Components.Component)
                                        {
                                            if (testedTransmissionComponent.id == device.Components[0])
                                            {
                                                if (testedTransmissionComponent.TransmissionComponent.Item != null)
                                                {
                                                    currentBuswayComponent = new Component(id, ComponentTypeEnum.BTSTransmission);
                                                }
                                                else if (testedTransmissionComponent.DistributionComponent.Item != null)
                                                {
                                                    currentBuswayComponent = new Component(id, ComponentTypeEnum.BTSDistribution);
                                                }
                                            }
                                        }
                                        flag = true;
                                        components.Add(currentBuswayComponent);
                                        currentBuswayComponent.SetComponentNameProperty(device.FunctionalName);

                                        var btsFunction = neutralFileProject.Network.Functions.Function.FirstOrDefault(function => function.Components.Contains(currentBuswayComponent.Id));
                                        // Voltage drop and short-circuit values come from the
                                        // first function listing this id, as in the other
                                        // branches.
                                        if (btsFunction != null)
                                        {
                                            var deltaU = Convert.ToDouble(btsFunction.ExploitationModes.Properties.FirstOrDefault().CumulatedVoltageDrop.ThreePhases);
                                            deltaU = Math.Round(deltaU, 3);
                                            currentBuswayComponent.SetComponentProperty(PropertyNameEnum.GeneralDeltaU, deltaU.ToString(), UnitEnum.Percent);

                                            var generalIkmin = Convert.ToDouble(btsFunction.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK1Min);
                                            generalIkmin = Math.Round(generalIkmin / 1000, 2);
                                            currentBuswayComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmin, generalIkmin.ToString(), UnitEnum.KA);

                                            var generalIkmax = Convert.ToDouble(btsFunction.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK3Max);
                                            generalIkmax = Math.Round(generalIkmax / 1000, 2);
                                            currentBuswayComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmax, generalIkmax.ToString(), UnitEnum.KA);

                                            var generalIef = Convert.ToDouble(btsFunction.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.If);
                                            generalIef = Math.Round(generalIef / 1000, 2);
                                            currentBuswayComponent.SetComponentProperty(PropertyNameEnum.GeneralIef, generalIef.ToString(), UnitEnum.KA);
                                        }

                                        // The designation prefers the enum's XML attribute text
                                        // and falls back to the display name when that text is
                                        // empty.
                                        var btsDesignation = string.Empty;
                                        btsDesignation = EnumHelper.ToStringUsingXmlEnumAttribute(bts.Designation);
                                        if (string.IsNullOrEmpty(btsDesignation))
                                        {
                                            btsDesignation = bts.DesignationDisplayName;
                                        }
                                        currentBuswayComponent.SetComponentProperty(PropertyNameEnum.BuswayDesignation, btsDesignation, UnitEnum.None);
                                        var btsConstitution = string.Empty;
                                        btsConstitution = bts.BtsConstitution.ToString();
                                        if (string.IsNullOrEmpty(btsConstitution))
                                        {
                                            btsConstitution = bts.BtsConstitution;
                                        }
                                        currentBuswayComponent.SetComponentProperty(PropertyNameEnum.BuswayConstitution, btsConstitution, UnitEnum.None);
                                    }
                                    catch (Exception e)
                                    {
                                        // we are ok with this
                                    }
                                }

                                // Fuse combination units. Both fuse and carrier are read before
                                // anything is created, so any other product type fails the cast
                                // here.
                                if (!flag)
                                {
                                    try
                                    {
                                        var fuse = ((ProductPackProductFuseCombinationUnit)product).Fuse;
                                        var fuseCarrier = ((ProductPackProductFuseCombinationUnit)product).FuseCarrier;
                                        flag = true;
                                        Component currentFuseComponent = new Component(id, ComponentTypeEnum.Fuse);
                                        components.Add(currentFuseComponent);
                                        currentFuseComponent.SetComponentNameProperty(device.FunctionalName);

                                        if (device.FunctionalName.Contains("bis"))
                                        {
                                            var function = neutralFileProject.Network.Functions.Function.FirstOrDefault(scopedFunction => scopedFunction.Components.Contains(currentFuseComponent.Id));
                                            var func_deltaU = Convert.ToDouble(function.ExploitationModes.Properties.FirstOrDefault().CumulatedVoltageDrop.ThreePhases);
                                            func_deltaU = Math.Round(func_deltaU, 3);
                                            currentFuseComponent.SetComponentProperty(PropertyNameEnum.GeneralDeltaU, func_deltaU.ToString(), UnitEnum.Percent);
                                        }

                                        // FuseStandard uses the XML attribute text of
                                        // FuseTechnology, while FuseTechnology below uses plain
                                        // enum ToString. The two properties may therefore hold
                                        // different spellings of one value.
                                        var fuseStandard = EnumHelper.ToStringUsingXmlEnumAttribute(fuse.FuseTechnology);
                                        currentFuseComponent.SetComponentProperty(PropertyNameEnum.FuseStandard, fuseStandard, UnitEnum.None);
                                        var fuseDesignation = fuseCarrier.DesignationDisplayName;
                                        // The carrier's display name is stored as the fuse
                                        // designation.
                                        currentFuseComponent.SetComponentProperty(PropertyNameEnum.FuseDesignation, fuseDesignation, UnitEnum.None);

                                        var ffunction = neutralFileProject.Network.Functions.Function.FirstOrDefault(function => function.Components.Contains(currentFuseComponent.Id));
                                        if (ffunction != null)
                                        {
                                            var generalIkmin = Convert.ToDouble(ffunction.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK1Min);
                                            generalIkmin = Math.Round(generalIkmin / 1000, 2);
                                            currentFuseComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmin, generalIkmin.ToString(), UnitEnum.KA);

                                            var generalIkmax = Convert.ToDouble(ffunction.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK3Max);
                                            generalIkmax = Math.Round(generalIkmax / 1000, 2);
                                            currentFuseComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmax, generalIkmax.ToString(), UnitEnum.KA);

                                            var generalIef = Convert.ToDouble(ffunction.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.If);
                                            generalIef = Math.Round(generalIef / 1000, 2);
                                            currentFuseComponent.SetComponentProperty(PropertyNameEnum.GeneralIef, generalIef.ToString(), UnitEnum.KA);
                                        }

                                        // Size, type and switched pole count are stored as enum
                                        // XML attribute text.
                                        var fuseSizes = EnumHelper.ToStringUsingXmlEnumAttribute(fuse.FuseSize);
                                        currentFuseComponent.SetComponentProperty(PropertyNameEnum.FuseSize, fuseSizes, UnitEnum.None);
                                        var fuseType = EnumHelper.ToStringUsingXmlEnumAttribute(fuse.FuseType);
                                        currentFuseComponent.SetComponentProperty(PropertyNameEnum.FuseType, fuseType, UnitEnum.None);
                                        var fuseCarrierPolesSwitchedCount = EnumHelper.ToStringUsingXmlEnumAttribute(fuseCarrier.SwitchedPoleCount);
                                        currentFuseComponent.SetComponentProperty(PropertyNameEnum.FuseNumberOfPole, fuseCarrierPolesSwitchedCount, UnitEnum.None);
                                        var fuseRating = fuse.Rating.ToString();
                                        currentFuseComponent.SetComponentProperty(PropertyNameEnum.FuseIn, fuseRating, UnitEnum.A);
                                        var fuseTechnology = fuse.FuseTechnology.ToString();
                                        currentFuseComponent.SetComponentProperty(PropertyNameEnum.FuseTechnology, fuseTechnology, UnitEnum.None);
                                        // Carrier designation and pole counts are stored only when
                                        // the carrier has a non-empty display name.
                                        if (!string.IsNullOrEmpty(fuseCarrier.DesignationDisplayName))
                                        {
                                            var carrierDesignation = fuseCarrier.Designation.ToString();
                                            currentFuseComponent.SetComponentProperty(PropertyNameEnum.FuseCarrierDesignation, carrierDesignation, UnitEnum.None);
                                            var carrierSwitchPoleCount = fuseCarrier.SwitchedPoleCount.ToString();
                                            currentFuseComponent.SetComponentProperty(PropertyNameEnum.FuseCarrierNumberOfPole, carrierSwitchPoleCount, UnitEnum.None);
                                            var carrierProtectedPoleCount = fuseCarrier.ProtectedPoleCount.ToString();
                                            currentFuseComponent.SetComponentProperty(PropertyNameEnum.FuseCarrierNumberOfProtectedPole, carrierProtectedPoleCount, UnitEnum.None);
                                        }
                                        // The fuse rating is written twice, as In and as the phase
                                        // rating, both tagged A.
                                        var fusePhaseRating = fuse.Rating.ToString();
                                        currentFuseComponent.SetComponentProperty(PropertyNameEnum.FusePhaseRating, fusePhaseRating, UnitEnum.A);

                                        try
                                        {
                                            var rcd = ((ProductPackProductCircuitBreaker)product).ResidualCurrentDevice;
                                            if (rcd != null && rcd.ClassSpecified)
                                            {
                                                currentFuseComponent.SetComponentProperty(PropertyNameEnum.RcdDesignation, EnumHelper.ToStringUsingXmlEnumAttribute(rcd.Designation), UnitEnum.None);
                                                currentFuseComponent.SetComponentProperty(PropertyNameEnum.RcdClass, EnumHelper.ToStringUsingXmlEnumAttribute(rcd.Class), UnitEnum.None);
                                                currentFuseComponent.SetComponentProperty(PropertyNameEnum.RcdIDeltaN, rcd.Settings.Se.ToString(), UnitEnum.A);
                                                currentFuseComponent.SetComponentProperty(PropertyNameEnum.RcdDeltaT, rcd.Settings.Tp.ToString(), UnitEnum.S);
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // we are ok with this
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // we are ok with this
                                    }
                                }

                                // Contactor products. A Contactor component is added for the
                                // device, but the contactor designation is written onto previous:
                                // the component that was last in the list just before this one was
                                // added.
                                if (!flag)
                                {
                                    try
                                    {
                                        var contactor = ((ProductPackProductContactor)product).Contactor;
                                        flag = true;
                                        var previous = components.Last();
                                        Component currentContactorComponent = new Component(id, ComponentTypeEnum.Contactor);
                                        components.Add(currentContactorComponent);
                                        currentContactorComponent.SetComponentNameProperty(device.FunctionalName);
                                        var contactorDesignation = EnumHelper.ToStringUsingXmlEnumAttribute(contactor.Designation);
                                        previous.SetComponentProperty(PropertyNameEnum.ContactorDesignation, contactorDesignation, UnitEnum.None);
                                    }
                                    catch (Exception e)
                                    {
                                        // we are ok with this
                                    }
                                }

                                // Transformer products, created as MVTransformer and possibly
                                // switched to LVTransformer by their converter function.
                                if (!flag)
                                {
                                    try
                                    {
                                        var transformer = ((ProductPackProductTransformer)product).Transformer;
                                        flag = true;
                                        Component currentTransformerComponent = new Component(id, ComponentTypeEnum.MVTransformer);
                                        components.Add(currentTransformerComponent);

                                        // The transformer stays MVTransformer unless its converter
                                        // function is LV/LV.
                                        var transfoFunction = neutralFileProject.Network.Functions.Function.FirstOrDefault(function => function.Components.Contains(currentReadingComponent.id) && function.ConverterFunction.TypeSpecified);
                                        if (transfoFunction != null)
                                        {
                                            if (transfoFunction.ConverterFunction.Type == ElectricalFunction_ConverterType.TransformerMVLV)
                                            {
                                                currentTransformerComponent.Type = ComponentTypeEnum.MVTransformer;
                                            }
                                            if (transfoFunction.ConverterFunction.Type == ElectricalFunction_ConverterType.TransformerLVLV)
                                            {
                                                currentTransformerComponent.Type = ComponentTypeEnum.LVTransformer;
                                            }
                                        }


                                        currentTransformerComponent.SetComponentNameProperty(device.FunctionalName);
                                        // The range is stored as enum XML text. Sr is tagged VA;
                                        // the input and usage output voltages are tagged V.
                                        var transfoRange = EnumHelper.ToStringUsingXmlEnumAttribute(transformer.Range);
                                        currentTransformerComponent.SetComponentProperty(PropertyNameEnum.TransformerRange, transfoRange, UnitEnum.None);
                                        var transfoSr = transformer.Sr.ToString();
                                        currentTransformerComponent.SetComponentProperty(PropertyNameEnum.TransformerSrT, transfoSr, UnitEnum.VA);
                                        var transfoInputVoltage = transformer.InputVoltage.ToString();
                                        currentTransformerComponent.SetComponentProperty(PropertyNameEnum.TransformerAssignedVoltage, transfoInputVoltage, UnitEnum.V);
                                        var transfoUsageOutputVoltage = transformer.UsageOutputVoltage.ToString();
                                        currentTransformerComponent.SetComponentProperty(PropertyNameEnum.TransformerUrT2, transfoUsageOutputVoltage, UnitEnum.V);

                                        // Network component with the device's first id, used for
                                        // the short-circuit voltage and the earthing arrangement.
                                        var ecMatchTransfo = neutralFileProject.Network.Components.Component.FirstOrDefault(component => (component.id == device.Components.FirstOrDefault()));
                                        if (ecMatchTransfo != null)
                                        {
                                            try
                                            {
                                                // Only an MV/LV transformer item carries the
                                                // short-circuit voltage read here. Any other item
                                                // type makes the cast throw, and the inner catch
                                                // skips the step.
                                                var sourceComponent = (ElectricalComponent_MvLvTransformer)ecMatchTransfo.SourceComponent.Item;
                                                if (sourceComponent != null)
                                                {
                                                    if (sourceComponent.Properties.ShortCircuitVoltageSpecified)
                                                    {
                                                        var transfoShortCircuitVoltage = sourceComponent.Properties.ShortCircuitVoltage.ToString();
                                                        // Stored as a percent, and only when the optional
                                                        // value was present in the XML.
                                                        currentTransformerComponent.SetComponentProperty(PropertyNameEnum.TransformerShortCircuitVoltage, transfoShortCircuitVoltage, UnitEnum.Percent);
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                                var sourceComponent = (ElectricalComponent_LvLvTransformer)ecMatchTransfo.SourceComponent.Item;
                                            }

                                            // The system earthing management of the last terminal
                                            // is stored as SEA.
                                            var terminal = ecMatchTransfo.Terminals.Terminal.Last();
                                            if (terminal != null)
                                            {
                                                currentTransformerComponent.SetComponentProperty(PropertyNameEnum.SEA, EnumHelper.ToStringUsingXmlEnumAttribute(terminal.SystemEarthingManagement), UnitEnum.None);
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // we are ok with this
                                    }
                                }

                                // Switch products.
                                if (!flag)
                                {
                                    try
                                    {
                                        var switchItem = ((ProductPackProductSwitch)product).Switch;

                                        flag = true;
                                        Component currentSwitchComponent = new Component(id, ComponentTypeEnum.Switch);
                                        components.Add(currentSwitchComponent);
                                        currentSwitchComponent.SetComponentNameProperty(device.FunctionalName);

                                        currentSwitchComponent.SetComponentProperty(PropertyNameEnum.SwitchIn, switchItem.Rating.ToString(), UnitEnum.A);

                                        var range = EnumHelper.ToStringUsingXmlEnumAttribute(switchItem.Range);
                                        currentSwitchComponent.SetComponentProperty(PropertyNameEnum.SwitchIn, range, UnitEnum.None);
                                        var poleCount = EnumHelper.ToStringUsingXmlEnumAttribute(switchItem.SwitchedPoleCount);
                                        currentSwitchComponent.SetComponentProperty(PropertyNameEnum.SwitchNumberOfPole, poleCount, UnitEnum.None);
                                        var designation = switchItem.DesignationDisplayName;
                                        currentSwitchComponent.SetComponentProperty(PropertyNameEnum.SwitchDesignation, designation, UnitEnum.None);
                                        var rangeDisplayName = switchItem.RangeDisplayName;
                                        currentSwitchComponent.SetComponentProperty(PropertyNameEnum.SwitchRange, rangeDisplayName, UnitEnum.None);
                                        var rating = switchItem.Rating.ToString();
                                        currentSwitchComponent.SetComponentProperty(PropertyNameEnum.SwitchRating, rating, UnitEnum.A);
                                        var swPoleCount = EnumHelper.ToStringUsingXmlEnumAttribute(switchItem.SwitchedPoleCount);
                                        // Takes the first run of digits from the pole count text:
                                        // an input like "3P" gives "3". When there is no digit,
                                        // the stored value is empty.
                                        var swPoleValue = Regex.Match(swPoleCount, @"\d+").Value;
                                        currentSwitchComponent.SetComponentProperty(PropertyNameEnum.SwitchPoles, swPoleValue, UnitEnum.None);
                                        // BreakVisible, Icm and Icw are stored as ToString text;
                                        // Icm and Icw are tagged A.
                                        var breakVisible = switchItem.BreakVisible.ToString();
                                        currentSwitchComponent.SetComponentProperty(PropertyNameEnum.SwitchBreakVisible, breakVisible, UnitEnum.None);
                                        var icm = switchItem.Icm.ToString();
                                        currentSwitchComponent.SetComponentProperty(PropertyNameEnum.SwitchIcm, icm, UnitEnum.A);
                                        var icw = switchItem.Icw.ToString();
                                        currentSwitchComponent.SetComponentProperty(PropertyNameEnum.SwitchIcw, icw, UnitEnum.A);

                                        // Optional RCD data, guarded the same way as in the
                                        // breaker branch.
                                        try
                                        {
                                            var rcd = ((ProductPackProductSwitch)product).ResidualCurrentDevice;
                                            if (rcd != null && rcd.ClassSpecified)
                                            {
                                                currentSwitchComponent.SetComponentProperty(PropertyNameEnum.RcdDesignation, EnumHelper.ToStringUsingXmlEnumAttribute(rcd.Designation), UnitEnum.None);
                                                currentSwitchComponent.SetComponentProperty(PropertyNameEnum.RcdClass, EnumHelper.ToStringUsingXmlEnumAttribute(rcd.Class), UnitEnum.None);
                                                currentSwitchComponent.SetComponentProperty(PropertyNameEnum.RcdIDeltaN, rcd.Settings.Se.ToString(), UnitEnum.A);
                                                currentSwitchComponent.SetComponentProperty(PropertyNameEnum.RcdDeltaT, rcd.Settings.Tp.ToString(), UnitEnum.S);
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // we are ok with this
                                        }

                                        // The voltage drop is read last. When no function lists
                                        // the switch, only this step is lost, because everything
                                        // above is already stored.
                                        var switchFunction = neutralFileProject.Network.Functions.Function.FirstOrDefault(function => function.Components.Contains(currentSwitchComponent.Id));
                                        var swDeltaU = Convert.ToDouble(switchFunction.ExploitationModes.Properties.FirstOrDefault().CumulatedVoltageDrop.ThreePhases);
                                        swDeltaU = Math.Round(swDeltaU, 3);
                                        currentSwitchComponent.SetComponentProperty(PropertyNameEnum.GeneralDeltaU, swDeltaU.ToString(), UnitEnum.Percent);
                                    }
                                    catch (Exception e)
                                    {
                                        // we are ok with this
                                    }
                                }

                                // Thermal relay products.
                                if (!flag)
                                {
                                    try
                                    {
                                        var thermalRelay = ((ProductPackProductThermalRelay)product).ThermalRelay;
                                        flag = true;

                                        Component currentCircuitBreakerComponent = null;
                                        // Looks for a circuit breaker with the same functional
                                        // name. The loop keeps the last match in list order.
                                        foreach (Component component in components)
                                        {
                                            if (component.Type == ComponentTypeEnum.CircuitBreaker && component.GetComponentNameProperty() == device.FunctionalName)
                                                currentCircuitBreakerComponent = component;
                                        }

                                        Component currentThermalRelayComponent = new Component(id, ComponentTypeEnum.ThermalRelay);
                                        components.Add(currentThermalRelayComponent);
                                        currentThermalRelayComponent.SetComponentNameProperty(device.FunctionalName);

                                        // The paired breaker receives a ThermalRelayDesignation of
                                        // "temp". The relay component itself was added before this
                                        // line.
                                        currentCircuitBreakerComponent.SetComponentProperty(PropertyNameEnum.ThermalRelayDesignation, "temp", UnitEnum.None);
                                    }
                                    catch (Exception e)
                                    {
                                        // we are ok with this
                                    }
                                }

                                // UPS products.
                                if (!flag)
                                {
                                    try
                                    {
                                        var ups = ((ProductPackProductUPS)product).UPS;
                                        flag = true;
                                        Component currentUPSComponent = new Component(id, ComponentTypeEnum.Ups);
                                        components.Add(currentUPSComponent);
                                        currentUPSComponent.SetComponentNameProperty(device.FunctionalName);

                                        currentUPSComponent.SetComponentProperty(PropertyNameEnum.UpsRange, ups.RangeDisplayName, UnitEnum.None);
                                        currentUPSComponent.SetComponentProperty(PropertyNameEnum.UpsNbr, ups.nbR1, UnitEnum.None);
                                        // Backup time is stored as minimum and maximum joined by a
                                        // hyphen: 5 and 10 give "5-10".
                                        currentUPSComponent.SetComponentProperty(PropertyNameEnum.UpsBackupTime, ups.BatteryBackupTime.Minimum.Value + "-" + ups.BatteryBackupTime.Maximum.Value, UnitEnum.None);
                                        // Sr is tagged VA.
                                        currentUPSComponent.SetComponentProperty(PropertyNameEnum.UpsSr, ups.Sr.ToString(), UnitEnum.VA);
                                    }
                                    catch (Exception e)
                                    {
                                        // we are ok with this
                                    }
                                }

                                // Standalone RCD products use an exact-type test. They run
                                // whatever the flag, after the flag-guarded branches.
                                if (product.GetType() == typeof(ProductPackProductResidualCurrentDevice))
                                {
                                    flag = true;
                                    var rcd = ((ProductPackProductResidualCurrentDevice)product).ResidualCurrentDevice;
                                    Component currentRcdComponent = new Component(id, ComponentTypeEnum.ResidualCurrentDevice);

                                    currentRcdComponent.SetComponentNameProperty(device.FunctionalName);
                                    currentRcdComponent.SetComponentProperty(PropertyNameEnum.RcdDesignation, EnumHelper.ToStringUsingXmlEnumAttribute(rcd.Designation), UnitEnum.None);
                                    currentRcdComponent.SetComponentProperty(PropertyNameEnum.RcdClass, EnumHelper.ToStringUsingXmlEnumAttribute(rcd.Class), UnitEnum.None);
                                    currentRcdComponent.SetComponentProperty(PropertyNameEnum.RcdIDeltaN, rcd.Settings.Se.ToString(), UnitEnum.A);
                                    currentRcdComponent.SetComponentProperty(PropertyNameEnum.RcdDeltaT, rcd.Settings.Tp.ToString(), UnitEnum.S);

                                    components.Add(currentRcdComponent);
                                }

                                // Variable speed drives keep only a name and their designation
                                // display name.
                                if (product.GetType() == typeof(ProductPackProductVariableSpeedDrive))
                                {
                                    flag = true;

                                    var varSpeedDrive = (ProductPackProductVariableSpeedDrive)product;
                                    Component currentVarSpeedDriveComponent = new Component(id, ComponentTypeEnum.VariableSpeedDrive);

                                    currentVarSpeedDriveComponent.SetComponentNameProperty(device.FunctionalName);

                                    var speedDriveDesignation = varSpeedDrive.VariableSpeedDrive.DesignationDisplayName;
                                    currentVarSpeedDriveComponent.SetComponentProperty(PropertyNameEnum.VariableSpeedDriveDesignation, speedDriveDesignation, UnitEnum.None);

                                    components.Add(currentVarSpeedDriveComponent);
                                }

                                // Reached only when no earlier product of this device set the
                                // flag. Debug.Print is compiled only in DEBUG builds, but the
                                // Unknown component is created in every build; it is later spliced
                                // out of the graph.
                                if (!flag)
                                {
                                    Debug.Print("---------------------------------------");
                                    Debug.Print("/!\\ WARNING : DEVICE " + device.FunctionalName + " NOT TAKEN INTO ACCOUNT");
                                    Debug.Print("---------------------------------------");
                                    flag = true;
                                    Component curentUnknownComponent = new Component(id, ComponentTypeEnum.Unknown);
                                    components.Add(curentUnknownComponent);
                                    curentUnknownComponent.SetComponentNameProperty(device.FunctionalName);
                                }
                            }
                        }
                    }
                }
                // Second pass over every network component. The first block applies to all of
                // them, including those already made from devices; the rest applies only to
                // components that no device claimed.
                foreach (ElectricalComponent component in neutralFileProject.Network.Components.Component)
                {
                    if (component.SwitchComponent != null)
                    {
                        if (component.SwitchComponent.Item != null)
                        {
                            // Any non-MV switch component gets SEA from its last terminal. The
                            // value is written on the first internal component with the same id,
                            // if one exists.
                            if (component.SwitchComponent.Properties.StandardTypeOf != "MVSwitch")
                            {
                                var createdComponent = components.Find(x => x.Id == component.id);
                                if (createdComponent != null)
                                {
                                    createdComponent.SetComponentProperty(PropertyNameEnum.SEA, EnumHelper.ToStringUsingXmlEnumAttribute(component.Terminals.Terminal.Last().SystemEarthingManagement), UnitEnum.None);
                                }
                            }
                        }
                    }

                    if (!addedElementsId.Contains(component.id))
                    {
                        // Reset for this component; each test below runs only while nothing
                        // earlier has classified it.
                        flag = false;
                        if (component.DistributionComponent != null)
                        {
                            if (component.DistributionComponent.Item != null)
                            {
                                // Busbar distribution items become Busbar components, with voltage
                                // drop and short-circuit values taken from their function.
                                if (component.DistributionComponent.Item.GetType() == typeof(ElectricalComponent_Busbar))
                                {
                                    flag = true;
                                    addedElementsId.Add(component.id);
                                    Component currentBusbarComponent = new Component(component.id, ComponentTypeEnum.Busbar);
                                    components.Add(currentBusbarComponent);
                                    currentBusbarComponent.SetComponentNameProperty(component.FunctionalName);

                                    var function1 = neutralFileProject.Network.Functions.Function.FirstOrDefault(function => function.Components.Contains(currentBusbarComponent.Id));
                                    if (function1 != null)
                                    {
                                        var deltaU = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().CumulatedVoltageDrop.ThreePhases);
                                        deltaU = Math.Round(deltaU, 3);
                                        currentBusbarComponent.SetComponentProperty(PropertyNameEnum.GeneralDeltaU, deltaU.ToString(), UnitEnum.Percent);
                                        var generalIkmin = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK1Min);
                                        generalIkmin = Math.Round(generalIkmin / 1000, 2);
                                        currentBusbarComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmin, generalIkmin.ToString(), UnitEnum.KA);
                                        var generalIkmax = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK3Max);
                                        generalIkmax = Math.Round(generalIkmax / 1000, 2);
                                        currentBusbarComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmax, generalIkmax.ToString(), UnitEnum.KA);
                                        var generalIef = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.If);
                                        generalIef = Math.Round(generalIef / 1000, 2);
                                        currentBusbarComponent.SetComponentProperty(PropertyNameEnum.GeneralIef, generalIef.ToString(), UnitEnum.KA);

                                        // Every equipment whose function list contains the
                                        // busbar's function writes its rating as the switchboard
                                        // rating, converted to double and tagged A. With several
                                        // matches, the last one is written last.
                                        foreach (Equipment equipment in neutralFileProject.Equipments.Equipment)
                                        {
                                            string equipmentId = equipment.id;
                                            List<string> equipmentFunctionsId = equipment.Electrical.Functions.ToList();
                                            if (equipmentFunctionsId.Contains(function1.id))
                                            {
                                                ElectricalComponent equipmentComponent = GetComponentById(neutralFileProject, equipmentId);
                                                double ratingDouble = Convert.ToDouble(equipment.Electrical.Properties.Rating);
                                                currentBusbarComponent.SetComponentProperty(PropertyNameEnum.LvswitchBoardRating, ratingDouble.ToString(), UnitEnum.A);
                                            }
                                        }

                                    }
                                }
                            }
                        }
                        if (component.SwitchComponent != null)
                        {
                            if (component.SwitchComponent.Item != null)
                            {
                                // MV switches are added here with only a name. Non-MV switches
                                // were only given SEA above.
                                if (component.SwitchComponent.Properties.StandardTypeOf == "MVSwitch")
                                {
                                    flag = true;
                                    addedElementsId.Add(component.id);
                                    Component currentSwitchComponent = new Component(component.id, ComponentTypeEnum.MVSwitch);
                                    components.Add(currentSwitchComponent);
                                    currentSwitchComponent.SetComponentNameProperty(component.FunctionalName);
                                }
                            }
                        }
                        // Passive loads and motors are classified by their function's receiver
                        // type: Lighting, Socket or Motor. When the function is missing or has
                        // another receiver type, the flag stays false. Because the Sr test below
                        // is the else of this one, such a component falls through to the source
                        // check.
                        if (!flag && component.LoadComponent != null && component.LoadComponent.Item != null && (component.LoadComponent.Item.GetType() == typeof(ElectricalComponent_PassiveLoad) || component.LoadComponent.Item.GetType() == typeof(ElectricalComponent_Motor)))
                        {
                            var loadFunction = neutralFileProject.Network.Functions.Function.FirstOrDefault(function => function.Components.Contains(component.id));
                            if (loadFunction != null && loadFunction.ReceiverFunction.Type == ElectricalFunction_ReceiverType.Lighting)
                            {
                                flag = true;
                                addedElementsId.Add(component.id);
                                Component currentLoadComponent = new Component(component.id, ComponentTypeEnum.Lighting);
                                components.Add(currentLoadComponent);
                                currentLoadComponent.SetComponentNameProperty(component.FunctionalName);
                                // Lighting loads store only the rated current, rounded to two
                                // decimals.
                                currentLoadComponent.SetComponentProperty(PropertyNameEnum.LoadIr, (Math.Round(component.LoadComponent.Properties.Ir, 2)).ToString(), UnitEnum.A);
                            }

                            if (loadFunction != null && loadFunction.ReceiverFunction.Type == ElectricalFunction_ReceiverType.Socket)
                            {
                                flag = true;
                                addedElementsId.Add(component.id);
                                Component currentLoadComponent = new Component(component.id, ComponentTypeEnum.Socket);
                                components.Add(currentLoadComponent);
                                currentLoadComponent.SetComponentNameProperty(component.FunctionalName);
                                // Socket loads also take voltage drop and short-circuit values
                                // from their function.
                                currentLoadComponent.SetComponentProperty(PropertyNameEnum.LoadIr, (Math.Round(component.LoadComponent.Properties.Ir, 2)).ToString(), UnitEnum.A);

                                var function1 = neutralFileProject.Network.Functions.Function.FirstOrDefault(function => function.Components.Contains(currentLoadComponent.Id));
                                if (function1 != null)
                                {
                                    var deltaU = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().CumulatedVoltageDrop.ThreePhases);
                                    deltaU = Math.Round(deltaU, 3);
                                    currentLoadComponent.SetComponentProperty(PropertyNameEnum.GeneralDeltaU, deltaU.ToString(), UnitEnum.Percent);
                                    var generalIkmin = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK1Min);
                                    generalIkmin = Math.Round(generalIkmin / 1000, 2);
                                    currentLoadComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmin, generalIkmin.ToString(), UnitEnum.KA);
                                    var generalIkmax = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK3Max);
                                    generalIkmax = Math.Round(generalIkmax / 1000, 2);
                                    currentLoadComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmax, generalIkmax.ToString(), UnitEnum.KA);
                                    var generalIef = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.If);
                                    generalIef = Math.Round(generalIef / 1000, 2);
                                    currentLoadComponent.SetComponentProperty(PropertyNameEnum.GeneralIef, generalIef.ToString(), UnitEnum.KA);
                                }
                            }

                            if (loadFunction != null && loadFunction.ReceiverFunction.Type == ElectricalFunction_ReceiverType.Motor)
                            {

                                flag = true;
                                addedElementsId.Add(component.id);
                                Component currentLoadComponent = new Component(component.id, ComponentTypeEnum.LoadMotor);
                                components.Add(currentLoadComponent);
                                currentLoadComponent.SetComponentNameProperty(component.FunctionalName);
                                // Motors also store their rated mechanical power, tagged W, read
                                // from the motor item.
                                currentLoadComponent.SetComponentProperty(PropertyNameEnum.MotorPowerOut, ((ElectricalComponent_Motor)component.LoadComponent.Item).Properties.RatedMechanicalPower.ToString(), UnitEnum.W);
                                currentLoadComponent.SetComponentProperty(PropertyNameEnum.LoadIr, (Math.Round(component.LoadComponent.Properties.Ir, 2)).ToString(), UnitEnum.A);

                                var function1 = neutralFileProject.Network.Functions.Function.FirstOrDefault(function => function.Components.Contains(currentLoadComponent.Id));
                                if (function1 != null)
                                {
                                    var deltaU = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().CumulatedVoltageDrop.ThreePhases);
                                    deltaU = Math.Round(deltaU, 3);
                                    currentLoadComponent.SetComponentProperty(PropertyNameEnum.GeneralDeltaU, deltaU.ToString(), UnitEnum.Percent);
                                    var generalIkmin = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK1Min);
                                    generalIkmin = Math.Round(generalIkmin / 1000, 2);
                                    currentLoadComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmin, generalIkmin.ToString(), UnitEnum.KA);
                                    var generalIkmax = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK3Max);
                                    generalIkmax = Math.Round(generalIkmax / 1000, 2);
                                    currentLoadComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmax, generalIkmax.ToString(), UnitEnum.KA);
                                    var generalIef = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.If);
                                    generalIef = Math.Round(generalIef / 1000, 2);
                                    currentLoadComponent.SetComponentProperty(PropertyNameEnum.GeneralIef, generalIef.ToString(), UnitEnum.KA);
                                }
                            }
                        }
                        else if (!flag && component.LoadComponent != null && component.LoadComponent.Properties.Sr != 0)
                        {
                            flag = true;
                            addedElementsId.Add(component.id);
                            Component currentLoadComponent = new Component(component.id, ComponentTypeEnum.Load);
                            components.Add(currentLoadComponent);
                            currentLoadComponent.SetComponentNameProperty(component.FunctionalName);
                            currentLoadComponent.SetComponentProperty(PropertyNameEnum.LoadIr, Math.Round(component.LoadComponent.Properties.Ir, 2).ToString(), UnitEnum.A);



                            var function1 = neutralFileProject.Network.Functions.Function.FirstOrDefault(function => function.Components.Contains(currentLoadComponent.Id));
                            if (function1 != null)
                            {
                                var deltaU = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().CumulatedVoltageDrop.ThreePhases);
                                deltaU = Math.Round(deltaU, 3);
                                currentLoadComponent.SetComponentProperty(PropertyNameEnum.GeneralDeltaU, deltaU.ToString(), UnitEnum.Percent);
                                var generalIkmin = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK1Min);
                                generalIkmin = Math.Round(generalIkmin / 1000, 2);
                                currentLoadComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmin, generalIkmin.ToString(), UnitEnum.KA);
                                var generalIkmax = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.IK3Max);
                                generalIkmax = Math.Round(generalIkmax / 1000, 2);
                                currentLoadComponent.SetComponentProperty(PropertyNameEnum.GeneralIkmax, generalIkmax.ToString(), UnitEnum.KA);
                                var generalIef = Convert.ToDouble(function1.ExploitationModes.Properties.FirstOrDefault().ShortCircuitCurrent.If);
                                generalIef = Math.Round(generalIef / 1000, 2);
                                currentLoadComponent.SetComponentProperty(PropertyNameEnum.GeneralIef, generalIef.ToString(), UnitEnum.KA);
                            }
                        }
                        // Load components still unclassified are treated as possible sources. The
                        // first function that lists the id and has a specified source type decides
                        // between Generator, LV source and MV source.
                        if (!flag && component.LoadComponent != null)
                        {
                            flag = true;
                            addedElementsId.Add(component.id);
                            var source = neutralFileProject.Network.Functions.Function.FirstOrDefault(function => function.Components.Contains(component.id) && function.SourceFunction.TypeSpecified);
                            if (source != null)
                            {
                                Component currentSourceComponent = null;
                                if (source.SourceFunction.Type == ElectricalFunction_SourceType.Generator)
                                {
                                    currentSourceComponent = new Component(component.id, ComponentTypeEnum.Generator);
                                    // A generator's Un and SEA come from its last terminal.
                                    currentSourceComponent.SetComponentProperty(PropertyNameEnum.GeneratorUn, component.Terminals.Terminal.Last().Voltage.ToString(), UnitEnum.V);
                                    currentSourceComponent.SetComponentProperty(PropertyNameEnum.SEA, EnumHelper.ToStringUsingXmlEnumAttribute(component.Terminals.Terminal.Last().SystemEarthingManagement), UnitEnum.None);
                                }
                                if (source.SourceFunction.Type == ElectricalFunction_SourceType.LVsource)
                                {
                                    currentSourceComponent = new Component(component.id, ComponentTypeEnum.LVSource);
                                    if (source.ExploitationModes.Properties.Count > 0)
                                    {
                                        var exploitationModeProperty = source.ExploitationModes.Properties[0];
                                        // The rated current is the largest per-phase current
                                        // demand of the first exploitation mode, truncated to int.
                                        // Phases of 12.7, 30.9 and 15 give "30".
                                        string sourceRatedCurrent = $"{(int)Math.Max(exploitationModeProperty.CurrentDemand.Phase1, Math.Max(exploitationModeProperty.CurrentDemand.Phase2, exploitationModeProperty.CurrentDemand.Phase3))}";

                                        currentSourceComponent.SetComponentProperty(PropertyNameEnum.LVSourceRatedCurrent, sourceRatedCurrent, UnitEnum.A);
                                    }
                                    // An LV source also takes its Un and SEA from the last
                                    // terminal.
                                    currentSourceComponent.SetComponentProperty(PropertyNameEnum.LVSourceUn, component.Terminals.Terminal.Last().Voltage.ToString(), UnitEnum.V);
                                    currentSourceComponent.SetComponentProperty(PropertyNameEnum.SEA, EnumHelper.ToStringUsingXmlEnumAttribute(component.Terminals.Terminal.Last().SystemEarthingManagement), UnitEnum.None);
                                }
                                if (source.SourceFunction.Type == ElectricalFunction_SourceType.MVsource)
                                {
                                    // An MV source gets no property of its own before the shared
                                    // step below.
                                    currentSourceComponent = new Component(component.id, ComponentTypeEnum.MVSource);
                                }
                                // MVSourceUn is written for every source type, from the last
                                // terminal's voltage.
                                currentSourceComponent.SetComponentProperty(PropertyNameEnum.MVSourceUn, component.Terminals.Terminal.Last().Voltage.ToString(), UnitEnum.V);
                                components.Add(currentSourceComponent);
                                // Kept in both lists: components, for the graph, and sources, as
                                // roots for linking.
                                sources.Add(currentSourceComponent);
                                currentSourceComponent.SetComponentNameProperty(component.FunctionalName);
                            }
                            else
                            {
                                // A load without a source function becomes Unknown and is not a
                                // root.
                                var type = ComponentTypeEnum.Unknown;
                                Component source1 = new Component(component.id, type);
                                components.Add(source1);
                                source1.SetComponentNameProperty(component.FunctionalName);
                                System.Diagnostics.Debug.Print("WARNING unknown component in source (!!!!!!!) : " + component.FunctionalName);
                            }
                        }

                        // Anything left becomes Unknown, so the linking step finds an internal
                        // counterpart for every remaining network component.
                        if (!flag)
                        {
                            System.Diagnostics.Debug.Print("UNKNOWN COMPONENT : " + component.id);
                            flag = true;
                            addedElementsId.Add(component.id);
                            Component currentUnknownComponent = new Component(component.id, ComponentTypeEnum.Unknown);
                            components.Add(currentUnknownComponent);
                            currentUnknownComponent.SetComponentNameProperty(component.FunctionalName);
                        }
                    }
                }

                List<Component> componentsToRemove = new List<Component>();
                List<Component> validSources = new List<Component>();
                // Links are built from each source in turn. The previous-endpoint list is new per
                // source, while connectedTerminals is shared. A component reachable from two
                // sources is therefore attached only under the first source that reaches it.
                foreach (Component source in sources)
                {
                    getLinkBetweenAnElementAndTheNextElements(neutralFileProject, source, new List<string>(), ref components, ref connectedTerminals);
                }

                // Splices Unknown, ThermalRelay and Contactor nodes out of each source's subtree
                // and collects them in componentsToRemove.
                foreach (Component source in sources)
                {
                    RemoveUnknownComponents(source, ref components, ref componentsToRemove);

                }


                // Iterates a copy so the list can be modified. Matching is by Id, so every
                // component sharing an Id with a spliced one is dropped from the flat list.
                foreach (Component component in components.ToList())
                {
                    if (componentsToRemove.Any(x => x.Id == component.Id))
                        components.Remove(component);
                }
                // Sources are filtered by child count. Exactly one child keeps the source; none
                // removes it from the flat list; two or more keep it after the renaming walk
                // below.
                foreach (Component source in sources)
                {
                    if (source.NextComponent.Count == 1)
                        validSources.Add(source);
                    else if (source.NextComponent.Count == 0)
                        components.Remove(source);
                    else if (source.NextComponent.Count >= 2)
                    {
                        Component truSource = source;

                        // x[i] holds the current node of parallel branch i, for i from 1. Slot 0
                        // stays unused because the walk itself follows branch 0 through truSource.
                        int len = source.NextComponent.Count;
                        Component[] x = new Component[len];
                        for (int i = 1; i < len; i++)
                        {
                            x[i] = source.NextComponent[i];
                        }

                        // Walks down branch 0 by first child until it reaches a node without
                        // children, a Busbar or a BTSDistribution. At each node after the source,
                        // the names of the parallel nodes at the same depth are appended, then
                        // every parallel pointer steps to its first child. A source with children
                        // A→A2→busbar and B→B2→C gives "A / B" and "A2 / B2".
                        while (truSource.NextComponent.Count != 0 && truSource.Type != ComponentTypeEnum.Busbar && truSource.Type != ComponentTypeEnum.BTSDistribution)
                        {
                            if (truSource != source && len > 1)
                            {
                                string name = "";
                                for (int i = 1; i < len; i++)
                                {
                                    name += " / " + x[i].GetComponentProperty(PropertyNameEnum.Name, false);
                                }
                                string Name = truSource.GetComponentProperty(PropertyNameEnum.Name, bComingFromTranslateTag: false) + name;
                                // Names are read and written through the untranslated Name
                                // property.
                                truSource.CreateOrUpdateNameProperty(Name);

                                for (int i = 1; i < len; i++)
                                {
                                    x[i] = x[i].NextComponent[0];
                                }
                            }
                            truSource = truSource.NextComponent[0];
                        }
                        validSources.Add(source);
                    }
                }
                // From here on, sources holds only the filtered roots, which become
                // SourceComponents.
                sources = validSources;


                conversionResult.AssociatedComponents = new List<BusbarComponentAssociation>();
                //Associate every component to associated busbar and create references


                // All Upstream Switch and CB without downstream will be terminal devices hence they will have a reference
                foreach (Component component in components)
                {
                    // Leaf circuit breakers and leaf switches each get a reference of their own.
                    if (component.NextComponent.Count == 0 && (component.Type == ComponentTypeEnum.CircuitBreaker || component.Type == ComponentTypeEnum.Switch))
                    {
                        string generatedReference = ReferenceProvider.GetNewReference();
                        component.SetComponentProperty(PropertyNameEnum.Reference, generatedReference, UnitEnum.None);
                    }

                    // This case covers a component that feeds exactly one busbar or BTS
                    // distribution, lies outside a source block and is not behind an LV
                    // transformer or UPS. It gets a new reference, which is also copied onto each
                    // of its parents, and it is recorded with that distribution.
                    // IsPartOfTransformerOrUpsBlock runs only when IsPartOfSourceBlock returned
                    // false.
                    if (component.NextComponent.Count == 1 && (component.NextComponent[0].Type == ComponentTypeEnum.Busbar || component.NextComponent[0].Type == ComponentTypeEnum.BTSDistribution) && !IsPartOfSourceBlock(component, ref components) && !IsPartOfTransformerOrUpsBlock(component, ref components))
                    {
                        string generatedReference = ReferenceProvider.GetNewReference();
                        component.SetComponentProperty(PropertyNameEnum.Reference, generatedReference, UnitEnum.None);
                        foreach (Component reflected in components)
                        {
                            if (reflected.NextComponent.Contains(component))
                                reflected.SetComponentProperty(PropertyNameEnum.Reference, generatedReference, UnitEnum.None);
                        }
                        // AlreadyAdded starts false for every association created in this loop.
                        conversionResult.AssociatedComponents.Add(new BusbarComponentAssociation()
                        {
                            AlreadyAdded = false,
                            Component = component,
                            AssociatedBusbar = component.NextComponent[0]
                        });
                    }

                    // Components feeding an LV transformer. Where the reference goes depends on
                    // whether the feeder is a switch, a breaker or fuse, or something else.
                    if (component.NextComponent.Count == 1 && component.NextComponent[0].Type == ComponentTypeEnum.LVTransformer)
                    {
                        var generatedReference = ReferenceProvider.GetNewReference();
                        var transformer = component.NextComponent[0];

                        // A switch shares its reference with its parent, taken as the last parent
                        // in list order. It is associated with the first distribution past the
                        // transformer.
                        if (component.Type == ComponentTypeEnum.Switch)
                        {
                            component.SetComponentProperty(PropertyNameEnum.Reference, generatedReference, UnitEnum.None);
                            var previousComponent = FindPreviousComponent(component, ref components);
                            previousComponent.SetComponentProperty(PropertyNameEnum.Reference, generatedReference, UnitEnum.None);
                            conversionResult.AssociatedComponents.Add(new BusbarComponentAssociation()
                            {
                                AlreadyAdded = false,
                                Component = component,
                                AssociatedBusbar = FindNextDistribution(component)
                            });
                        }
                        else if ((component.Type == ComponentTypeEnum.CircuitBreaker || component.Type == ComponentTypeEnum.Fuse) && !IsUpsDownstream(component))
                        {
                            transformer.SetComponentProperty(PropertyNameEnum.Reference, generatedReference, UnitEnum.None);
                            transformer.NextComponent[0].SetComponentProperty(PropertyNameEnum.Reference, generatedReference, UnitEnum.None);
                            conversionResult.AssociatedComponents.Add(new BusbarComponentAssociation()
                            {
                                AlreadyAdded = false,
                                Component = transformer.NextComponent[0],
                                AssociatedBusbar = FindNextDistribution(transformer)
                            });
                        }
                        else if (!IsUpsDownstream(component))
                        {
                            transformer.SetComponentProperty(PropertyNameEnum.Reference, generatedReference, UnitEnum.None);
                            component.SetComponentProperty(PropertyNameEnum.Reference, generatedReference, UnitEnum.None);
                            conversionResult.AssociatedComponents.Add(new BusbarComponentAssociation()
                            {
                                AlreadyAdded = false,
                                Component = transformer,
                                AssociatedBusbar = FindNextDistribution(transformer)
                            });
                        }

                    }
                    // A component feeding a UPS shares a new reference with the UPS, and the UPS
                    // is associated with its next distribution.
                    if (component.NextComponent.Count == 1 && component.NextComponent[0].Type == ComponentTypeEnum.Ups)
                    {
                        var generatedReference = ReferenceProvider.GetNewReference();
                        var ups = component.NextComponent[0];
                        ups.SetComponentProperty(PropertyNameEnum.Reference, generatedReference, UnitEnum.None);
                        component.SetComponentProperty(PropertyNameEnum.Reference, generatedReference, UnitEnum.None);
                        conversionResult.AssociatedComponents.Add(new BusbarComponentAssociation()
                        {
                            AlreadyAdded = false,
                            Component = ups,
                            AssociatedBusbar = FindNextDistribution(ups)
                        });
                    }
                }

                // Third pass: leaf fuses, breakers and switches with exactly two parents are
                // rewired so that both paths end at one CouplingFakeEnding node carrying a fresh
                // reference. A reference and an ending are created for every fuse, breaker and
                // switch, even when no rewiring happens.
                foreach (Component component in components)
                {
                    var currentComponent = component;
                    if (currentComponent.Type == ComponentTypeEnum.Fuse ||
                        currentComponent.Type == ComponentTypeEnum.CircuitBreaker ||
                        currentComponent.Type == ComponentTypeEnum.Switch)
                    {
                        var generatedReference = ReferenceProvider.GetNewReference();
                        var couplingFakeEndingComponent = new Component(Guid.NewGuid().ToString(), ComponentTypeEnum.CouplingFakeEnding);
                        couplingFakeEndingComponent.SetComponentProperty(PropertyNameEnum.Reference, generatedReference, UnitEnum.None);

                        if (currentComponent.NextComponent.Count == 0)
                        {
                            // Parents are found by scanning the whole flat list for components
                            // whose children include this one.
                            var fathers = new List<Component>();
                            foreach (Component componentToFind in components)
                            {
                                if (componentToFind.NextComponent.Contains(currentComponent))
                                {
                                    fathers.Add(componentToFind);
                                }
                            }

                            if (fathers.Count == 2)
                            {
                                var done = false;

                                foreach (Component father in fathers)
                                {
                                    // A cable or BTS transmission parent points directly at the
                                    // ending instead of at the device.
                                    if (father.Type == ComponentTypeEnum.Cable || father.Type == ComponentTypeEnum.BTSTransmission)
                                    {
                                        father.NextComponent.Remove(currentComponent);
                                        father.NextComponent.Add(couplingFakeEndingComponent);
                                    }
                                    // The first busbar-type parent keeps its link, and the device
                                    // gets a FakeCable leading to the ending. A second busbar-type
                                    // parent is redirected through two chained FakeCables to the
                                    // same ending.
                                    if (father.Type == ComponentTypeEnum.Busbar || father.Type == ComponentTypeEnum.BTSDistribution)
                                    {
                                        if (!done)
                                        {
                                            done = true;
                                            Component fakeCableComponent = new Component(Guid.NewGuid().ToString(), ComponentTypeEnum.FakeCable);
                                            fakeCableComponent.NextComponent.Add(couplingFakeEndingComponent);
                                            currentComponent.NextComponent.Add(fakeCableComponent);
                                        }
                                        else
                                        {
                                            father.NextComponent.Remove(currentComponent);
                                            var fakeCableComponent = new Component(Guid.NewGuid().ToString(), ComponentTypeEnum.FakeCable);
                                            var fakeCableComponent1 = new Component(Guid.NewGuid().ToString(), ComponentTypeEnum.FakeCable);
                                            fakeCableComponent.NextComponent.Add(fakeCableComponent1);
                                            fakeCableComponent1.NextComponent.Add(couplingFakeEndingComponent);
                                            father.NextComponent.Add(fakeCableComponent);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Each Load hanging directly under a busbar or BTS distribution is moved behind
                // two FakeCables, each with its own new reference: parent → coupling FakeCable →
                // FakeCable → load. Loads under other parent types keep their links.
                foreach (Component component in components)
                {
                    var currentComponent = component;
                    if (currentComponent.Type == ComponentTypeEnum.Load)
                    {
                        var generatedReference = ReferenceProvider.GetNewReference();
                        var generatedCouplingReference = ReferenceProvider.GetNewReference();

                        var couplingFakeComponent = new Component(Guid.NewGuid().ToString(), ComponentTypeEnum.FakeCable);
                        var fakeCableComponent = new Component(Guid.NewGuid().ToString(), ComponentTypeEnum.FakeCable);
                        couplingFakeComponent.SetComponentProperty(PropertyNameEnum.Reference, generatedReference, UnitEnum.None);
                        fakeCableComponent.SetComponentProperty(PropertyNameEnum.Reference, generatedCouplingReference, UnitEnum.None);
                        couplingFakeComponent.NextComponent.Add(fakeCableComponent);


                        foreach (Component fatherComponent in components)
                        {
                            if ((fatherComponent.Type == ComponentTypeEnum.Busbar || fatherComponent.Type == ComponentTypeEnum.BTSDistribution) && fatherComponent.NextComponent.Contains(currentComponent))
                            {
                                fatherComponent.NextComponent.Remove(currentComponent);
                                fakeCableComponent.NextComponent.Add(currentComponent);
                                fatherComponent.NextComponent.Add(couplingFakeComponent);
                            }

                        }
                    }
                }

                // The fake nodes created above are reachable only through NextComponent links;
                // they are not added to the flat list.
                conversionResult.SourceComponents = sources;
                conversionResult.LinkedComponents = components;
                return conversionResult;
            }
            catch (Exception ex)
            {
                // Any failure yields null, so callers get neither a partial result nor exception
                // detail.
                return null;
            }
        }

        /// <summary>
        /// Short conductor text: "Cu" for copper, "Al" for aluminium, otherwise the enum's XML
        /// attribute text. This overload takes the product model's ConductorCore.
        /// </summary>
        private static string ToShortConductorCoreString(ConductorCore conductorCore)
        {
            string toRet = string.Empty;
            switch (conductorCore)
            {
                case ConductorCore.Copper:
                    toRet = "Cu";
                    break;
                case ConductorCore.Aluminium:
                    toRet = "Al";
                    break;
                default:
                    toRet = EnumHelper.ToStringUsingXmlEnumAttribute(conductorCore);
                    break;
            }
            return toRet;
        }

        /// <summary>
        /// Same mapping for the network model's ConductorCore_Elec values, used when the network
        /// component overrides the product's core.
        /// </summary>
        private static string ToShortConductorCoreString(ConductorCore_Elec conductorCore)
        {
            string toRet = string.Empty;
            switch (conductorCore)
            {
                case ConductorCore_Elec.Copper:
                    toRet = "Cu";
                    break;
                case ConductorCore_Elec.Aluminium:
                    toRet = "Al";
                    break;
                default:
                    toRet = EnumHelper.ToStringUsingXmlEnumAttribute(conductorCore);
                    break;
            }
            return toRet;
        }


        /// <summary>
        /// Removes Unknown, ThermalRelay and Contactor nodes below component by replacing each with
        /// its own children, then recurses into the remaining children. Spliced nodes are collected
        /// in listOfRemovedComponent; the caller removes them from the flat list.
        /// </summary>
        private static void RemoveUnknownComponents(Component component, ref List<Component> allComponent, ref List<Component> listOfRemovedComponent)
        {
            //Check for a child component is unknown, ThermalRelay or Contactor

            for (var childComponents = component.NextComponent.ToList(); childComponents.Any(childComponent =>
              childComponent.Type == ComponentTypeEnum.Unknown ||
              childComponent.Type == ComponentTypeEnum.ThermalRelay ||
              childComponent.Type == ComponentTypeEnum.Contactor); childComponents = component.NextComponent.ToList())
            {
    
                foreach (var childComponent in childComponents)
                {
                    if (childComponent != null &&(
                        childComponent.Type == ComponentTypeEnum.Unknown ||
                        childComponent.Type == ComponentTypeEnum.ThermalRelay ||
                        childComponent.Type == ComponentTypeEnum.Contactor))
                    {
                        // In debug builds, each removed node is expected to have exactly one
                        // child. A node with none simply disappears from the chain, and one with
                        // several passes all of them up.
                        Debug.Assert(childComponent.NextComponent.Count == 1);
                        component.NextComponent.Remove(childComponent);
                        listOfRemovedComponent.Add(childComponent);
                        component.NextComponent.AddRange(childComponent.NextComponent);
                    }
                }
            }

            // The recursion visits a shared subtree once for each parent path that reaches it.
            foreach (var subComponent in component.NextComponent)
            {
                RemoveUnknownComponents(subComponent, ref allComponent, ref listOfRemovedComponent);
            }
        }

        /// <summary>
        /// Follows first children from component until it reaches a Busbar, a BTSDistribution or a
        /// UPS, and reports whether it stopped at a UPS. Each node passed on the way must have a
        /// child.
        /// </summary>
        private static bool IsUpsDownstream(Component component)
        {
            while (component.Type != ComponentTypeEnum.Busbar && component.Type != ComponentTypeEnum.BTSDistribution && !(component.Type == ComponentTypeEnum.Ups))
            {
                component = component.NextComponent[0];
            }

            return component.Type == ComponentTypeEnum.Ups;
        }

        /// <summary>
        /// Returns the last component in list order whose children include component, or null when
        /// component has no parent.
        /// </summary>
        private static Component FindPreviousComponent(Component component, ref List<Component> allComponents)
        {
            Component returningComponent = null;
            foreach (Component componentToTest in allComponents)
            {
                if (componentToTest.NextComponent.Contains(component))
                {
                    returningComponent = componentToTest;
                }
            }
            return returningComponent;
        }

        /// <summary>
        /// Starts at the first child and keeps taking first children until it reaches a Busbar or
        /// BTSDistribution; every node on the way must have a child. It is called with an LV
        /// transformer, a UPS or a switch.
        /// </summary>
        private static Component FindNextDistribution(Component lvTransformer)
        {
            var returningComponent = lvTransformer.NextComponent[0];
            while (returningComponent.Type != ComponentTypeEnum.Busbar && returningComponent.Type != ComponentTypeEnum.BTSDistribution)
            {
                returningComponent = returningComponent.NextComponent[0];
            }
            return returningComponent;
        }

        /// <summary>
        /// Fills ProjectProperties from the description and contacts. With no description, the
        /// result still gets an empty ProjectProperties.
        /// </summary>
        private static void LoadProjectProperties(ElectricalProject neutralFileProject, ConversionResult result)
        {
            var properties = new ProjectProperties();
            if (neutralFileProject.Description != null)
            {
                // Name and revision default to empty strings when missing; Place takes the site's
                // city.
                properties.Name = neutralFileProject.Description.Name != null ? neutralFileProject.Description.Name : "";
                properties.Revision = neutralFileProject.Description.Number != null ? neutralFileProject.Description.Number : "";
                properties.Place = neutralFileProject.Description.Site != null ? neutralFileProject.Description.Site.City : "";


                string customerId = neutralFileProject.Description.Customer != null ? neutralFileProject.Description.Customer.id : "";
                string contractorId = neutralFileProject.Description.Contractor != null ? neutralFileProject.Description.Contractor.id : "";
                string authorCompanyId = "";
                // First pass, over persons. The customer gives the customer name; the contractor
                // gives the author name, phones and company id. The company pass comes second
                // because it needs that id.
                foreach (object contact in neutralFileProject.Contacts)
                {
                    if (contact is JaldeMex.EAP.NeutralFileModel.XSD.Person)
                    {
                        JaldeMex.EAP.NeutralFileModel.XSD.Person Person = contact as JaldeMex.EAP.NeutralFileModel.XSD.Person;
                        if (Person.id == customerId)
                        {
                            properties.CustomerName = GetFullName(Person.FirstName, Person.MiddleName, Person.LastName);
                        }
                        if (Person.id == contractorId)
                        {
                            foreach (PhoneNumberListPhone phone in Person.PhoneNumbers.Phone)
                            {
                                // With several phones of one kind, the last one listed wins.
                                if (phone.Kind == PhoneNumberListPhoneKind.Mobile) properties.AuthorMobile = phone.Value;
                                if (phone.Kind == PhoneNumberListPhoneKind.Phone) properties.AuthorPhone = phone.Value;
                            }
                            properties.AuthorName = GetFullName(Person.FirstName, Person.MiddleName, Person.LastName);
                            if (Person.Company != null) authorCompanyId = Person.Company.id;
                        }

                    }
                }
                foreach (object contact in neutralFileProject.Contacts)
                {
                    // Company details come from the company whose id equals the contractor's
                    // company id.
                    if (contact is JaldeMex.EAP.NeutralFileModel.XSD.Company && ((JaldeMex.EAP.NeutralFileModel.XSD.Company)contact).id == authorCompanyId)
                    {
                        // A missing address gives an empty city, postal code and street.
                        properties.CompanyCity = ((JaldeMex.EAP.NeutralFileModel.XSD.Company)contact).Address == null ? "" : ((JaldeMex.EAP.NeutralFileModel.XSD.Company)contact).Address.City;
                        properties.CompanyZipcode = ((JaldeMex.EAP.NeutralFileModel.XSD.Company)contact).Address == null ? "" : ((JaldeMex.EAP.NeutralFileModel.XSD.Company)contact).Address.PostalCode;
                        properties.CompanyStreet = ((JaldeMex.EAP.NeutralFileModel.XSD.Company)contact).Address == null ? "" : ((JaldeMex.EAP.NeutralFileModel.XSD.Company)contact).Address.Street;
                        properties.CompanyName = ((JaldeMex.EAP.NeutralFileModel.XSD.Company)contact).Name;
                        foreach (PhoneNumberListPhone phone in ((JaldeMex.EAP.NeutralFileModel.XSD.Company)contact).PhoneNumbers.Phone)
                        {
                            // The company phone is taken only from a toll-free entry.
                            if (phone.Kind == PhoneNumberListPhoneKind.TollFreeNumber) properties.CompanyPhone = phone.Value;
                        }
                        properties.CompanyWebsite = ((JaldeMex.EAP.NeutralFileModel.XSD.Company)contact).Website;

                    }
                }
            }
            result.ProjectProperties = properties;
        }


        /// <summary>
        /// Joins the non-null parts with single spaces: ("First", null, "Last") gives "First Last".
        /// A null last name leaves a trailing space after the previous part.
        /// </summary>
        private static string GetFullName(string firstname, string middlename, string lastname)
        {
            string fullname = "";
            fullname += firstname == null ? "" : firstname + " ";
            fullname += middlename == null ? "" : middlename + " ";
            fullname += lastname == null ? "" : lastname;
            return fullname;
        }

        /// <summary>
        /// Walks upward from component through parents until it reaches a Busbar or
        /// BTSDistribution, or until no parent is found. It returns true only in the second case,
        /// meaning the component hangs from a root without a distribution in between. Source →
        /// breaker → busbar gives true for the breaker; busbar → cable → breaker → busbar gives
        /// false.
        /// </summary>
        private static bool IsPartOfSourceBlock(Component component, ref List<Component> allComponents)
        {

            Component currentComponent = component;
            bool loop = true;
            while ((currentComponent != null) && (currentComponent.Type != ComponentTypeEnum.Busbar) && (currentComponent.Type != ComponentTypeEnum.BTSDistribution) && loop)
            {
                loop = false;
                // The scan does not stop at the first match. Because currentComponent is replaced
                // as parents are found and later items are compared against the new value, one
                // scan may climb several levels.
                foreach (Component tryingComponent in allComponents)
                {
                    if(tryingComponent.NextComponent.Count != 0 && tryingComponent.NextComponent.Contains(currentComponent))
                    {
                        currentComponent = tryingComponent;
                        loop = true;
                    }
                }
            }

            // loop is false exactly when the last scan found no parent.
            return loop == false;
        }

        /// <summary>
        /// Walks upward through the first parent found in list order, until it reaches a Busbar or
        /// BTSDistribution or an LV transformer or UPS. It returns true only for the latter, and
        /// the start component itself counts.
        /// </summary>
        private static bool IsPartOfTransformerOrUpsBlock(Component component, ref List<Component> allComponents)
        {
            //jump transformer, is the component in a free path to busbar
            Component currentComponent = component;
            bool isTransformerOrUps = (currentComponent.Type == ComponentTypeEnum.LVTransformer || currentComponent.Type == ComponentTypeEnum.Ups);
            while ((currentComponent != null) && (currentComponent.Type != ComponentTypeEnum.Busbar) && (currentComponent.Type != ComponentTypeEnum.BTSDistribution) && (!isTransformerOrUps))
            {
                bool end = false;
                foreach (Component tryingComponent in allComponents)
                {
                    // end keeps only the first parent found during this scan.
                    if (tryingComponent.NextComponent.Count != 0 && tryingComponent.NextComponent.Contains(currentComponent) && !end)
                    {
                        currentComponent = tryingComponent;
                        end = true;
                    }
                }
                isTransformerOrUps = (currentComponent.Type == ComponentTypeEnum.LVTransformer || currentComponent.Type == ComponentTypeEnum.Ups);
            }

            return isTransformerOrUps;
        }

        /// <summary>
        /// Depth-first link builder. From a component's network counterpart, each terminal not yet
        /// recorded as an entry is followed through the first connection whose EndpointA is that
        /// terminal. The component owning EndpointB becomes a child and is explored recursively, so
        /// connections are followed only from A to B.
        /// </summary>
        private static void getLinkBetweenAnElementAndTheNextElements(ElectricalProject neutralFileProject, Component source, List<string> previousElementEndPoints, ref List<Component> allComponents, ref List<ElectricalComponentTerminal> connectedTerminals)
        {
            ElectricalComponent currentComponent = GetComponentById(neutralFileProject, source.Id);

            if (currentComponent.Terminals.Terminal != null)
            {
                foreach (ElectricalComponentTerminal endPoint in currentComponent.Terminals.Terminal)
                {
                    // Skips terminals recorded as entry points, so the walk does not go back out
                    // through the terminal it came in by.
                    if (previousElementEndPoints.Count == 0 || !previousElementEndPoints.Contains(endPoint.id))
                    {
                        // Only the first connection starting at this terminal is used; further
                        // connections from the same terminal are not followed.
                        ElectricalComponentConnection connection = GetEndPointConnectionByTerminalId(neutralFileProject, endPoint.id, "A");
                        string entryPointOfNextComponent = string.Empty;
                        if (connection != null)
                        {
                            entryPointOfNextComponent = connection.EndpointB;
                        }

                        // Recorded before the search, so the child's recursive call skips its own
                        // entry terminal.
                        previousElementEndPoints.Add(entryPointOfNextComponent);

                        // Scans every network component for the owner of the entry terminal. The
                        // matching internal component is the first one with the same Id.
                        foreach (ElectricalComponent componentToCheck in neutralFileProject.Network.Components.Component)
                        {
                            ElectricalComponentTerminal entryTerminal =
                                componentToCheck.Terminals.Terminal.FirstOrDefault(
                                    terminal => terminal.id == entryPointOfNextComponent);
                            Component sourceComponent =
                                allComponents.FirstOrDefault(
                                    component => component.Id.Equals(componentToCheck.id));
                            // Debug-only check that every network component has an internal
                            // counterpart. In release builds, a missing one is skipped by the null
                            // test below.
                            Debug.Assert(sourceComponent != null);

                            // A terminal is linked only once across all sources. Recording it
                            // before recursing blocks any revisit.
                            if (entryTerminal != null && !connectedTerminals.Contains(entryTerminal) && sourceComponent != null)
                            {
                                connectedTerminals.Add(entryTerminal);
                                source.NextComponent.Add(sourceComponent);
                                getLinkBetweenAnElementAndTheNextElements(neutralFileProject, sourceComponent, previousElementEndPoints, ref allComponents, ref connectedTerminals);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a null or empty id or a null project; otherwise the first network
        /// component whose id equals id (ordinal comparison).
        /// </summary>
        private static ElectricalComponent GetComponentById(ElectricalProject neutralFileProject, string id)
        {
            if (string.IsNullOrEmpty(id) || neutralFileProject == null)
            {
                return null;
            }

            return neutralFileProject.Network.Components.Component.FirstOrDefault(component => component.id.Equals(id));
        }

        /// <summary>
        /// Returns the first pack with any instance whose id equals instanceId; null for a null or
        /// empty id or a null project.
        /// </summary>
        private static ProductPack GetProductPackByInstanceId(ElectricalProject neutralFileProject, string instanceId)
        {
            if (string.IsNullOrEmpty(instanceId) || neutralFileProject == null)
            {
                return null;
            }

            return neutralFileProject.Products.ProductList1.Pack.FirstOrDefault(pack => pack.Instances.Instance.Any(instance => instance.id.Equals(instanceId)));
        }

        /// <summary>
        /// "B" searches connections by EndpointB and any other letter by EndpointA. The first match
        /// is returned, or null when none matches.
        /// </summary>
        private static ElectricalComponentConnection GetEndPointConnectionByTerminalId(ElectricalProject neutralFileProject, string terminalId, string PointLetter)
        {
            if (string.IsNullOrEmpty(terminalId) || neutralFileProject == null)
            {
                return null;
            }
            else
            {
                if (PointLetter.Equals("B"))
                {
                    return neutralFileProject.Network.PowerConnections.Connection.FirstOrDefault(connection => connection.EndpointB.Equals(terminalId));
                }
                else
                {
                    return neutralFileProject.Network.PowerConnections.Connection.FirstOrDefault(connection => connection.EndpointA.Equals(terminalId));
                }
            }
        }
    }
}
