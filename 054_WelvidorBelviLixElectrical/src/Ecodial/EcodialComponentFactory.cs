/*
 * Builds network calculation components from a Revit network element's parameters, and checks
 * those parameters while it does so. A caller makes one factory per element and run type, then
 * calls Create once per component. Each call stores a handle, the estimated-load flag and a
 * results flag in fields that the private Create* builders and SetComponentIdentifiers read. Each
 * builder makes the component, names it, copies matching parameter values into its properties by
 * reflection, and applies fixed overrides. Create then records missing mandatory parameters in the
 * shared EcodialResult. On validation runs it also records relationship conflicts and cable
 * installation-method mismatches, as messages and proposed parameter values.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Autodesk.Revit.DB;
using QuateZo;
using Welvidor;
using Welvidor.BelviLix.Common.Data.Parameters;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils.Trace;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    public class EcodialComponentFactory
    {
        /// <summary>
        /// Set anew by every Create call. It switches cable creation to fixed standard values and
        /// makes SetComponentIdentifiers name the component after the element itself.
        /// </summary>
        private bool createForEstimatedLoad;
        /// <summary>
        /// True when the component's group is not Undefined. Only then does SetComponentIdentifiers
        /// copy the handle onto the component.
        /// </summary>
        private bool returnResults;
        /// <summary>
        /// The single Revit-backed element that every component built by this factory is read from
        /// and named after.
        /// </summary>
        private IEcodialNetworkElement networkElement;
        /// <summary>
        /// Decides whether Create runs only the mandatory-parameter check, or also the relationship
        /// and installation-method checks (Validation).
        /// </summary>
        private NetworkOperationType operationType;
        /// <summary>
        /// Rebuilt by every Create call before the builders run, since they copy it onto the new
        /// component.
        /// </summary>
        private string handle;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="networkElement">Network element</param>
        /// <param name="operationType">Type of network run</param>
        public EcodialComponentFactory(IEcodialNetworkElement networkElement, NetworkOperationType operationType)
        {
            // The element and run type are fixed for the factory's lifetime. Only the per-call
            // fields change between Create calls.
            this.networkElement = networkElement;
            this.operationType = operationType;
        }


        /// <summary>
        /// Factory function for eCodial components - no estimated load
        /// </summary>
        /// <param name="type">Enumerator, defining the type of component to be combined</param>
        /// <param name="messages">Result messages from runs</param>
        /// <returns>Base class network component</returns>
        public NetComponent Create(EcodialParameterGroupId group, ComponentTypeId type, EcodialResult messages)
        {
            // Passing false means a NetLoad request builds a circuit load rather than a panel's
            // estimated load, and cables take their values from parameters.
            return Create(group, type, false, messages);
        }

        /// <summary>
        /// Factory function for eCodial components - with estimated load flag
        /// </summary>
        /// <param name="type">Enumerator, defining the type of component to be combined</param>
        /// <param name="messages">Result messages from runs</param>
        /// <returns>Base class network component</returns>
        public NetComponent Create(EcodialParameterGroupId group, ComponentTypeId type, bool createForEstimatedLoad, EcodialResult messages)
        {
            // The handle joins the element id, the group's numeric value and the type's numeric
            // value with semicolons. For an element id of 12345, a group of value 2 and a type of
            // value 5, it is "12345;2;5".
            handle = ElemId.GetValue(this.networkElement.ApiElement.Id) + ";" + group.ToString("D") + ";" + ((int)type).ToString("D"); 
            // These fields must be set before the switch, because the builders and
            // SetComponentIdentifiers read them instead of taking arguments.
            this.createForEstimatedLoad = createForEstimatedLoad;
            // An Undefined group also makes the mandatory and relationship checks return at once
            // without adding anything.
            this.returnResults = group != EcodialParameterGroupId.Undefined;

            NetComponent component = null;
            // Each supported type maps to one builder. Several builders throw
            // InvalidOperationException when the element is not a panel, and the load builders
            // throw when it is not a circuit.
            switch (type)
            {
                case ComponentTypeId.NetBusbar:
                    component = CreateBusbar();
                    break;
                case ComponentTypeId.NetCable:
                    component = CreateCable();
                    break;
                case ComponentTypeId.NetBts:
                    component = CreateNetBts();
                    break;
                case ComponentTypeId.NetLVNetworkFeeder:
                    component = CreateNetLvNetworkFeeder();
                    break;
                case ComponentTypeId.NetSynchronousGenerator:
                    component = CreateNetSynchronousGenerator();
                    break;
                case ComponentTypeId.NetSource:
                    component = CreateNetSource();
                    break;
                case ComponentTypeId.NetMVCable:
                    component = CreateNetMVCable();
                    break;
                case ComponentTypeId.NetMVProtection:
                    component = CreateNetMVProtection();
                    break;
                case ComponentTypeId.NetPowerTransformer:
                    component = CreateNetPowerTransformer();
                    break;
                case ComponentTypeId.NetCircuitBreaker:
                    component = CreateNetCircuitBreaker();
                    break;
                case ComponentTypeId.NetFuseCombinationUnit:
                    component = CreateNetFuseCombinationUnit();
                    break;
                // An Undefined component type does not throw. It yields an inhibit component that
                // stands for "no protection" in the network.
                case ComponentTypeId.Undefined:
                    component = CreateNetInhibit();
                    break;
                case ComponentTypeId.NetSwitch:
                    component = CreateSwitch();
                    break;
                case ComponentTypeId.NetLoad:
                    // For NetLoad, the estimated-load flag picks between a panel-level estimated
                    // load and a circuit load. NetSocket always builds a circuit load.
                    if(createForEstimatedLoad)
                        component = CreateEstimatedLoad();
                    else
                        component = CreateLoad(ComponentTypeId.NetLoad);
                    break;
                case ComponentTypeId.NetSocket:
                    component = CreateLoad(ComponentTypeId.NetSocket);
                    break;
                default:
                    // Any type not listed here, such as an unhandled enum value, stops creation
                    // with an exception before any check runs.
                    throw new InvalidOperationException("Component type not supported: " + type.ToString());
            }
            // Mandatory parameters are checked for every run type. Missing ones are reported
            // through messages; the Boolean result is not used here.
            CheckMandatoryParameters(component, group, messages);
            // Relationship and installation-method conflicts are only looked for on validation
            // runs. Other run types just build the component.
            if (operationType == NetworkOperationType.Validation)
            {
                CheckRelatedParameterValues(component, group, messages);

                // Installation-method consistency only applies to cables, and
                // CheckInstallationMethodValues also requires the Cable group.
                if(type == ComponentTypeId.NetCable)
                    CheckInstallationMethodValues(component, group, messages);                          
            }
            return component;
        }


        /// <summary>
        /// Check mandatory parameters, are they defined
        /// </summary>
        /// <param name="component">Component containing the set parameters</param>
        /// <returns>Value is true, if network element has all mandatory parameters defined</returns>
        private bool CheckMandatoryParameters(NetComponent component, EcodialParameterGroupId groupId, EcodialResult result)
        {
            // The whole body runs inside an MTraceFunc scope created for the current method and
            // disposed on every return path.
            using (MTraceFunc mtf = new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                //Returning from no operation type
                if (groupId == EcodialParameterGroupId.Undefined)
                    return true;

                // Despite its name, this flag stays true only while every mandatory parameter has
                // a value. It turns false at the first missing one.
                Boolean isMandatoryParamNotDefined = true;

                //get mandatory parameters for current node
                List<EcodialParameter> MandatoryParameters = new List<EcodialParameter>();
                // The manager fills MandatoryParameters for the element and this component's type.
                // If it returns false, no check is made and the method returns true.
                if (EcodialParameterManager.Instance.GetMandatoryParameters(this.networkElement, EcodialComponentType.ComponentType(component), MandatoryParameters))
                {
                    // Every undefined mandatory parameter gets its own Error message, so one
                    // component can add several messages to the result.
                    foreach (EcodialParameter mandatoryParam in MandatoryParameters)
                    {
                        if (!mandatoryParam.IsValueDefined)
                        {
                            // The message identifies the component by a name built from the
                            // element, group and component type, not by the component's own Name.
                            string elementID = EcodialNetworkComponent.ConstructComponentName(this.networkElement, groupId, EcodialComponentType.ComponentType(component));
                            string resultString = string.Format("{0}: {1}", mandatoryParam.UIName, ElectricalLocalizations.ParameterOperationStatus_ValueNotDefined);
                            result.AddMessage(new EcodialResultMessage(this.networkElement.ApiElement.Document, EcodialResultCriticality.Error, elementID, this.networkElement.ApiElement.Id, groupId, resultString));
                            isMandatoryParamNotDefined = false;
                        }
                    }
                }
                // Returns true when all mandatory values are defined or none are configured, and
                // false otherwise.
                return isMandatoryParamNotDefined;
            }
        }


        /// <summary>
        /// Function to detect, if there is a parameter conflict between control parameters and parameter values
        /// </summary>
        /// <param name="component">Component to be validated</param>
        /// <returns>Value is false, if conflicts occur</returns>
        private bool CheckRelatedParameterValues(NetComponent component, EcodialParameterGroupId groupId, EcodialResult result)
        {
            // The whole body runs inside an MTraceFunc scope created for the current method.
            using (MTraceFunc mtf = new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                //Returning from no operation type
                if (groupId == EcodialParameterGroupId.Undefined)
                    return true;

                Boolean hasNoConflict = true;
                Dictionary<EcodialParameter, List<EcodialParameter>> conflictingParameters = new Dictionary<EcodialParameter, List<EcodialParameter>>();
                // Only cut-off relationships (CutOffAndRelated and Cut) are requested. Each key is
                // a controlling parameter and each value lists the parameters it governs.
                List<RelationshipType> lookUpConfigurations = new List<RelationshipType>() { RelationshipType.CutOffAndRelated, RelationshipType.Cut };

                if (EcodialParameterManager.Instance.GetParametersWithRelationships(this.networkElement, EcodialComponentType.ComponentType(component), conflictingParameters, lookUpConfigurations))
                {
                    foreach(var pair in conflictingParameters)
                    {
                        EcodialParameter cutOffParam = pair.Key;
                        // Only controlling parameters stored as ElementId are checked. Those with
                        // any other storage type are skipped without a report.
                        if (cutOffParam.StorageType == StorageType.ElementId)
                        {
                            List<EcodialParameter> relatedParameters = pair.Value;

                            foreach (EcodialParameter relParam in relatedParameters)
                            {
                                // The expected value comes from the controlling parameter's
                                // current value and the related parameter's name. When no mapping
                                // yields a value, the related parameter's default is expected
                                // instead.
                                string expectedValue = cutOffParam.RelatedValue(cutOffParam.Value, relParam.Name);
                                if (String.IsNullOrEmpty(expectedValue))
                                    expectedValue = relParam.DefaultValue;

                                // The comparison is ordinal and case-sensitive, so "1.0" and "1"
                                // or "Yes" and "yes" count as a conflict.
                                if (!string.Equals(expectedValue, relParam.Value, StringComparison.Ordinal))
                                {
                                    //add to result
                                    EcodialResultParameters res = new EcodialResultParameters(this.networkElement.ApiElement.Id);
                                    // The expected value is queued as a proposed parameter value
                                    // for this element, group and component type, next to the
                                    // warning.
                                    res.Add(groupId, EcodialComponentType.ComponentType(component), relParam.Name, expectedValue);
                                    result.AddParameters(res);
                                    // The warning names both the conflicting parameter and the
                                    // controlling parameter with its displayed value, so the user
                                    // can see which choice caused it.
                                    string resultString = string.Format("{0}: {1} ({2}: {3})", relParam.UIName, ElectricalLocalizations.Error_ParameterValueConflict, cutOffParam.UIName, cutOffParam.UIValue);
                                    result.AddMessage(new EcodialResultMessage(this.networkElement.ApiElement.Document, EcodialResultCriticality.Warning, component.Name, this.networkElement.ApiElement.Id, groupId, resultString));
                                    hasNoConflict = false;
                                }
                            }
                        }
                    }
                }
                // False when at least one related parameter disagrees with its expected value.
                return hasNoConflict;
            }
        }


        /// <summary>
        /// Function to detect, if the live conductor type, installation code, installation method and reference method values match to each other
        /// </summary>
        /// <param name="component">Component to be validated</param>
        /// <returns>Value is false, if value conflicts occur</returns>
        private bool CheckInstallationMethodValues(NetComponent component, EcodialParameterGroupId groupId, EcodialResult result)
        {
            using (MTraceFunc mtf = new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Only a cable component in the Cable group is checked. Anything else counts as
                // having no conflict.
                if (component.ComponentType != ElectricalNetworkComponentTypeEnumeration.NetCable || groupId != EcodialParameterGroupId.Cable)
                    return true;

                bool hasNoConflict = true;
                Dictionary<EcodialParameter, List<EcodialParameter>> pairParameters = new Dictionary<EcodialParameter, List<EcodialParameter>>();
                // SetValue relationships supply the installation code, live conductor type,
                // installation method and reference method parameters looked up by name below.
                List<RelationshipType> lookUpConfigurations = new List<RelationshipType>() { RelationshipType.SetValue };

                if (EcodialParameterManager.Instance.GetParametersWithRelationships(networkElement, EcodialComponentType.ComponentType(component), pairParameters, lookUpConfigurations))
                {
                    KeyValuePair<EcodialParameter, List<EcodialParameter>> instCode = pairParameters.Where(p => p.Key.Name.Equals("MC_InstallationCode", StringComparison.Ordinal)).FirstOrDefault();
                    KeyValuePair<EcodialParameter, List<EcodialParameter>> conductorType = pairParameters.Where(p => p.Key.Name.Equals("LiveConductorType", StringComparison.Ordinal)).FirstOrDefault();
                    // The conductor type starts as the parameter's stored value. It may be
                    // replaced below by a value already proposed for this panel.
                    string conductorCode = conductorType.Key.Value;
                    KeyValuePair<EcodialParameter, List<EcodialParameter>> installMethod = pairParameters.Where(p => p.Key.Name.Equals("InstallationMethodNumber", StringComparison.Ordinal)).FirstOrDefault();
                    KeyValuePair<EcodialParameter, List<EcodialParameter>> reference = pairParameters.Where(p => p.Key.Name.Equals("ReferenceMethod", StringComparison.Ordinal)).FirstOrDefault();

                    // If an earlier check in the same result already proposed a LiveConductorType
                    // for this element's cable, that proposed value is used instead. This keeps
                    // the installation checks consistent with pending corrections.
                    EcodialResultParameters panelResult = result.ParametersByPanel(networkElement.ApiElement.Id);
                    if (panelResult != null)
                    {
                        Dictionary<string, string> paramsOfComponent = panelResult.ParametersOfComponent(groupId, ComponentTypeId.NetCable);
                        KeyValuePair<string, string> liveConductorType = paramsOfComponent.Where(p => p.Key.Equals("LiveConductorType", StringComparison.Ordinal)).FirstOrDefault();
                        // A default KeyValuePair has a null Key, so an empty key means no proposed
                        // LiveConductorType exists.
                        if (!string.IsNullOrEmpty(liveConductorType.Key))
                            conductorCode = liveConductorType.Value;
                    }

                    EcodialConductorArrangement arrangement;
                    // A conductor code that does not parse as an EcodialConductorArrangement ends
                    // the check with false, without any message.
                    if (!Enum.TryParse(conductorCode, out arrangement))
                        return false;

                    string actualInstallMethod = String.Empty;
                    string actualReferenceMethod = String.Empty;
                    bool enhancedMethodInUse = true;
                    // The installation code and the arrangement's numeric value produce the
                    // installation and reference methods that should be active. They are returned
                    // through the ref strings.
                    EcodialParameterManager.Instance.InstallationCodeDataProvider.GetActiveInstallationMethods(instCode.Key.Value, (int)arrangement, ref actualInstallMethod, ref actualReferenceMethod, ref enhancedMethodInUse, true);

                    // The installation method and the reference method are each compared with the
                    // values just derived. Mismatches add corrections and, for visible parameters,
                    // warnings.
                    hasNoConflict = CheckInstallationMethodValue(component, groupId, installMethod.Key, actualInstallMethod, result);
                    hasNoConflict |= CheckInstallationMethodValue(component, groupId, reference.Key, actualReferenceMethod, result);

                    //checking related parameters
                    Dictionary<string, string> relatedParameters = null;
                    // The installation code map may list further parameters with required values
                    // for this arrangement and method pair. Each one is checked against the
                    // calculation group's parameter of the same name.
                    if (EcodialParameterManager.Instance.GetInstallationCodeMap().GetRelatedParameters(arrangement, actualInstallMethod, actualReferenceMethod, out relatedParameters))
                    {
                        // Only the parameter group whose id matches groupId is searched. If the
                        // element has no such group, the related parameters are not checked.
                        EcodialParameterGroup calculationParamGroup = networkElement.ParameterGroups.Where(g => g.GroupId == groupId).FirstOrDefault();
                        if (calculationParamGroup != null)
                        {
                            foreach (var relatedParam in relatedParameters)
                            {
                                EcodialParameter relatedParamObj = calculationParamGroup.Parameters.Where(p => p.Name.Equals(relatedParam.Key, StringComparison.Ordinal)).FirstOrDefault();
                                hasNoConflict |= CheckInstallationMethodValue(component, groupId, relatedParamObj, relatedParam.Value, result);
                            }
                        }
                    }
                }
                // The result combines the individual checks with OR, as the assignments above
                // show.
                return hasNoConflict;
            }
        }

        /// <summary>
        /// Checks one parameter against a required value. On a mismatch it queues the required
        /// value as a correction and adds a warning unless the parameter is hidden.
        /// </summary>
        private bool CheckInstallationMethodValue(NetComponent component, EcodialParameterGroupId groupId, EcodialParameter param, string value, EcodialResult result)
        {
            bool isValueCorrect = true;
            
            // An integer parameter with a value list only has to hold one of the list's keys,
            // whatever value is passed in. Any other parameter must equal the passed value
            // exactly.
            if (param.ValueList != null && param.StorageType == StorageType.Integer)
            {
                // Item1 of each value-list tuple serves as the key that the stored value is
                // compared with.
                List<string> valueListKeys = param.ValueList.Select(x => x.Item1).ToList();
                if (!valueListKeys.Contains(param.Value))
                    isValueCorrect = false;
            }
            else
            {
                if (!string.Equals(param.Value, value, StringComparison.Ordinal))
                    isValueCorrect = false;
            }

            if (!isValueCorrect)
            {
                EcodialResultParameters parameters = new EcodialResultParameters(networkElement.ApiElement.Id);
                // The proposed value is the required value passed in, even when the mismatch came
                // from the value-list test.
                parameters.Add(groupId, EcodialComponentType.ComponentType(component), param.Name, value);
                result.AddParameters(parameters);
                // Hidden parameters are still corrected through the result parameters, but produce
                // no user-facing warning.
                if (!param.Hidden)
                {
                    // The warning points to the installation code and the live conductor type as
                    // the source of the required value.
                    string resultString = string.Format("{0}: {1} ({2}, {3})",
                    param.UIName, ElectricalLocalizations.Error_InstallationMethodConflict, ElectricalLocalizations.EcodialParam_InstallationCode, ElectricalLocalizations.EcodialParam_LiveConductorType);
                    result.AddMessage(new EcodialResultMessage(this.networkElement.ApiElement.Document, EcodialResultCriticality.Warning, component.Name, this.networkElement.ApiElement.Id, groupId, resultString));
                }

                return false;
            }
            return true;
        }


        /// <summary>
        /// Setting name and results validation identifier to a network component
        /// </summary>
        /// <typeparam name="T">Template based function</typeparam>
        /// <param name="component">Component element where the names are set</param>
        private void SetComponentIdentifiers<T>(ref T component) where T : NetComponent
        {
            // The handle is only attached when results are wanted, so components from an Undefined
            // group carry none.
            if (returnResults)
                component.Handle = handle;

            string name = string.Empty;
            // Name choice: an estimated load uses the element's name, and a circuit uses owner and
            // circuit number (owner "P1" and circuit "3" give "P1-3"). A main panel uses its
            // source component type's name, and a sub-panel uses main panel and circuit names.
            if(createForEstimatedLoad)
            {
                name = this.networkElement.Name;
            }
            else if (networkElement.IsCircuit)
            {
                name = networkElement.OwnerName + "-" + networkElement.CircuitNumber;
            }
            else
            {
                // If the element is neither a circuit nor an EcodialPanel, name stays empty. The
                // component name is then the code followed by a single space.
                EcodialPanel panel = this.networkElement as EcodialPanel;
                if (panel != null)
                {
                    if (panel.IsMainPanel)
                        name = panel.SourceComponentType.Name;
                    else
                        name = panel.MainPanel.Name + "-" + panel.Circuit.Name;
                }
            }
            // The name is prefixed with the component's Code, so one element yields distinct names
            // for its cable, breaker and load.
            component.Name = component.Code + " " + name;
        }

        /// <summary>
        /// Set all component parameters
        /// </summary>
        /// <typeparam name="T">Template based function</typeparam>
        /// <param name="componentType">Network component type</param>
        /// <param name="component">Network component type</param>
        private void SetPropertyValues<T>(ComponentTypeId componentType, ref T component) where T : NetComponent
        {
            // Parameter values are copied onto same-named public properties of the component's
            // runtime type. Parameters with no value or no matching property are skipped.
            List<EcodialParameter> parameters = new List<EcodialParameter>();
            networkElement.GetParametersByComponentType(componentType, ref parameters);
            // Sorting uses EcodialParameter's own comparison, so properties are assigned in that
            // order.
            parameters.Sort();

            foreach (EcodialParameter param in parameters)
            {
                if (param.Value == null)
                    continue;

                //Get reflection information about the specific parameter 
                PropertyInfo prop = component.GetType().GetProperty(param.Name);
                if (prop == null)
                    continue;

                //Because of localization issues there might occur problems with decimal separators in calculation tasks
                //conversions
                string parameterValue = param.Value;
                // Double values are rewritten to the current culture's decimal separator. For
                // example, in a "." culture "12,500" becomes "12.500", then trimming gives "12.5",
                // and "10,0" becomes "10".
                if (param.StorageType == StorageType.Double)
                {
                    string localeDecimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;

                    if (localeDecimalSeparator.Equals("."))
                        parameterValue = param.Value.Replace(",", ".");
                    else
                        parameterValue = param.Value.Replace(".", ",");

                    // Trailing zeros are only trimmed when a separator is present, so integers
                    // such as "100" keep their zeros.
                    if (parameterValue.Contains(localeDecimalSeparator))
                        parameterValue = parameterValue.TrimEnd('0').TrimEnd(localeDecimalSeparator.ToCharArray());  // first trim redundant zeros - width cannot contain ','
                }
                MTrace.WriteLine(MTrace.Note, "\t{0,-15}{1,-40}{2,-30}", "Parameter:", param.Name, parameterValue);
                // The value is assigned as a string, so every matched property must accept a
                // string. PropertyInfo.SetValue does not convert types.
                prop.SetValue(component, parameterValue);
            }
        }

        /// <summary>
        /// Builds the panel's busbar. It sets the handle directly, whatever the group, and names
        /// the busbar after the element rather than through SetComponentIdentifiers.
        /// </summary>
        private NetBusbar CreateBusbar()
        {
            // Only panels have busbars; any other element throws before a component is made.
            if (!this.networkElement.IsPanel)
                throw new InvalidOperationException("Network element is not a panel");

            NetBusbar busbar = new NetBusbar
            {
                LvBoardName = "UC " + networkElement.Name,
                Handle = handle
            };
            busbar.Name = busbar.Code + " " + networkElement.Name;

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", busbar.ComponentType.ToString(), busbar.Name);

            this.SetPropertyValues<NetBusbar>(ComponentTypeId.NetBusbar, ref busbar);

            // These fixed values are set after the parameter copy, so they replace any parameter
            // values with the same names.
            busbar.Range = "Any";
            busbar.IP = "Undefined";
            // One pole gives single phase and two poles give two phases. Any other count,
            // including zero, is treated as three phases with neutral.
            if (networkElement.NumberOfPoles == 1)
                busbar.Polarity = "OnePhase";
            else if (networkElement.NumberOfPoles == 2)
                busbar.Polarity = "TwoPhases";
            else
                busbar.Polarity = "ThreePhasesNeutral";
            return busbar;
        }

        /// <summary>
        /// Builds a cable, either from the element's parameters or, for a panel's estimated load,
        /// from fixed standard values.
        /// </summary>
        private NetCable CreateCable()
        {
            NetCable cable = new NetCable();
            this.SetComponentIdentifiers(ref cable);

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", cable.ComponentType.ToString(), cable.Name);

            // Set before the parameter copy, so a parameter named ComponentChoice would replace
            // it.
            cable.ComponentChoice = "Cable";

            //work-around for cable constitution
            if (networkElement.NumberOfPoles == 1)
                cable.ConductorConstitution = "_1P_TrueN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE";
            else if (networkElement.NumberOfPoles == 2)
                cable.ConductorConstitution = "_2P_FalseN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE";
            else
                cable.ConductorConstitution = "_3P_TrueN_TruePE_FalsePEN_FalseNr_TrueMulti_FalseInsulated_FalseSepPE";

            //In case of estimated load the panel is typically not properly sized at this point. Hence use a standard cable size in the load calculations.
            if (createForEstimatedLoad && !networkElement.IsCircuit)
            {
                // Every value in this block is fixed and the method returns before
                // SetPropertyValues, so the element's own cable parameters are ignored here.
                cable.Length = "1";
                cable.LiveConductorType = "Multi_core";
                cable.PhaseConductorCore = "Copper";
                cable.NeutralConductorCore = "Copper";
                cable.PEConductorCore = "Copper";
                cable.Insulation = "PR";
                cable.PEConductorType = "IncludedPE";
                cable.SizingCurrentChoice = "Ir";
                cable.InstallationMethod = "31/E";
                cable.KUser = "1";
                cable.PhaseConductorNumberOf = "10";
                cable.PhaseConductorCrossSectionArea = "240";
                cable.NeutralConductorNumberOf = "10";
                cable.NeutralConductorCrossSectionArea = "240";
                cable.PEConductorNumberOf = "10";
                cable.PEConductorCrossSectionArea = "240";
                cable.IsSolutionLocked = "True"; // This value cannot be modified by the user
                // A two-pole panel gets no neutral, which matches the two-pole conductor
                // constitution chosen above.
                if(networkElement.NumberOfPoles == 2)
                    cable.HasNeutral = "False";
                else
                    cable.HasNeutral = "True";
                return cable;
            }

            // Circuits, and runs that are not estimated-load runs, take all cable properties from
            // the element's NetCable parameters.
            this.SetPropertyValues<NetCable>(ComponentTypeId.NetCable, ref cable);
            return cable;
        }

        private NetBts CreateNetBts()
        {
            NetBts component = new NetBts();
            this.SetComponentIdentifiers(ref component);

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", component.ComponentType.ToString(), component.Name);

            this.SetPropertyValues<NetBts>(ComponentTypeId.NetBts, ref component);

            // Set after the parameter copy, so this fixed choice always wins over a parameter of
            // the same name.
            component.ComponentChoice = "Bts";
            return component;
        }

        /// <summary>
        /// Builds a low-voltage feeder for a panel, with a fixed " LV Source" name suffix after the
        /// code.
        /// </summary>
        private NetLvNetworkFeeder CreateNetLvNetworkFeeder()
        {
            if (!this.networkElement.IsPanel)
                throw new InvalidOperationException("Network element is not a panel");

            NetLvNetworkFeeder component = new NetLvNetworkFeeder
            {
                Handle = handle
            };
            component.Name = component.Code + " " + "LV Source";

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", component.ComponentType.ToString(), component.Name);

            this.SetPropertyValues<NetLvNetworkFeeder>(ComponentTypeId.NetLVNetworkFeeder, ref component);

            return component;
        }

        /// <summary>
        /// Builds a generator for a panel, named by code plus " Generator", with properties from
        /// the NetSynchronousGenerator parameters.
        /// </summary>
        private NetSynchronousGenerator CreateNetSynchronousGenerator()
        {
            if(!this.networkElement.IsPanel)
                throw new InvalidOperationException("Network element is not a panel");

            NetSynchronousGenerator component = new NetSynchronousGenerator
            {
                Handle = handle
            };
            component.Name = component.Code + " " + "Generator";

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", component.ComponentType.ToString(), component.Name);

            this.SetPropertyValues<NetSynchronousGenerator>(ComponentTypeId.NetSynchronousGenerator, ref component); 

            return component;
        }

        /// <summary>
        /// Builds a medium-voltage source for a panel, with the handle set directly and the name
        /// suffix " MV Source".
        /// </summary>
        private NetSource CreateNetSource()
        {
            if(!this.networkElement.IsPanel)
                throw new InvalidOperationException("Network element is not a panel");

            NetSource component = new NetSource
            {
                Handle = handle
            };
            component.Name = component.Code + " " + "MV Source";

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", component.ComponentType.ToString(), component.Name);

            this.SetPropertyValues<NetSource>(ComponentTypeId.NetSource, ref component); 

            return component;
        }

        /// <summary>
        /// Builds a medium-voltage cable for a panel. It uses the same " MV Source" name suffix as
        /// the source, so the Code prefix is what tells them apart.
        /// </summary>
        private NetMVCable CreateNetMVCable()
        {
            if (!this.networkElement.IsPanel)
                throw new InvalidOperationException("Network element is not a panel");

            NetMVCable component = new NetMVCable
            {
                Handle = handle
            };
            component.Name = component.Code + " " + "MV Source";

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", component.ComponentType.ToString(), component.Name);

            this.SetPropertyValues<NetMVCable>(ComponentTypeId.NetMVCable, ref component);
            return component;
        }

        /// <summary>
        /// Builds a medium-voltage protection device for a panel, named with the " MV Source"
        /// suffix and filled from NetMVProtection parameters.
        /// </summary>
        private NetMVProtection CreateNetMVProtection()
        {
            if (!this.networkElement.IsPanel)
                throw new InvalidOperationException("Network element is not a panel");

            NetMVProtection component = new NetMVProtection
            {
                Handle = handle
            };
            component.Name = component.Code + " " + "MV Source";

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", component.ComponentType.ToString(), component.Name);

            this.SetPropertyValues<NetMVProtection>(ComponentTypeId.NetMVProtection, ref component); 

            return component;
        }

        /// <summary>
        /// Builds a power transformer for a panel, named with the " MV Source" suffix and filled
        /// from NetPowerTransformer parameters.
        /// </summary>
        private NetPowerTransformer CreateNetPowerTransformer()
        {
            if (!this.networkElement.IsPanel)
                throw new InvalidOperationException("Network element is not a panel");

            NetPowerTransformer component = new NetPowerTransformer
            {
                Handle = handle
            };
            component.Name = component.Code + " " + "MV Source";

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", component.ComponentType.ToString(), component.Name);

            this.SetPropertyValues<NetPowerTransformer> (ComponentTypeId.NetPowerTransformer, ref component); 

            return component;
        }

        private NetCircuitBreaker CreateNetCircuitBreaker()
        {
            NetCircuitBreaker component = new NetCircuitBreaker();
            this.SetComponentIdentifiers(ref component);

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", component.ComponentType.ToString(), component.Name);

            this.SetPropertyValues<NetCircuitBreaker>(ComponentTypeId.NetCircuitBreaker, ref component); 

            // Set after the parameter copy, so the component always reports itself as a circuit
            // breaker.
            component.ComponentChoice = "CircuitBreaker";
            return component;
        }

        private NetFuseCombinationUnit CreateNetFuseCombinationUnit()
        {
            NetFuseCombinationUnit component = new NetFuseCombinationUnit();
            this.SetComponentIdentifiers(ref component);

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", component.ComponentType.ToString(), component.Name);

            this.SetPropertyValues<NetFuseCombinationUnit>(ComponentTypeId.NetFuseCombinationUnit, ref component); 

            component.ComponentChoice = "FuseCombinationUnit";
            // Only exactly three poles gives "False"; one, two or any other count gives "True".
            // The value is set after the parameter copy, so it wins.
            if (networkElement.NumberOfPoles == 3)
                component.IsFuseSizedAlone = "False";
            else
                component.IsFuseSizedAlone = "True";
                
            return component;
        }

        /// <summary>
        /// Used for the Undefined type. It copies no parameters and only names the component and
        /// marks it as having no protection.
        /// </summary>
        private NetInhibit CreateNetInhibit()
        {
            NetInhibit component = new NetInhibit();
            this.SetComponentIdentifiers(ref component);

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", component.ComponentType.ToString(), component.Name);

            component.ComponentChoice = "NoProtection";
            return component;
        }

        /// <summary>
        /// A switch gets only a name and, when results are wanted, a handle. No parameter values
        /// are copied onto it.
        /// </summary>
        private NetSwitch CreateSwitch()
        {
            NetSwitch component = new NetSwitch();
            this.SetComponentIdentifiers(ref component);

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", component.ComponentType.ToString(), component.Name);

            return component;
        }

        /// <summary>
        /// Builds a panel's estimated load from the panel's NetLoad parameters. Its name uses the
        /// element name directly, as Create takes this path only when the estimated-load flag is
        /// set.
        /// </summary>
        private NetLoad CreateEstimatedLoad()
        {
            if(!this.networkElement.IsPanel)
                throw new InvalidOperationException("Network element is not a panel");

            NetLoad component = new NetLoad
            {
                Handle = handle
            };
            component.Name = component.Code + " " + networkElement.Name;

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", component.ComponentType.ToString(), component.Name);

            this.SetPropertyValues<NetLoad>(ComponentTypeId.NetLoad, ref component); 

            return component;
        }

        private NetLoad CreateLoad(ComponentTypeId loadType)
        {
            // Circuit loads and sockets require a circuit element; panels must use the
            // estimated-load path instead.
            if (!this.networkElement.IsCircuit)
                throw new InvalidOperationException("Network element is not a circuit");

            NetLoad component = null;
            // NetSocket is stored in a NetLoad variable, so it must derive from NetLoad.
            // Reflection in SetPropertyValues still sees the socket's own properties.
            if (loadType == ComponentTypeId.NetLoad)
                component = new NetLoad();
            else
                component = new NetSocket();

            this.SetComponentIdentifiers(ref component);

            MTrace.WriteLine(MTrace.Note, "Component {0}: {1}", EcodialComponentType.ComponentType(component).ToString(), component.Name);

            // loadType decides which parameter set is read, so sockets take NetSocket parameters
            // even though T is NetLoad.
            this.SetPropertyValues<NetLoad>(loadType, ref component); 

            return component;
        }


    }
}
