/*
 * Builds editable property lists for electrical network components and answers step-by-step
 * catalogue queries for their manual choices. Create sets the thread culture and regulation area,
 * resolves the component type name and dispatches through _map to one generator per component
 * type. Most generators create a kernel component through the factory and turn its
 * ElectricalProperty members into ElectricalPropertyAttribute entries by reflection, using the
 * shared PropertyMapper. Some also append display-result, catalogue and RCD attributes. The public
 * Get...Values methods return the allowed options for one selector, filtered by the earlier
 * choices held in the param object. Transformer generation picks valid defaults in sequence, then
 * sizes the transformer, and retries with the last authorized rating when the result is
 * undersized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Utilities;
using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
using JaldeMex.CustomerSoftware.Kernel.ElectricalResources.Neutral;
using JaldeMex.CustomerSoftware.Kernel.ElectricalManualChoiceController;
using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Wishes;
using JaldeMex.CustomerSoftware.Kernel.ElectricalSolutionRuntimeData;


using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Threading;
using NetCircuitBreaker = JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker;
using NetFuseCombinationUnit = JaldeMex.EAP.FunctionalBlockBuilder.NetFuseCombinationUnit;

namespace JaldeMex.EAP.CalculationEngine
{
    /// <summary>
    /// Holds no per-request state other than the thread culture and regulation area that Create
    /// writes. Because of that, one instance can serve successive requests, as long as each request
    /// goes through Create first or the caller sets the culture itself.
    /// </summary>
    class PropertyGenerator
    {
        /// <summary>
        /// Shared mapper used by every reflection helper below. For each public property name of an
        /// ElectricalProperty, Map is called once with the same target attribute, so one attribute
        /// is filled field by field from one kernel property.
        /// </summary>
        PropertyMapper pm = new PropertyMapper();

        /// <summary>
        /// Dispatch table from a network component type to the generator that builds its
        /// PropertyContainer. It is filled once in the constructor, and Create only reads it.
        /// Adding the same type twice makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<Type, Func<PropertyContainerParam,PropertyContainer>> _map
           = new Dictionary<Type, Func<PropertyContainerParam, PropertyContainer>>();

        

        /// <summary>
        /// Registers one generator per supported component type. Create can reach a key only if
        /// asm.GetType finds a type of that name in the assembly that holds NetComponent.
        /// </summary>
        public PropertyGenerator()
        {
            _map.Add(typeof(NetBts), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateBtsProperty));
            _map.Add(typeof(NetBusbar), new Func<PropertyContainerParam,PropertyContainer>(this.GenerateBusbarProperty));
            _map.Add(typeof(NetCable), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateCableProperty));
            _map.Add(typeof(NetDirectLink), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateDirectLinkProperty));
            // NetCircuitBreaker and NetFuseCombinationUnit resolve through the using aliases at
            // the top of the file to the FunctionalBlockBuilder types, not to same-named kernel
            // types.
            _map.Add(typeof(NetCircuitBreaker), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateCircuitBreakerProperty));
            _map.Add(typeof(NetFuseCombinationUnit), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateFuseProperty));
            _map.Add(typeof(NetLoad), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateLoadProperty));
            _map.Add(typeof(NetLvNetworkFeeder), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateLVSourceProperty));
            _map.Add(typeof(NetMVCable), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateMVCableProperty));
            _map.Add(typeof(NetSource), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateMVSourceProperty));
            _map.Add(typeof(NetMVProtection), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateMVProtectionProperty));
            _map.Add(typeof(NetPowerTransformer), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateTransformerProperty));
            // A NetSynchronousGenerator request is served by a generator that builds the kernel
            // SynchronousGenerator through the factory.
            _map.Add(typeof(NetSynchronousGenerator), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateNetAsynchronousGeneratorProperty));
            _map.Add(typeof(NetSocket), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateSocketProperty));
            _map.Add(typeof(NetLighting), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateLightingProperty));
            // The project-level entry is keyed by ElectricalDistributionNetwork and delegates to
            // ProjectParametersHandler rather than to a factory component.
            _map.Add(typeof(ElectricalDistributionNetwork), new Func<PropertyContainerParam, PropertyContainer>(this.GeneratePorjectParametersproperty));
            _map.Add(typeof(NetSwitch), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateSwitchProperty));
            _map.Add(typeof(NetCapacitor), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateCapacitorProperty));
            _map.Add(typeof(NetBtsDistribution), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateBtsDistributionProperty));
            _map.Add(typeof(NetBtsRiser), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateBtsRiserProperty));
            _map.Add(typeof(NetAsynchronousMotor), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateMotorLoadProperty));
            _map.Add(typeof(NetVariableSpeedDrive), new Func<PropertyContainerParam, PropertyContainer>(this.GenerateVariableSpeedDriveProperty));

            GetSyncronizedProperty(null);
          
        }

        /// <summary>
        /// Builds the switch property list in three layers: the Switch component's own properties,
        /// then the switch display-result properties without Polarity, then the RCD catalogue
        /// attributes for a switch location. It finishes by forcing the earth-leakage defaults, so
        /// the caller sees them as starting values.
        /// </summary>
        private PropertyContainer GenerateSwitchProperty(PropertyContainerParam param)
        {
            Switch _switch = ElectricalComponentFactory.Instance.CreateSwitch();           
            PropertyContainer pc = new PropertyContainer();

            // GetSyncronizedProperty returns a new list here because the component is not null, so
            // the AddRange and later Add calls work on that list.
            pc.PropertyList = GetSyncronizedProperty(_switch);
            JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults.SwitchDisplayResult switchDisplayResult = JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults.Neutral.Utilities.DisplayResultFactory.Instance.CreateSwitchDisplayResult();
            // The display result comes from its own factory and goes through the switch-specific
            // mapper, which drops Polarity and skips null properties.
            pc.PropertyList.AddRange(GetSyncronizedSwitchSolutionProperty(switchDisplayResult));

            // Collects caller-supplied RCD choices. Any field left unset keeps the
            // RcdBreakerConfig default and is later ignored by the catalogue builder if empty.
            RcdBreakerConfig rcdProperty = new RcdBreakerConfig();
            // ParamDefaults is optional. When it is null no override is read, and the RCD
            // catalogue is built from defaults at 400 V.
            if (param.ParamDefaults != null)
            {
                // GetPropValue uses the member name in the lambda as the dictionary key. For
                // example, x => x.Implementation looks up the key "Implementation" and returns an
                // empty string when that key is absent.
                string Implementation = GetPropValue<NetSwitch>(param.ParamDefaults, x => x.Implementation);
                if (!String.IsNullOrEmpty(Implementation)) { rcdProperty.Implementation = Implementation;  }
              
                string Class = GetPropValue<NetSwitch>(param.ParamDefaults, x => x.Class);
                if (!String.IsNullOrEmpty(Class)) { rcdProperty.Class = Class; }

                string Designation = GetPropValue<NetSwitch>(param.ParamDefaults, x => x.RcdDesignation);
                if (!String.IsNullOrEmpty(Designation)) { rcdProperty.Designation = Designation; }

                string Rating = GetPropValue<NetSwitch>(param.ParamDefaults, x => x.RcdRating);
                if (!String.IsNullOrEmpty(Rating)) { rcdProperty.Rating = Rating; }

                string PolesCount = GetPropValue<NetSwitch>(param.ParamDefaults, x => x.PolesCount);
                if (!String.IsNullOrEmpty(PolesCount)) { rcdProperty.PolesCount = PolesCount; }

                string SensivityMode = GetPropValue<NetSwitch>(param.ParamDefaults, x => x.SensivityMode);
                if (!String.IsNullOrEmpty(SensivityMode)) { rcdProperty.SensivityMode = SensivityMode; }
                string Sensivities = GetPropValue<NetSwitch>(param.ParamDefaults, x => x.Sensivities);
                if (!String.IsNullOrEmpty(Sensivities)) { rcdProperty.Sensivities = Sensivities; }
                string TempoMode = GetPropValue<NetSwitch>(param.ParamDefaults, x => x.TempoMode);
                if (!String.IsNullOrEmpty(TempoMode)) { rcdProperty.TempoMode = TempoMode; }
                // InputVoltage is looked up by a literal key rather than through a NetSwitch
                // member. For an absent key FirstOrDefault returns a default pair whose Value is
                // null, which the null-or-empty check then skips. A non-numeric value makes
                // Convert.ToInt16 throw.
                string InputVoltage = param.ParamDefaults.Where(x => x.Key.ToString() == "InputVoltage").FirstOrDefault().Value;
                if (!String.IsNullOrEmpty(InputVoltage)) { rcdProperty.InputVoltage = Convert.ToInt16(InputVoltage); }
            }

            // The switch variant always uses the Industrial standard and the RcdOther location. It
            // appends nine RCD attributes to the same container and returns that container.
            pc = GetRcdCatalogValuesForSwitch(rcdProperty, pc);
            // This step must run after the catalogue attributes are added, because it looks up the
            // RCD.MAN and EC.SWG attributes by Id and writes their defaults.
            UpdateRcdPropertyDefaultValue(pc);
            return pc;
        }
        /// <summary>
        /// Capacitor properties come only from the reflected component, with no catalogue or
        /// display-result additions.
        /// </summary>
        private PropertyContainer GenerateCapacitorProperty(PropertyContainerParam param)
        {
            Capacitor capacitor = ElectricalComponentFactory.Instance.CreateCapacitor();
            PropertyContainer pc = new PropertyContainer();

            pc.PropertyList = GetSyncronizedProperty(capacitor);
            return pc;
        }

        /// <summary>
        /// Project parameters are built entirely by ProjectParametersHandler from the same param;
        /// this class adds nothing to its container.
        /// </summary>
        private PropertyContainer GeneratePorjectParametersproperty(PropertyContainerParam param)
        {

            ProjectParametersHandler ProjectParameters = new ProjectParametersHandler();
            PropertyContainer pc = ProjectParameters.GetProperties(param);

            return pc;
        }

        /// <summary>
        /// Lighting properties come only from the reflected component; the param is not read.
        /// </summary>
        private PropertyContainer GenerateLightingProperty(PropertyContainerParam arg)
        {
            Lighting lighting = ElectricalComponentFactory.Instance.CreateLighting();
            PropertyContainer pc = new PropertyContainer();

            pc.PropertyList = GetSyncronizedProperty(lighting);
            return pc;
        }

        /// <summary>
        /// A socket gets its reflected properties plus the phase-connection choice that
        /// GetConnectionProperty builds by hand.
        /// </summary>
        private PropertyContainer GenerateSocketProperty(PropertyContainerParam arg)
        {
            Socket Socket = ElectricalComponentFactory.Instance.CreateSocket();
            PropertyContainer pc = new PropertyContainer();

            pc.PropertyList = GetSyncronizedProperty(Socket);
            // The connection attribute is appended last, after all reflected properties.
            pc.PropertyList.Add(GetConnectionProperty());
            
           

            return pc;
        }

        /// <summary>
        /// Generator properties come only from the reflected component; the param is not read.
        /// </summary>
        private PropertyContainer GenerateNetAsynchronousGeneratorProperty(PropertyContainerParam arg)
        {
            CustomerSoftware.Kernel.ElectricalEquipment.SynchronousGenerator synchronousGenerator = ElectricalComponentFactory.Instance.CreateSynchronousGenerator();
            PropertyContainer pc = new PropertyContainer();

            pc.PropertyList = GetSyncronizedProperty(synchronousGenerator);
            return pc;
           
        }

        /// <summary>
        /// Builds the busbar trunking property list: reflected properties of a Bts link, followed
        /// by the catalogue attributes Range, Designation and Constitution.
        /// </summary>
        private PropertyContainer GenerateBtsProperty(PropertyContainerParam param)
        {
            PropertyContainer pc = new PropertyContainer();
            JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Bts bts = ElectricalComponentFactory.Instance.CreateBtsLink();
            pc.PropertyList = GetSyncronizedProperty(bts);

            // Only Range can be preset from ParamDefaults. With no defaults, the catalogue
            // controller keeps its own initial range.
            BtsSolutionConfig catProp = new BtsSolutionConfig();
            if (param.ParamDefaults != null)
            {
                string Range = GetPropValue<NetBts>(param.ParamDefaults, x => x.Range);
                if (!String.IsNullOrEmpty(Range)) { catProp.Range = Range; }
            }

            // The catalogue attributes are appended to the same container, so they follow the
            // reflected properties.
            pc = GetBtsEntireCatalogue(catProp, pc);
            return pc;

        }

        /// <summary>
        /// Reads the BTS manual-choice catalogue and appends three attributes in the order Range,
        /// Designation, Constitution. When param.Range is set, it is written into the controller
        /// before any attribute is captured, so all three attributes are read with that range
        /// applied.
        /// </summary>
        public PropertyContainer GetBtsEntireCatalogue(BtsSolutionConfig param, PropertyContainer propContainer)
        {
            // The controller gets a null first argument and an empty application-type list, so
            // this path does not pass an application filter.
            BtsManualChoiceController mcController = new BtsManualChoiceController(null, new List<JaldeMex.CustomerSoftware.Kernel.ElectricalResources.BtsApplicationTypeOf>());
            // An empty or null range leaves the controller's own range value in place.
            if (!String.IsNullOrEmpty(param.Range)) { mcController.Range.Value = param.Range; }

            ElectricalPropertyAttribute ele;
            // Each attribute is a fresh snapshot made through the PropertyMapper; later changes to
            // the controller do not reach attributes already added.
            ele = GetElectricalPropertyAttribute(mcController.Range);
            propContainer.PropertyList.Add(ele);


            ele = GetElectricalPropertyAttribute(mcController.Designation);
            propContainer.PropertyList.Add(ele);

            ele = GetElectricalPropertyAttribute(mcController.Constitution);
            propContainer.PropertyList.Add(ele);

            return propContainer;
        }


        /// <summary>
        /// Turns every public property whose type derives from ElectricalProperty into one
        /// ElectricalPropertyAttribute, in the order reflection returns them. A null component
        /// returns null rather than an empty list, so callers that add to the result need a
        /// non-null component.
        /// </summary>
        private List<ElectricalPropertyAttribute> GetSyncronizedProperty(ElectricalComponent comp)
        {
            // A null input yields null, not an empty list.
            if (comp == null)
                return null;

            Type componentType = comp.GetType();
            // Only public properties are returned, and .NET does not guarantee their order, so
            // consumers should find attributes by Id rather than by position.
            System.Reflection.PropertyInfo[] componentProps = componentType.GetProperties();
            List<ElectricalPropertyAttribute> ListChildElement = new List<ElectricalPropertyAttribute>();

            foreach (var compProp in componentProps)
            {
                // IsSubclassOf is strict, so a property declared exactly as ElectricalProperty is
                // not included; only derived property types are mapped.
                if (compProp.PropertyType.IsSubclassOf(typeof(CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty)))
                {
                    ElectricalPropertyAttribute mappedProp = new ElectricalPropertyAttribute();
                    // Unlike the display-result helpers, this loop has no null check before
                    // calling ep.GetType, so every mapped component property is expected to hold
                    // an instance.
                    CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty ep = compProp.GetValue(comp, null) as CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty;

                    // Each public member name of the concrete property type is passed to the
                    // mapper, which decides which of them it fills.
                    foreach (var item in ep.GetType().GetProperties())
                    {
                        pm.Map(mappedProp,ep, item.Name);
                    }

                    ListChildElement.Add(mappedProp);
                }
            }

            return ListChildElement;
        }

        /// <summary>
        /// Same reflection mapping as GetSyncronizedProperty but for a display result. It is used
        /// for the fuse, circuit breaker, cable and switchboard results, which may hold unset
        /// properties.
        /// </summary>
        private List<ElectricalPropertyAttribute> GetSyncronizedSolutionProperty(JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults.DisplayResult comp)
        {
            Type componentType = comp.GetType();
            System.Reflection.PropertyInfo[] componentProps = componentType.GetProperties();
            List<ElectricalPropertyAttribute> ListChildElement = new List<ElectricalPropertyAttribute>();

            foreach (var compProp in componentProps)
            {
                if (compProp.PropertyType.IsSubclassOf(typeof(CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty)))
                {
                    ElectricalPropertyAttribute mappedProp = new ElectricalPropertyAttribute();
                    CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty ep = compProp.GetValue(comp, null) as CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty;

                    // Display-result properties that are null are skipped, so the returned list
                    // may be shorter than the number of matching properties.
                    if(ep == null){
                        continue;
                    }
                    
                    foreach (var item in ep.GetType().GetProperties())
                    {
                        pm.Map(mappedProp,ep, item.Name);
                    }

                    ListChildElement.Add(mappedProp);
                }
            }

            return ListChildElement;
        }

        /// <summary>
        /// Wraps a single ElectricalProperty, such as the fuse controller's HasNeutralFuse, into a
        /// one-element attribute list, so callers can AddRange it like the other helpers.
        /// </summary>
        private List<ElectricalPropertyAttribute> GetSyncronizedFuseSolutionProperty(CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty syncProp)
        {


            List<ElectricalPropertyAttribute> ListChildElement = new List<ElectricalPropertyAttribute>();
            ElectricalPropertyAttribute mappedProp = new ElectricalPropertyAttribute();
            CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty ep = syncProp;

            foreach (var item in ep.GetType().GetProperties())
            {
                pm.Map(mappedProp, ep, item.Name);
            }

            ListChildElement.Add(mappedProp);

            return ListChildElement;
        }

        /// <summary>
        /// Display-result mapping for switches. It is identical to GetSyncronizedSolutionProperty
        /// except that a property named Polarity is always left out, and null properties are
        /// skipped.
        /// </summary>
        private List<ElectricalPropertyAttribute> GetSyncronizedSwitchSolutionProperty(JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults.DisplayResult comp)
        {
            Type componentType = comp.GetType();
            System.Reflection.PropertyInfo[] componentProps = componentType.GetProperties();
            List<ElectricalPropertyAttribute> ListChildElement = new List<ElectricalPropertyAttribute>();

            foreach (var compProp in componentProps)
            {
                if (compProp.PropertyType.IsSubclassOf(typeof(CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty)))
                {
                    // The exclusion matches the reflected property name exactly and is
                    // case-sensitive.
                    if (compProp.Name == "Polarity")
                        continue;

                    ElectricalPropertyAttribute mappedProp = new ElectricalPropertyAttribute();
                    CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty ep = compProp.GetValue(comp, null) as CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty;

                    if (ep == null)
                    {
                        continue;
                    }

                    foreach (var item in ep.GetType().GetProperties())
                    {
                        pm.Map(mappedProp,ep, item.Name);
                    }

                    ListChildElement.Add(mappedProp);
                }
            }

            return ListChildElement;
        }



        /// <summary>
        /// Maps one ElectricalProperty into a new attribute. The catalogue builders use it to
        /// snapshot controller properties after their values have been applied.
        /// </summary>
        private ElectricalPropertyAttribute GetElectricalPropertyAttribute(CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty ep)
        {
            ElectricalPropertyAttribute mappedProp = new ElectricalPropertyAttribute();

            foreach (var item in ep.GetType().GetProperties())
            {
                pm.Map(mappedProp, ep, item.Name);
            }


            return mappedProp;
        }

        /// <summary>
        /// Entry point for property generation. The request's language and regulation area are
        /// applied first, then ComponentType is resolved as a full type name inside the assembly of
        /// NetComponent and dispatched through _map. A type that is found but not registered yields
        /// null.
        /// </summary>
        internal PropertyContainer Create(PropertyContainerParam param)
        {     
            // This must precede dispatch because generators format and parse numbers with the
            // current culture and read regulation-dependent resources.
            SetCultureandRegulationArea(param); 
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetAssembly(typeof(NetComponent));
                              
            // Assembly.GetType returns null for a name it does not find, and
            // Dictionary.ContainsKey throws ArgumentNullException on a null key, so ComponentType
            // must name a type that exists in that assembly.
            Type net = asm.GetType(param.ComponentType);

            // Lookup is by exact Type, so a subclass of a registered type is not matched.
            if (_map.ContainsKey(net))
            {
                return _map[net].Invoke(param);
            }
            else
                return null;
        }        

        /// <summary>
        /// Side effects only: it changes the culture of the calling thread, and it writes the
        /// regulation area into the ElectricalResourcesResources singleton. Both persist after
        /// Create returns and are seen by any later call on that thread or that singleton.
        /// </summary>
        private void SetCultureandRegulationArea(PropertyContainerParam param)
        {            
            // The CultureInfo constructor throws for an unknown culture name, so Language must be
            // a valid culture such as "en-US".
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo(param.Language);

            // The supported flag is set before the area setting, in that order.
            CustomerSoftware.Kernel.ElectricalResources.Neutral.Utilities.ElectricalResourcesResources.Instance.IsRegulationAreaSupported = true;
            CustomerSoftware.Kernel.ElectricalResources.Neutral.Utilities.ElectricalResourcesResources.Instance.RegulationAreaSetting = param.RegulationArea;
        }

        /// <summary>
        /// Returns the authorized transformer values for one step of a fixed sequence: insulation,
        /// losses type, primary connection, secondary connection. GetValue selects the step by
        /// matching the name of a GetTransformerValuesEnum member. Each step filters by all earlier
        /// choices in param, and an unmatched GetValue returns an empty list.
        /// </summary>
        public List<String> GetTransformerValues(TransformerSizingParameter param)
        {
            List<String> transfomerValues = new List<string>();

            // GetValue is compared as a string to the enum member name, so a value with different
            // spelling or case matches no branch.
            if (param.GetValue == GetTransformerValuesEnum.GetInsulationList.ToString())
            {
                // Convert.ToInt16 rounds the double Vr to the nearest integer (for example 410.0
                // becomes 410) and throws OverflowException above 32767.
                transfomerValues = CustomerSoftware.Kernel.ElectricalDataApi.TransformerSearch.ReadListAuthorizedInsulationOfTransformerMethod1(param.Frequency, param.VrInput, Convert.ToInt16(param.Vr));
            }
            else if (param.GetValue == GetTransformerValuesEnum.GetLossesTypeList.ToString())
            {
                // Losses types additionally depend on the insulation chosen in the previous step.
                transfomerValues = CustomerSoftware.Kernel.ElectricalDataApi.TransformerSearch.ReadListAuthorizedLossesTypeOfTransformerMethod1(param.Frequency, param.Insulation, param.VrInput, Convert.ToInt16(param.Vr));

            }
            else if (param.GetValue == GetTransformerValuesEnum.GetPrimaryConnectionList.ToString())
            {
                // Primary connections add the losses type to the earlier filters.
                transfomerValues = CustomerSoftware.Kernel.ElectricalDataApi.TransformerSearch.ReadListAuthorizedPrimaryConnectionOfTransformerMethod1(param.Frequency, param.Insulation, param.VrInput, Convert.ToInt16(param.Vr), param.LossesType);
            }

            else if (param.GetValue == GetTransformerValuesEnum.GetSeconadryConnectionList.ToString())
            {
                // Secondary connections add the chosen primary connection, so all four values must
                // be filled in sequence.
                transfomerValues = CustomerSoftware.Kernel.ElectricalDataApi.TransformerSearch.ReadListAuthorizedSecondaryConnectionOfTransformerMethod1(param.Frequency, param.Insulation, param.VrInput, Convert.ToInt16(param.Vr), param.LossesType, param.InputConnection);
            }

            // The list is whatever the data API returned, or an empty list when no branch matched.
            return transfomerValues;
        }
        /// <summary>
        /// Final step of the transformer sequence: authorized ratings for the full set of choices,
        /// including the output connection. The last argument is passed as false.
        /// </summary>
        public List<double> GetTransformerRatingvalues(TransformerSizingParameter param)
        {
            List<double> cycloValues = CustomerSoftware.Kernel.ElectricalDataApi.TransformerSearch.ReadListAuthorizedRatingOfTransformerMethod1(param.Frequency, param.Insulation, param.VrInput, Convert.ToInt16(param.Vr), param.LossesType, param.InputConnection, param.OutputConnection, false);

            return cycloValues;
        }

        /// <summary>
        /// Returns the options for one circuit-breaker selector. The selectors form a chain:
        /// standard, range, breaking designation, rating, poles, protection designation, protection
        /// rating, and finally a caption that holds the breaking capacity. Each query passes the
        /// choices from the earlier selectors.
        /// </summary>
        public List<String> GetCircuitBreakerSolutionValues(CircuitBreakerSolutionConfig param)
        {
            // The standards list is the starting value, so an unmatched selector name still
            // returns the list of standards.
            List<String> circuitBreakerOptions = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.ManualChoiceSwitchgearRuntimeDatabase.FindManualChoiceSwitchgearStandards();


            if (param.GetCircuitBreakerValuesEnum == GetCircuitBreakerValuesEnumType.StandardsList.ToString())
            {
                circuitBreakerOptions = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.ManualChoiceSwitchgearRuntimeDatabase.FindManualChoiceSwitchgearStandards();
            }
            else if (param.GetCircuitBreakerValuesEnum == GetCircuitBreakerValuesEnumType.RangesList.ToString())
            {
                // Enum.Parse converts the standard name to SwitchgearStandardTypeOf and throws
                // when param.Standard is null or not a member name. Every later branch needs this
                // value.
                circuitBreakerOptions = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.ManualChoiceSwitchgearRuntimeDatabase.FindManualChoiceSwitchgearRanges((CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf)Enum.Parse(typeof(CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf), param.Standard));
            }
            else if (param.GetCircuitBreakerValuesEnum == GetCircuitBreakerValuesEnumType.BreakingDesignationList.ToString())
            {
                circuitBreakerOptions = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.ManualChoiceSwitchgearRuntimeDatabase.GetManualChoiceSwitchgearBreakingDesignations((CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf)Enum.Parse(typeof(CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf), param.Standard), param.Range);
            }
            else if (param.GetCircuitBreakerValuesEnum == GetCircuitBreakerValuesEnumType.RatingsList.ToString())
            {
                circuitBreakerOptions = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.ManualChoiceSwitchgearRuntimeDatabase.GetManualChoiceSwitchgearRatings((CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf)Enum.Parse(typeof(CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf), param.Standard), param.Range, param.BreakingDesignation);

            }
            else if (param.GetCircuitBreakerValuesEnum == GetCircuitBreakerValuesEnumType.PolesCountList.ToString())
            {
                circuitBreakerOptions = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.ManualChoiceSwitchgearRuntimeDatabase.GetManualChoiceSwitchgearPolesCount((CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf)Enum.Parse(typeof(CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf), param.Standard), param.Range, param.BreakingDesignation, param.Rating);

            }

            else if (param.GetCircuitBreakerValuesEnum == GetCircuitBreakerValuesEnumType.ProtectionDeviceDesignationList.ToString())
            {
                // The integer ratio is cast to NeutralPhaseRatioEnum by value with Enum.ToObject,
                // so an undefined number is passed through unchanged rather than rejected.
                CustomerSoftware.Kernel.ElectricalResources.NeutralPhaseRatioEnum npRatio = (CustomerSoftware.Kernel.ElectricalResources.NeutralPhaseRatioEnum)Enum.ToObject(typeof(CustomerSoftware.Kernel.ElectricalResources.NeutralPhaseRatioEnum), param.neutralPhaseRatioEnum);
                circuitBreakerOptions = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.ManualChoiceSwitchgearRuntimeDatabase.GetManualChoiceSwitchgearProtectDesignations((CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf)Enum.Parse(typeof(CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf), param.Standard), param.Range, param.BreakingDesignation, param.Rating, param.interruptedPolesCount, param.detectedPolesCount, npRatio);

            }


            else if (param.GetCircuitBreakerValuesEnum == GetCircuitBreakerValuesEnumType.ProtectionDeviceRatingList.ToString())
            {
                CustomerSoftware.Kernel.ElectricalResources.NeutralPhaseRatioEnum npRatio = (CustomerSoftware.Kernel.ElectricalResources.NeutralPhaseRatioEnum)Enum.ToObject(typeof(CustomerSoftware.Kernel.ElectricalResources.NeutralPhaseRatioEnum), param.neutralPhaseRatioEnum);
                circuitBreakerOptions = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.ManualChoiceSwitchgearRuntimeDatabase.GetManualChoiceSwitchgearProtectionRating((CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf)Enum.Parse(typeof(CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf), param.Standard), param.Range, param.BreakingDesignation, param.Rating, param.interruptedPolesCount, param.detectedPolesCount, npRatio, param.protectDesignation);

            }
            else if (param.GetCircuitBreakerValuesEnum == GetCircuitBreakerValuesEnumType.CaptionList.ToString())
            {
                // The caption result holds at most one entry, the breaking capacity, so the
                // starting standards list is emptied first.
                circuitBreakerOptions.Clear();
                string polesType = string.Empty;
                // The pole text is composed from the counts and the ratio: with 3 interrupted and
                // 3 detected poles, ratio 2 gives "3P3D+NR", ratio 4 gives "3P3D+NS", and any
                // other ratio gives "3P3D". PolesConvertor then maps that text to a PolesTypeEnum.
                if (param.neutralPhaseRatioEnum == 2)
                    polesType = param.interruptedPolesCount + "P" + param.detectedPolesCount + "D+NR";
                else if (param.neutralPhaseRatioEnum == 4)
                    polesType = param.interruptedPolesCount + "P" + param.detectedPolesCount + "D+NS";
                else
                    polesType = param.interruptedPolesCount + "P" + param.detectedPolesCount + "D";
                
                // The composed text must be one that PolesConvertor recognizes.
                PolesTypeEnum poleTypeEnum = CustomerSoftware.Kernel.ElectricalSolution.Wishes.PolesConvertor.GetPoleEnum(polesType);

                // The wishes bundle every earlier choice, with an empty string as the final
                // argument.
                ProtectionWishes params1 = new ProtectionWishes(param.Range, param.BreakingDesignation, param.Rating, poleTypeEnum, param.protectDesignation, param.protectRating, string.Empty);


                // A database solution is built from the wishes, the standard and the input
                // voltage. If the result is not a CircuitBreakerSolution, the caption list stays
                // empty.
                CustomerSoftware.Kernel.ElectricalSolution.Solutions.Solution sol = SwitchgearManualChoiceController.BuildDbSolutionFromUserSelection(params1, (CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf)Enum.Parse(typeof(CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf), param.Standard), param.InputVoltage);

                // The is-check already rejects null, so the explicit null test only makes the
                // intent plain.
                if (sol != null && sol is CustomerSoftware.Kernel.ElectricalSolution.Solutions.Neutral.CircuitBreakerSolution)
                {
                    CustomerSoftware.Kernel.ElectricalSolution.Solutions.Neutral.CircuitBreakerSolution cbSol = (CustomerSoftware.Kernel.ElectricalSolution.Solutions.Neutral.CircuitBreakerSolution)sol;

                    // The Industrial path is taken only when param.Standard equals the enum name
                    // exactly; any other standard reads the domestic breaking capacity.
                    if (CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf.Industrial.ToString() == param.Standard)
                    {
                        var bcValue = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.ManualChoiceSwitchgearRuntimeDatabase.GetCircuitBreakerIndustrialBreakingCapacity(cbSol.BddBreakerId, param.InputVoltage);
                        circuitBreakerOptions.Add(string.Format("{0}", bcValue));
                    }
                    else
                    {
                        var bcValue = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.ManualChoiceSwitchgearRuntimeDatabase.GetCircuitBreakerDomesticBreakingCapacity(cbSol.BddBreakerId, param.InputVoltage);
                        circuitBreakerOptions.Add(string.Format("{0}", bcValue));
                    }


                }

            }
            // Depending on the branch, this is a standards list, a filtered list from the runtime
            // database, or a caption list with zero or one entry.
            return circuitBreakerOptions;
        }


        /// <summary>
        /// Configures a cable manual-choice controller from param and adds its catalogue to an
        /// existing container. It appends the ConductorConstitution attribute, then merges phase,
        /// neutral, PE and PEN conductor value lists into attributes already in the container.
        /// Those attributes must be present with the expected Ids, because the merge helpers find
        /// them by Id.
        /// </summary>
        public PropertyContainer GetCableEntireCatalougeValues(CableSolutionConfig param, PropertyContainer propertyContainer)
        {
            CableManualChoiceController mcController = new CableManualChoiceController(null);

            // The live conductor type is chosen by list index, 0 for multi-conductor and 1
            // otherwise, so the meaning depends on the order of the controller's value list.
            if (param.IsMultiConductor)
            {
                mcController.LiveConductorType.SelectInValueList(0);
            }
            else
            {
                mcController.LiveConductorType.SelectInValueList(1);
            }

            // A null constitution keeps the controller's initial value; an empty string, however,
            // would still be written.
            if (param.CableConductors != null)
            {
                mcController.ConductorConstitution.Value = param.CableConductors;
            }

            // Insulation and the phase core are written unconditionally, including null or empty
            // values.
            mcController.Insulation.Value = param.Insulation;


            mcController.PhaseConductorCore.Value = param.PhaseConductorCore;
            // When present, the neutral and PEN cores are set to the phase core value.
            if (param.HasNeutral)
                mcController.NeutralConductorCore.Value = param.PhaseConductorCore;
            if (param.HasPEN)
                mcController.PENConductorCore.Value = param.PhaseConductorCore;

            mcController.PEConductorCore.Value = param.PeConductorCore;


            
            // The bool is written as its string form, "True" or "False".
            mcController.MultiConductorHasSeparatedPE.Value = param.HasSeparatedPE.ToString();
            

            // A cross-section of "0" is treated like an empty value and leaves the controller's
            // own value in place; the same rule applies to the conductor count below.
            if (!string.IsNullOrEmpty(param.PhaseCrossSection) && param.PhaseCrossSection != "0")
            {
                mcController.PhaseConductorCrossSectionArea.Value = param.PhaseCrossSection.ToString();
            }
            if (!string.IsNullOrEmpty(param.PhaseCondutorNumberof) && param.PhaseCondutorNumberof != "0")
            {
                mcController.PhaseConductorNumberOf.Value = param.PhaseCondutorNumberof.ToString();
            }

            // The constitution is appended as a new attribute, while the conductor attributes
            // below are merged into ones already in the list.
            ElectricalPropertyAttribute ele;
            ele = GetElectricalPropertyAttribute(mcController.ConductorConstitution);
            propertyContainer.PropertyList.Add(ele);

            // The four merges run after every controller value above has been set, so they read
            // value lists that reflect the full configuration.
            UpdatePhaseCondurctorValues(propertyContainer, mcController);
            UpdateNeutralCondurctorValues(propertyContainer, mcController);
            UpdatePeCondurctorValues(propertyContainer, mcController);
            UpdatePenCondurctorValues(propertyContainer, mcController);

            return propertyContainer;
        }

        /// <summary>
        /// Merges the controller's phase conductor count and cross-section value lists into the
        /// existing attributes with Ids "ES.DPS.DC.PhaseConductorNumberOf" and
        /// "ES.DPS.DC.PhaseConductorCrossSectionArea". Values already present are kept, and only
        /// missing keys are added, so repeated calls do not create duplicates.
        /// </summary>
        internal void UpdatePhaseCondurctorValues(PropertyContainer oldpropertyContainer, CableManualChoiceController mcController)
        {
            // Find returns null when no attribute has this Id, so the container must already
            // include it.
            ElectricalPropertyAttribute ele = oldpropertyContainer.PropertyList.Find(y => y.Id == "ES.DPS.DC.PhaseConductorNumberOf");
            ElectricalPropertyAttribute eleNEW = GetElectricalPropertyAttribute(mcController.PhaseConductorNumberOf);

            // When the controller gives no range values, the existing attribute is left untouched.
            if (eleNEW.RangeValues != null)
            {
                foreach (var item in eleNEW.RangeValues.Value.LocalValueList)
                {
                    // If the existing attribute has no range yet, it takes over the new
                    // attribute's value dictionary as a whole and the loop stops. This happens at
                    // most on the first item.
                    if (ele.RangeValues == null)
                    {
                        ele.RangeValues = new RangeValues();
                        ele.RangeValues.Value = eleNEW.RangeValues.Value;
                        break;
                    }

                    // Keys are compared as item.ToString() with the default
                    // RegionalTypeEnumeration, and each missing value is added with the same
                    // string as both key and value.
                    if (!(ele.RangeValues.Value.ContainsKey(item.ToString(), default(RegionalTypeEnumeration))))
                    {
                        ele.RangeValues.Value.Add(item.ToString(), item.ToString(),true);
                    }
                }
            }

            // The cross-section list is merged by the same rules as the conductor count.
            ElectricalPropertyAttribute ele1 = oldpropertyContainer.PropertyList.Find(y => y.Id == "ES.DPS.DC.PhaseConductorCrossSectionArea");
            ElectricalPropertyAttribute ele1NEW = GetElectricalPropertyAttribute(mcController.PhaseConductorCrossSectionArea);

            if (ele1NEW.RangeValues != null)
            {
                foreach (var item in ele1NEW.RangeValues.Value.LocalValueList)
                {
                    if (ele1.RangeValues == null)
                    {
                        ele1.RangeValues = new RangeValues();
                        ele1.RangeValues.Value = ele1NEW.RangeValues.Value;
                        break;
                    }

                    if (!(ele1.RangeValues.Value.ContainsKey(item.ToString(), default(RegionalTypeEnumeration))))
                    {
                        ele1.RangeValues.Value.Add(item.ToString(), item.ToString(), true);
                    }
                }
            }
        }


        /// <summary>
        /// Same merge as the phase version, applied to the attributes with Ids
        /// "ES.DPS.DC.NeutralConductorNumberOf" and "ES.DPS.DC.NeutralConductorCrossSectionArea".
        /// </summary>
        internal void UpdateNeutralCondurctorValues(PropertyContainer oldpropertyContainer, CableManualChoiceController mcController)
        {
            ElectricalPropertyAttribute ele = oldpropertyContainer.PropertyList.Find(y => y.Id == "ES.DPS.DC.NeutralConductorNumberOf");
            ElectricalPropertyAttribute eleNEW = GetElectricalPropertyAttribute(mcController.NeutralConductorNumberOf);

            if (eleNEW.RangeValues != null)
            {
                foreach (var item in eleNEW.RangeValues.Value.LocalValueList)
                {
                    if (ele.RangeValues == null)
                    {
                        ele.RangeValues = new RangeValues();
                        ele.RangeValues.Value = eleNEW.RangeValues.Value;
                        break;
                    }

                    if (!(ele.RangeValues.Value.ContainsKey(item.ToString(), default(RegionalTypeEnumeration))))
                    {
                        ele.RangeValues.Value.Add(item.ToString(), item.ToString(), true);
                    }
                }
            }

            ElectricalPropertyAttribute ele1 = oldpropertyContainer.PropertyList.Find(y => y.Id == "ES.DPS.DC.NeutralConductorCrossSectionArea");
            ElectricalPropertyAttribute ele1NEW = GetElectricalPropertyAttribute(mcController.NeutralConductorCrossSectionArea); 

            if (ele1NEW.RangeValues != null)
            {
                foreach (var item in ele1NEW.RangeValues.Value.LocalValueList)
                {
                    if (ele1.RangeValues == null)
                    {
                        ele1.RangeValues = new RangeValues();
                        ele1.RangeValues.Value = ele1NEW.RangeValues.Value;
                        break;
                    }

                    if (!(ele1.RangeValues.Value.ContainsKey(item.ToString(), default(RegionalTypeEnumeration))))
                    {
                        ele1.RangeValues.Value.Add(item.ToString(), item.ToString(), true);
                    }
                }
            }
        }

        /// <summary>
        /// Same merge as the phase version, applied to the attributes with Ids
        /// "ES.DPS.DC.PEConductorNumberOf" and "ES.DPS.DC.PEConductorCrossSectionArea".
        /// </summary>
        internal void UpdatePeCondurctorValues(PropertyContainer oldpropertyContainer, CableManualChoiceController mcController)
        {
            ElectricalPropertyAttribute ele = oldpropertyContainer.PropertyList.Find(y => y.Id == "ES.DPS.DC.PEConductorNumberOf");
            ElectricalPropertyAttribute eleNEW = GetElectricalPropertyAttribute(mcController.PEConductorNumberOf);

            if (eleNEW.RangeValues != null)
            {
                foreach (var item in eleNEW.RangeValues.Value.LocalValueList)
                {
                    if (ele.RangeValues == null)
                    {
                        ele.RangeValues = new RangeValues();
                        ele.RangeValues.Value = eleNEW.RangeValues.Value;
                        break;
                    }

                    if (!(ele.RangeValues.Value.ContainsKey(item.ToString(), default(RegionalTypeEnumeration))))
                    {
                        ele.RangeValues.Value.Add(item.ToString(), item.ToString(), true);
                    }
                }
            }

            ElectricalPropertyAttribute ele1 = oldpropertyContainer.PropertyList.Find(y => y.Id == "ES.DPS.DC.PEConductorCrossSectionArea");
            ElectricalPropertyAttribute ele1NEW = GetElectricalPropertyAttribute(mcController.PEConductorCrossSectionArea);

            if (ele1NEW.RangeValues != null)
            {
                foreach (var item in ele1NEW.RangeValues.Value.LocalValueList)
                {
                    if (ele1.RangeValues == null)
                    {
                        ele1.RangeValues = new RangeValues();
                        ele1.RangeValues.Value = ele1NEW.RangeValues.Value;
                        break;
                    }

                    if (!(ele1.RangeValues.Value.ContainsKey(item.ToString(), default(RegionalTypeEnumeration))))
                    {
                        ele1.RangeValues.Value.Add(item.ToString(), item.ToString(), true);
                    }
                }
            }

        }

        /// <summary>
        /// Same merge as the phase version, applied to the attributes with Ids
        /// "ES.DPS.DC.PENConductorNumberOf" and "ES.DPS.DC.PENConductorCrossSectionArea".
        /// </summary>
        internal void UpdatePenCondurctorValues(PropertyContainer oldpropertyContainer, CableManualChoiceController mcController)
        {
            ElectricalPropertyAttribute ele = oldpropertyContainer.PropertyList.Find(y => y.Id == "ES.DPS.DC.PENConductorNumberOf");
            ElectricalPropertyAttribute eleNEW = GetElectricalPropertyAttribute(mcController.PENConductorNumberOf);

            if (eleNEW.RangeValues != null)
            {
                foreach (var item in eleNEW.RangeValues.Value.LocalValueList)
                {
                    if (ele.RangeValues == null)
                    {
                        ele.RangeValues = new RangeValues();
                        ele.RangeValues.Value = eleNEW.RangeValues.Value;
                        break;
                    }

                    if (!(ele.RangeValues.Value.ContainsKey(item.ToString(), default(RegionalTypeEnumeration))))
                    {
                        ele.RangeValues.Value.Add(item.ToString(), item.ToString(), true);
                    }
                }
            }

            ElectricalPropertyAttribute ele1 = oldpropertyContainer.PropertyList.Find(y => y.Id == "ES.DPS.DC.PENConductorCrossSectionArea");
            ElectricalPropertyAttribute ele1NEW = GetElectricalPropertyAttribute(mcController.PENConductorCrossSectionArea);

            if (ele1NEW.RangeValues != null)
            {
                foreach (var item in ele1NEW.RangeValues.Value.LocalValueList)
                {
                    if (ele1.RangeValues == null)
                    {
                        ele1.RangeValues = new RangeValues();
                        ele1.RangeValues.Value = ele1NEW.RangeValues.Value;
                        break;
                    }

                    if (!(ele1.RangeValues.Value.ContainsKey(item.ToString(), default(RegionalTypeEnumeration))))
                    {
                        ele1.RangeValues.Value.Add(item.ToString(), item.ToString(), true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new container with the switchgear catalogue for one standard and input
        /// voltage. It holds seven attributes in selector order: standard, range, breaking
        /// designation, rating, poles count, protection designation, protection rating.
        /// </summary>
        public PropertyContainer GetCircuitBreakerEntireCatalogue(int inputVoltage, string standard)
        {
            PropertyContainer propertyContainer = new PropertyContainer();

            // Enum.Parse throws when the standard is not a SwitchgearStandardTypeOf member name.
            SwitchgearManualChoiceController mcController = new SwitchgearManualChoiceController(null, (CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf)Enum.Parse(typeof(CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf), standard), inputVoltage);

            ElectricalPropertyAttribute ele;
            ele = GetElectricalPropertyAttribute(mcController.StandardTypeOf);
            propertyContainer.PropertyList.Add(ele);

            ele = GetElectricalPropertyAttribute(mcController.Range);
            propertyContainer.PropertyList.Add(ele);

            ele = GetElectricalPropertyAttribute(mcController.BreakDeviceDesignation);
            propertyContainer.PropertyList.Add(ele);



            ele = GetElectricalPropertyAttribute(mcController.Rating);
            propertyContainer.PropertyList.Add(ele);

            ele = GetElectricalPropertyAttribute(mcController.PolesCount);
            propertyContainer.PropertyList.Add(ele);

            ele = GetElectricalPropertyAttribute(mcController.ProtectDeviceDesignation);
            propertyContainer.PropertyList.Add(ele);

            ele = GetElectricalPropertyAttribute(mcController.ProtectionRating);
            propertyContainer.PropertyList.Add(ele);

            return propertyContainer;
        }

        /// <summary>
        /// Returns the options for one fuse-combination selector. The chain runs technology, offer
        /// range, size, phase or neutral rating, carrier range, carrier designation, pole mounting,
        /// and finally breaking capacity. Each branch filters the fuse offer data by the choices
        /// from earlier selectors.
        /// </summary>
        public List<String> GetFuseCombinationUnitSolutionValues(FuseCombinationUnitSolutionConfig param)
        {
            FuseManualChoiceController mcController = new FuseManualChoiceController(null, param.InputVoltage);
            mcController.IsFullDatabaseCatalog = true;

            List<FuseCarrierOfferMainData> fuseCarrierFilter = null;
            // Fuse offers are read once per call; every fuse-level branch filters this list.
            List<FuseOfferMainData> fuseSelectionList = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.FuseCombinationUnitRuntimeDatabase.ReadFuseOfferData();

            // The switchgear standards are the starting value, so the standard selector and any
            // unmatched selector return them.
            List<String> fuseCombinationOptions = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.ManualChoiceSwitchgearRuntimeDatabase.FindManualChoiceSwitchgearStandards();

            if (param.GetFuseCombinationUnitValuesEnum == GetFuseCombinationUnitValuesEnumType.GetStandardList.ToString())
            {
                // The standard selector receives the switchgear standards as loaded above.
            }
            else if (param.GetFuseCombinationUnitValuesEnum == GetFuseCombinationUnitValuesEnumType.GetHasNeutralFuseList.ToString())
            {

                // The has-neutral selector receives only "True" and "False".
                fuseCombinationOptions = new List<string>();
                fuseCombinationOptions.Add("True");
                fuseCombinationOptions.Add("False");

            }
            else if (param.GetFuseCombinationUnitValuesEnum == GetFuseCombinationUnitValuesEnumType.GetFuseTypeList.ToString())
            {
                // Technologies are taken as enum names with duplicates removed, in the order they
                // first appear in the offer data.
                fuseCombinationOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(fuseSelectionList.Select(fuse => fuse.FuseTechnology.ToString()).Distinct());


            }
            else if (param.GetFuseCombinationUnitValuesEnum == GetFuseCombinationUnitValuesEnumType.GetOfferRangeList.ToString())
            {

                // Offer ranges are the FuseType names of fuses whose technology name equals
                // param.Technology.
                fuseCombinationOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(fuseSelectionList.Where((fuse) => fuse.FuseTechnology.ToString() == param.Technology).
                                                          Select(fuse => fuse.FuseType.ToString()).Distinct());



            }
            else if (param.GetFuseCombinationUnitValuesEnum == GetFuseCombinationUnitValuesEnumType.GetFuseSizeList.ToString())
            {

                // Sizes are sorted by their numeric value before they are turned into strings, so
                // "10" follows "8" rather than "1".
                fuseCombinationOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(fuseSelectionList.Where((fuse) => fuse.FuseTechnology.ToString() == param.Technology && fuse.FuseType.ToString() == param.FuseTypeOf)
                                       .OrderBy(fuse => fuse.FuseSize).Select(fuse => fuse.FuseSize.ToString()).Distinct());
            }
            else if (param.GetFuseCombinationUnitValuesEnum == GetFuseCombinationUnitValuesEnumType.GetPhaseRatingList.ToString())
            {
                // Ratings are sorted numerically and formatted with the current thread culture,
                // which Create sets from the request language. The same rating can therefore read
                // "2.5" or "2,5".
                fuseCombinationOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(fuseSelectionList.Where((fuse) => fuse.FuseTechnology.ToString() == param.Technology && fuse.FuseType.ToString() == param.FuseTypeOf && fuse.FuseSize == param.FuseSize)
                                .OrderBy(fuse => fuse.Rating).Select(fuse => fuse.Rating.ToString(CultureInfo.CurrentCulture)).Distinct());

            }
            else if (param.GetFuseCombinationUnitValuesEnum == GetFuseCombinationUnitValuesEnumType.GetNeutralRatingList.ToString())
            {

                // Neutral ratings use the same filter and formatting as the phase ratings.
                fuseCombinationOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(fuseSelectionList.Where((fuse) => fuse.FuseTechnology.ToString() == param.Technology && fuse.FuseType.ToString() == param.FuseTypeOf && fuse.FuseSize == param.FuseSize)
                                   .OrderBy(fuse => fuse.Rating).Select(fuse => fuse.Rating.ToString(CultureInfo.CurrentCulture)).Distinct());
            }
            else if (param.GetFuseCombinationUnitValuesEnum == GetFuseCombinationUnitValuesEnumType.GetFuseCarrierRangeList.ToString())
            {
                // The fuse is identified by matching the culture-formatted rating against
                // param.PhaseRating.ToString(). First throws InvalidOperationException when no
                // fuse matches, so every earlier choice must be a valid combination.
                int fuseId = fuseSelectionList.Where((fuse) => fuse.FuseTechnology.ToString() == param.Technology && fuse.FuseType.ToString() == param.FuseTypeOf && fuse.FuseSize == param.FuseSize
                                           && fuse.Rating.ToString(CultureInfo.CurrentCulture) == param.PhaseRating.ToString()).Select(fuse => fuse.FuseId).First();

                // Carrier offers are read for that single fuse id, with true as the second
                // argument.
                fuseCarrierFilter = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.FuseCombinationUnitRuntimeDatabase.ReadFuseCarrierOfferData(fuseId, true);
                fuseCombinationOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(fuseCarrierFilter
                                        .Select(fuseCarrier => fuseCarrier.FuseCarrierRange.ToString()).Distinct());

            }
            else if (param.GetFuseCombinationUnitValuesEnum == GetFuseCombinationUnitValuesEnumType.GetFuseCarrierDesignationList.ToString())
            {
                int fuseId = fuseSelectionList.Where((fuse) => fuse.FuseTechnology.ToString() == param.Technology && fuse.FuseType.ToString() == param.FuseTypeOf && fuse.FuseSize == param.FuseSize
                                           && fuse.Rating.ToString(CultureInfo.CurrentCulture) == param.PhaseRating.ToString()).Select(fuse => fuse.FuseId).First();

                fuseCarrierFilter = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.FuseCombinationUnitRuntimeDatabase.ReadFuseCarrierOfferData(fuseId, true);
                // Designations are limited to carriers whose range name equals
                // param.FuseCarrierRange.
                fuseCombinationOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(fuseCarrierFilter.Where((fuseCarrier) => fuseCarrier.FuseCarrierRange.ToString() == param.FuseCarrierRange)
                                         .Select(fuseCarrier => fuseCarrier.FuseCarrierDesignation.ToString()).Distinct());
            }
            else if (param.GetFuseCombinationUnitValuesEnum == GetFuseCombinationUnitValuesEnumType.GetPolesMountingList.ToString())
            {
                int fuseId = fuseSelectionList.Where((fuse) => fuse.FuseTechnology.ToString() == param.Technology && fuse.FuseType.ToString() == param.FuseTypeOf && fuse.FuseSize == param.FuseSize
                                           && fuse.Rating.ToString(CultureInfo.CurrentCulture) == param.PhaseRating.ToString()).Select(fuse => fuse.FuseId).First();

                fuseCarrierFilter = CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.FuseCombinationUnitRuntimeDatabase.ReadFuseCarrierOfferData(fuseId, true);
                // Pole mounting values are the Polarity names of carriers that match both the
                // carrier range and the designation.
                fuseCombinationOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(fuseCarrierFilter.Where((fuseCarrier) => fuseCarrier.FuseCarrierRange.ToString() == param.FuseCarrierRange && fuseCarrier.FuseCarrierDesignation.ToString() == param.FuseCarrierDesignation)
                                         .Select(fuseCarrier => fuseCarrier.Polarity.ToString()).Distinct());


            }
            else if (param.GetFuseCombinationUnitValuesEnum == GetFuseCombinationUnitValuesEnumType.GetBreakingCapacityList.ToString())
            {
                // The breaking-capacity result holds at most one entry, so the starting standards
                // list is emptied first.
                fuseCombinationOptions.Clear();
                // A fuse device is built from technology, type, size and phase rating, and a
                // database solution is derived from it. A non-fuse or null solution leaves the
                // list empty.
                IFuseProtectionChoice IfPro = new JaldeMex.SRP.Discrimination.FuseDevice(param.Technology, param.FuseTypeOf, param.FuseSize, param.PhaseRating);
                CustomerSoftware.Kernel.ElectricalSolution.Solutions.Solution sol = FuseManualChoiceController.BuildDbSolutionFromUserSelection(IfPro);
                if (sol != null && sol is CustomerSoftware.Kernel.ElectricalSolution.Solutions.Neutral.FuseCombinationUnitSolution)
                {

                    CustomerSoftware.Kernel.ElectricalSolution.Solutions.Neutral.FuseCombinationUnitSolution fuseSol = (CustomerSoftware.Kernel.ElectricalSolution.Solutions.Neutral.FuseCombinationUnitSolution)sol;
                    fuseCombinationOptions.Add(string.Format("{0}", fuseSol.PhaseBreakingCapacity));

                }


            }
            // Depending on the branch, this holds standards, fixed boolean strings, filtered
            // catalogue values, or zero or one breaking capacity.
            return fuseCombinationOptions;
        }


        /// <summary>
        /// Returns the options for one switch selector from the full switch offer list. The chain
        /// runs range, designation, rating, poles, withdrawable, remote opening, break visibility,
        /// motor mechanism, Icm, Icw, and Icw breaking time. Each branch keeps only offers that
        /// match every earlier choice.
        /// </summary>
        public List<String> GetSwitchSolutionValues(SwitchSolutionConfig param)
        {
            SwitchManualChoiceController mcController = new SwitchManualChoiceController(null);
            mcController.IsFullDatabaseCatalog = true;
            // The offer data is read with true as the argument and filtered in memory for each
            // request.
            List<JaldeMex.CustomerSoftware.Kernel.ElectricalSolutionRuntimeData.ISwitchManualChoiceData> switchSelectionList = SwitchRuntimeDatabase.ReadSwitchOfferDataAsISwitchManualChoiceDataList(true);
            // A selector name that matches no branch returns this empty list.
            List<String> switchOptions = new List<string>();


            // Ranges are distinct values in their order of first appearance.
            if (param.GetSwitchValuesEnum == GetSwitchValuesEnumType.RangesList.ToString())
            {
                switchOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(
                                   switchSelectionList.Select(selection => selection.Range).Distinct());



            }
            else if (param.GetSwitchValuesEnum == GetSwitchValuesEnumType.DesignationList.ToString())
            {
                switchOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(switchSelectionList.Where((selection) => selection.Range == param.Range)
                                        .Select(selection => selection.Designation).Distinct());


            }
            else if (param.GetSwitchValuesEnum == GetSwitchValuesEnumType.RatingList.ToString())
            {
                switchOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(switchSelectionList.Where((selection) => selection.Range == param.Range && selection.Designation == param.SwitchDesignation)
                                         .Select(selection => selection.Rating).Distinct());

            }

            else if (param.GetSwitchValuesEnum == GetSwitchValuesEnumType.PolesList.ToString())
            {

                // Rating is compared with Equals rather than ==, so the match follows the Equals
                // rules of the rating's runtime type.
                switchOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(switchSelectionList.Where((selection) => selection.Range == param.Range && selection.Designation == param.SwitchDesignation
                                           && selection.Rating.Equals(param.Rating))
                                        .Select(selection => selection.InterruptedPoles).Distinct());


            }
            else if (param.GetSwitchValuesEnum == GetSwitchValuesEnumType.WithdrawalList.ToString())
            {
                switchOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(switchSelectionList.Where((selection) => selection.Range == param.Range && selection.Designation == param.SwitchDesignation
                                            && selection.Rating.Equals(param.Rating) && selection.InterruptedPoles == param.Poles)
                                        .Select(selection => selection.Withdrawable).Distinct());

            }
            else if (param.GetSwitchValuesEnum == GetSwitchValuesEnumType.RemoteOpeningList.ToString())
            {
                // The boolean choices arrive as strings and are converted with
                // ConvertManualStringValueToBoolean before being compared with the offer flags.
                switchOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(switchSelectionList.Where((selection) => selection.Range == param.Range && selection.Designation == param.SwitchDesignation
                                             && selection.Rating.Equals(param.Rating) && selection.InterruptedPoles == param.Poles
                                             && selection.Withdrawable == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.IsWithdrawable))
                                        .Select(selection => selection.RemoteOpening).Distinct());

            }
            else if (param.GetSwitchValuesEnum == GetSwitchValuesEnumType.BreakVisibilityList.ToString())
            {



                switchOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(switchSelectionList.Where((selection) => selection.Range == param.Range && selection.Designation == param.SwitchDesignation
                                             && selection.Rating.Equals(param.Rating) && selection.InterruptedPoles == param.Poles
                                             && selection.Withdrawable == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.IsWithdrawable) && selection.RemoteOpening == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.HasRemoteOpening))
                                        .Select(selection => selection.BreakVisible).Distinct());



            }
            else if (param.GetSwitchValuesEnum == GetSwitchValuesEnumType.MotorMechanismList.ToString())
            {

                switchOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(
                                             switchSelectionList.Where((selection) => selection.Range == param.Range && selection.Designation == param.SwitchDesignation
                                             && selection.Rating.Equals(param.Rating) && selection.InterruptedPoles == param.Poles
                                             && selection.Withdrawable == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.IsWithdrawable) && selection.RemoteOpening == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.HasRemoteOpening)
                                             && selection.BreakVisible == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.IsBreakingVisible))
                                        .Select(selection => selection.MotorMechanism).Distinct());

            }
            else if (param.GetSwitchValuesEnum == GetSwitchValuesEnumType.IcmList.ToString())
            {

                // Icm values are limited to offers that match every earlier choice, including
                // break visibility and motor mechanism.
                switchOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(switchSelectionList.Where((selection) => selection.Range == param.Range && selection.Designation == param.SwitchDesignation
                                            && selection.Rating.Equals(param.Rating) && selection.InterruptedPoles == param.Poles
                                            && selection.Withdrawable == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.IsWithdrawable) && selection.RemoteOpening == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.HasRemoteOpening)
                                            && selection.BreakVisible == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.IsBreakingVisible) && selection.MotorMechanism == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.HasMotorMechanism))
                                        .Select(selection => selection.Icm).Distinct());

            }
            else if (param.GetSwitchValuesEnum == GetSwitchValuesEnumType.IcwList.ToString())
            {


                switchOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(switchSelectionList.Where((selection) => selection.Range == param.Range && selection.Designation == param.SwitchDesignation
                                            && selection.Rating.Equals(param.Rating) && selection.InterruptedPoles == param.Poles
                                            && selection.Withdrawable == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.IsWithdrawable) && selection.RemoteOpening == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.HasRemoteOpening)
                                            && selection.BreakVisible == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.IsBreakingVisible) && selection.MotorMechanism == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.HasMotorMechanism)
                                            && selection.Icm.Equals(param.Icm))
                                        .Select(selection => selection.Icw).Distinct());
            }
            else if (param.GetSwitchValuesEnum == GetSwitchValuesEnumType.IcwBreakingTimeList.ToString())
            {

                switchOptions = PropertiesSelectorController.ConvertIEnumerableToStringList(switchSelectionList.Where((selection) => selection.Range == param.Range && selection.Designation == param.SwitchDesignation
                                            && selection.Rating.Equals(param.Rating) && selection.InterruptedPoles == param.Poles
                                            && selection.Withdrawable == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.IsWithdrawable) && selection.RemoteOpening == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.HasRemoteOpening)
                                            && selection.BreakVisible == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.IsBreakingVisible) && selection.MotorMechanism == PropertiesSelectorController.ConvertManualStringValueToBoolean(param.HasMotorMechanism)
                                            && selection.Icm.Equals(param.Icm) && selection.Icw.Equals(param.Icw))
                                        .Select(selection => selection.IcwBreakingTime).Distinct());

            }




            // The result reflects only the selector that was requested; other choices in param are
            // used as filters only.
            return switchOptions;
        }


        /// <summary>
        /// Sizes a new HV/LV transformer for the given demand and returns its property list. On
        /// Success or OverSizing, the sized solution values are copied in. On UnderSizing, the
        /// transformer is sized again with the last authorized rating, locked. If sr already equals
        /// that rating, the unsized properties are returned. Any other result returns an empty
        /// container.
        /// </summary>
        public PropertyContainer SizeTransformerAndGetProperty(double sr, double maxCurrentDemand, double Vr, bool isTransformerLocked, string insulation, string lossesType, string connectionInput, string connectionOutput, int inputVr = 0)
        {
            PropertyContainer propertyContainer = new PropertyContainer();

            // A fresh transformer is created for every call, so no state carries over between
            // sizing attempts.
            PowerTransformer transformer = ElectricalComponentFactory.Instance.CreateHVLVPowerTransformer();

            // The first synchronized property is written back with the value that the same entry
            // reads. This runs before any field below is set.
            ISynchronizedElectricalComponent syncElement = transformer;
            var syncprop = syncElement.SynchronizedElectricalProperties.First();
            CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty ep = syncprop.Value;
            ep.WriteValue(syncElement.SynchronizedElectricalProperties[syncprop.Key].ReadValue());

            // Sr, Vr, the locks and the connection, losses and insulation choices are applied
            // before sizing, so the sizing controller sees them.
            transformer.Sr.Value = sr;
            transformer.Vr.Value = Vr;
            transformer.Sr.IsLocked = isTransformerLocked;
            transformer.ConnectionInput.Value = connectionInput;
            transformer.ConnectionOutput.Value = connectionOutput;
            transformer.LossesType.Value = lossesType;
            transformer.Insulation.Value = insulation;
            // An input voltage of 0 means "not given", so the factory's VrInput stays in place.
            if (inputVr != 0)
            {
                transformer.VrInput.Value = inputVr;
            }

            CustomerSoftware.Kernel.ElectricalEquipmentSizing.PowerTransformerSizingController powerSizingController
                              = CustomerSoftware.Kernel.ElectricalEquipmentSizing.Utilities.ElectricalEquipmentSizingFactory.Instance.CreatePowerTransformerSizingController();
            // Sizing takes the maximum current demand. A demand of 0.0, the default from
            // GenerateTransformerProperty, is passed through unchanged.
            var result = powerSizingController.Sizing(transformer, maxCurrentDemand);

            // Oversizing is accepted like success, so the chosen solution is used as is.
            if (result == CustomerSoftware.Kernel.ElectricalEquipmentSizing.PowerTransformerSizingResult.Success ||
           result == CustomerSoftware.Kernel.ElectricalEquipmentSizing.PowerTransformerSizingResult.OverSizing)
            {
                propertyContainer = TransformerSizing(transformer, powerSizingController);
            }
            else if (result == CustomerSoftware.Kernel.ElectricalEquipmentSizing.PowerTransformerSizingResult.UnderSizing)
            {
                // The rating query needs the same choices as the transformer. Frequency is taken
                // from the new transformer, and Vr and VrInput come from the arguments.
                TransformerSizingParameter transformerParams = new TransformerSizingParameter();

                transformerParams.InputConnection = connectionInput;
                transformerParams.OutputConnection = connectionOutput;
                transformerParams.Frequency = transformer.Frequency.Value;
                transformerParams.Insulation = insulation;
                transformerParams.LossesType = lossesType;
                transformerParams.Vr = Vr;
                transformerParams.VrInput = inputVr;

                // Needs at least one authorized rating, because the last index is read next.
                List<double> rValues = GetTransformerRatingvalues(transformerParams);


                // The last rating in the authorized list is the fallback. If sr already equals it,
                // there is nothing larger to try and the unsized properties are returned.
                if (sr.Equals(rValues[rValues.Count - 1]))
                {
                    propertyContainer.PropertyList = GetSyncronizedProperty(transformer);
                }
                else
                {
                    // The recursive call passes the last rating with the lock set. In that call sr
                    // equals the last rating, so a second undersizing ends at the branch above
                    // rather than recursing again.
                    propertyContainer = SizeTransformerAndGetProperty(rValues[rValues.Count - 1], maxCurrentDemand, Vr, true, insulation, lossesType, connectionInput, connectionOutput, inputVr);
                }
            }

            // This container can come from TransformerSizing, from the unsized reflection, or stay
            // empty for other sizing results.
            return propertyContainer;
        }

        /// <summary>
        /// Copies the sizing controller's solution into the transformer's value, default and
        /// displayed fields. It then reflects the transformer into attributes and widens the
        /// allowed values of the Vr and LossesType attributes with the authorized lists from the
        /// transformer data API.
        /// </summary>
        internal PropertyContainer TransformerSizing(PowerTransformer powerTransformer, CustomerSoftware.Kernel.ElectricalEquipmentSizing.PowerTransformerSizingController transformerSizingController)
        {
            PropertyContainer trsNewPropertyContainer = new PropertyContainer();

            // A locked Sr keeps the caller's rating; only an unlocked one takes the sized rating.
            if (!powerTransformer.Sr.IsLocked)
            {

                var Sr = transformerSizingController.TransformerSolution.Sr;

                powerTransformer.Sr.Value = Sr;
                powerTransformer.Sr.DefaultValue = Sr;
                // The displayed text comes from the ValueList entry keyed by the sized rating, so
                // that rating must be a key of the list.
                powerTransformer.Sr.DisplayedValue = powerTransformer.Sr.ValueList[Sr];

            }
            // Ukr is set from the solution's UkrT, and the displayed text is its default ToString
            // form.
            powerTransformer.Ukr.Value = transformerSizingController.TransformerSolution.UkrT;
            powerTransformer.Ukr.DefaultValue = transformerSizingController.TransformerSolution.UkrT;
            powerTransformer.Ukr.DisplayedValue = transformerSizingController.TransformerSolution.UkrT.ToString();



            powerTransformer.Qr.Value = transformerSizingController.TransformerSolution.Qtr0;
            powerTransformer.Qr.DefaultValue = transformerSizingController.TransformerSolution.Qtr0;
            powerTransformer.Pr.DefaultValue = transformerSizingController.TransformerSolution.PkrT;
            powerTransformer.Pr.Value = transformerSizingController.TransformerSolution.PkrT;
            powerTransformer.Range.DefaultValue = transformerSizingController.TransformerSolution.Range;
            powerTransformer.Range.Value = transformerSizingController.TransformerSolution.Range;
            powerTransformer.Uit0.DefaultValue = transformerSizingController.TransformerSolution.Uit0;
            powerTransformer.Uit0.Value = transformerSizingController.TransformerSolution.Uit0;

            // The no-load output voltage is converted to Int16, so a fractional value is rounded
            // and its displayed text keeps the unconverted form.
            powerTransformer.VrOutputNoLoad.DefaultValue = Convert.ToInt16(transformerSizingController.TransformerSolution.UrOutputNoLoad);
            powerTransformer.VrOutputNoLoad.DisplayedValue = transformerSizingController.TransformerSolution.UrOutputNoLoad.ToString();
            powerTransformer.VrOutputNoLoad.Value = Convert.ToInt16(transformerSizingController.TransformerSolution.UrOutputNoLoad);
            powerTransformer.LossesType.DefaultValue = transformerSizingController.TransformerSolution.LossesType.ToString();
            powerTransformer.LossesType.DisplayedValue = transformerSizingController.TransformerSolution.LossesType.ToString();
            powerTransformer.LossesType.Value = transformerSizingController.TransformerSolution.LossesType.ToString();
            powerTransformer.ConnectionInput.DefaultValue = transformerSizingController.TransformerSolution.ConnectionInputSolution.ToString();
            powerTransformer.ConnectionInput.Value = transformerSizingController.TransformerSolution.ConnectionInputSolution.ToString();
            powerTransformer.ConnectionOutput.DefaultValue = transformerSizingController.TransformerSolution.ConnectionOutputSolution.ToString();
            powerTransformer.ConnectionOutput.Value = transformerSizingController.TransformerSolution.ConnectionOutputSolution.ToString();




            // Losses types are read for the literal frequency 50, the insulation, the solution's
            // input voltage and the no-load output voltage. The output voltage list below uses the
            // transformer's own Frequency instead.
            List<string> lossesList = CustomerSoftware.Kernel.ElectricalDataApi.TransformerSearch.ReadListAuthorizedLossesTypeOfTransformerMethod1(50, powerTransformer.Insulation.Value, Convert.ToInt32(transformerSizingController.TransformerSolution.VrInput.ToString()), powerTransformer.VrOutputNoLoad.Value);
            // False is passed as the first argument to the authorized Vr query.
            List<double> outputVoltageValues = CustomerSoftware.Kernel.ElectricalDataApi.TransformerSearch.ReadListAuthorizedVrOfTransformer(false, powerTransformer.Frequency.Value);

            // Reflection runs after every copy above, so the attributes carry the sized values.
            trsNewPropertyContainer.PropertyList = GetSyncronizedProperty(powerTransformer);

            // Both attributes are found by Id, and both must exist and have RangeValues, because
            // the loops below dereference them.
            ElectricalPropertyAttribute VrOutputNoLoad = trsNewPropertyContainer.PropertyList.Find(y => y.Id == "EC.CMP.ATT.Vr");
            ElectricalPropertyAttribute lossesTypeNew = trsNewPropertyContainer.PropertyList.Find(y => y.Id == "EC.TR2.ATT.LossesType");

            // Missing authorized output voltages are added as key and value in their default
            // double string form; existing keys stay.
            foreach (var item in outputVoltageValues)
            {
                if (!(VrOutputNoLoad.RangeValues.Value.ContainsKey(item.ToString(), default(RegionalTypeEnumeration))))
                {
                    VrOutputNoLoad.RangeValues.Value.Add(item.ToString(), item.ToString(),true);
                }
            }
            // Losses types are merged only when the list is non-empty, with the same rule of
            // adding a key only if it is missing.
            if (lossesList.Count > 0)
            {
                foreach (var item in lossesList)
                {
                    if (!(lossesTypeNew.RangeValues.Value.ContainsKey(item.ToString(), default(RegionalTypeEnumeration))))
                    {
                        lossesTypeNew.RangeValues.Value.Add(item.ToString(), item.ToString(),true);
                    }
                }
            }

           
            return trsNewPropertyContainer;
        }

        /// <summary>
        /// Reads a default from the string dictionary using the member named in the lambda as the
        /// key. For example, GetPropValue&lt;NetCable&gt;(dict, x =&gt; x.Insulation) returns
        /// dict["Insulation"]. A null dictionary or an absent key gives an empty string, never
        /// null.
        /// </summary>
        private string GetPropValue<TNetComponent>(Dictionary<string, string> dict, System.Linq.Expressions.Expression<Func<TNetComponent, string>> expr)
        {
            // This null guard lets callers such as GenerateBusbarProperty pass ParamDefaults
            // without checking it.
            if (dict == null)
                return string.Empty;

            // The lambda body must be a direct member access such as x => x.Range; any other shape
            // makes me null.
            System.Linq.Expressions.MemberExpression me = expr.Body as System.Linq.Expressions.MemberExpression;
            if (dict.ContainsKey(me.Member.Name))
            {
                return dict[me.Member.Name];
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Builds the transformer property list by choosing each catalogue value in sequence and
        /// then sizing. Each step queries the authorized list given the earlier choices. If that
        /// list is non-empty and the requested default is not in it, the first entry is used. If
        /// the list is empty, the requested value, possibly empty, is kept.
        /// </summary>
        private PropertyContainer GenerateTransformerProperty(PropertyContainerParam param)
        {            
            PowerTransformer powerTransformer = ElectricalComponentFactory.Instance.CreateHVLVPowerTransformer();

            // Same first-property write-back as in SizeTransformerAndGetProperty. This transformer
            // is used only for its Frequency and default Vr; sizing builds its own.
            ISynchronizedElectricalComponent syncElement = powerTransformer;
            var syncprop = syncElement.SynchronizedElectricalProperties.First();
            CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty ep = syncprop.Value;
            ep.WriteValue(syncElement.SynchronizedElectricalProperties[syncprop.Key].ReadValue());

            TransformerSizingParameter trsParams = new TransformerSizingParameter();
            trsParams.RegulationArea = param.RegulationArea;
            trsParams.Language = param.Language;

            // Input voltage defaults to "20000" when absent. Convert.ToInt32 throws if a supplied
            // value is not an integer in the current culture.
            string VrInput = GetPropValue<NetPowerTransformer>(param.ParamDefaults, x=> x.VrInput);
            trsParams.GetValue = GetTransformerValuesEnum.GetInsulationList.ToString();
            trsParams.Frequency = powerTransformer.Frequency.Value;
            if (String.IsNullOrEmpty(VrInput)) VrInput = "20000";
            trsParams.VrInput = Convert.ToInt32(VrInput);

            string Vr = GetPropValue<NetPowerTransformer>(param.ParamDefaults, x => x.Vr);
            // Without a supplied Vr, the factory transformer's Vr is written as a string and
            // parsed back with the current culture.
            if (String.IsNullOrEmpty(Vr)) Vr = powerTransformer.Vr.Value.ToString();
            trsParams.Vr = Convert.ToDouble(Vr);

            // Insulation is the first step in the chain. For example, with a list ["A","B"] and a
            // requested "C", the chosen value is "A".
            List<string> InsulationList = GetTransformerValues(trsParams);
            string Insulation = GetPropValue<NetPowerTransformer>(param.ParamDefaults, x => x.Insulation);
            if (InsulationList.Count > 0 && !InsulationList.Contains(Insulation))
            {
                Insulation = InsulationList[0];
            }

            trsParams.Insulation = Insulation;
            trsParams.GetValue = GetTransformerValuesEnum.GetLossesTypeList.ToString();
            // Losses types are queried with the insulation just chosen, so a corrected insulation
            // also narrows this list.
            List<string> LossesTypeList = GetTransformerValues(trsParams);
            string LossesType = GetPropValue<NetPowerTransformer>(param.ParamDefaults, x => x.LossesType);
            if (LossesTypeList.Count > 0 && !LossesTypeList.Contains(LossesType))
            {
                LossesType = LossesTypeList[0];
            }

            trsParams.LossesType = LossesType;
            trsParams.GetValue = GetTransformerValuesEnum.GetPrimaryConnectionList.ToString();
            // Primary connections depend on insulation and losses type.
            List<string> ConnectionInputList = GetTransformerValues(trsParams);
            string ConnectionInput = GetPropValue<NetPowerTransformer>(param.ParamDefaults, x => x.ConnectionInput);
            if (ConnectionInputList.Count > 0 && !ConnectionInputList.Contains(ConnectionInput))
            {
                ConnectionInput = ConnectionInputList[0];
            }

            trsParams.InputConnection = ConnectionInput;
            trsParams.GetValue = GetTransformerValuesEnum.GetSeconadryConnectionList.ToString();
            // Secondary connections depend on every earlier choice, including the primary
            // connection.
            List<string> ConnectionOutputList = GetTransformerValues(trsParams);
            string ConnectionOutput = GetPropValue<NetPowerTransformer>(param.ParamDefaults, x => x.ConnectionOutput);
            if (ConnectionOutputList.Count > 0 && !ConnectionOutputList.Contains(ConnectionOutput))
            {
                ConnectionOutput = ConnectionOutputList[0];
            }

            trsParams.OutputConnection = ConnectionOutput;

            // Boolean.Parse accepts only "true" or "false" in any letter case and throws on
            // anything else. An absent value counts as unlocked.
            string SrLocked = GetPropValue<NetPowerTransformer>(param.ParamDefaults, x => x.SrLocked);
            if (String.IsNullOrEmpty(SrLocked)) SrLocked = "false";
            bool isSrLocked = Boolean.Parse(SrLocked);
            string Sr = GetPropValue<NetPowerTransformer>(param.ParamDefaults, x => x.Sr);
            string maxCurrentVal = GetPropValue<NetPowerTransformer>(param.ParamDefaults, x => x.CurrentDemand);
            if (String.IsNullOrEmpty(maxCurrentVal)) maxCurrentVal = "0.0";

            // Ratings are queried only after all five choices are settled, and the output
            // connection is part of the filter.
            List<double> rValues = GetTransformerRatingvalues(trsParams);
            // An absent Sr, or one not in the authorized ratings, falls back to the first rating.
            // If the rating list is empty, Sr stays as supplied and must then parse.
            if (rValues.Count > 0 && (String.IsNullOrEmpty(Sr) || !rValues.Contains(Convert.ToDouble(Sr))))
            {
                Sr = rValues[0].ToString();
            }

            // All string values are parsed with the current thread culture. Sr, when taken from
            // rValues[0].ToString(), was also formatted with that culture.
            return SizeTransformerAndGetProperty(Convert.ToDouble(Sr), Convert.ToDouble(maxCurrentVal), Convert.ToDouble(Vr), isSrLocked, Insulation, LossesType, ConnectionInput, ConnectionOutput, Convert.ToInt32(VrInput));
        }

        /// <summary>
        /// MV protection properties are the reflected component plus an extra attribute whose Id is
        /// "None" and whose other fields keep their default values.
        /// </summary>
        private PropertyContainer GenerateMVProtectionProperty(PropertyContainerParam param)
        {
            PropertyContainer pc = new PropertyContainer();

            MVProtection mvpro = ElectricalComponentFactory.Instance.CreateMVProtection();
            pc.PropertyList = GetSyncronizedProperty(mvpro);
            ElectricalPropertyAttribute item = new ElectricalPropertyAttribute();
            // Only the Id is set on this extra attribute; it is appended after all reflected
            // properties.
            item.Id = "None";
            pc.PropertyList.Add(item);
            return pc;
        }

        /// <summary>
        /// The MV source is built as an HV network feeder and contributes only its reflected
        /// properties.
        /// </summary>
        private PropertyContainer GenerateMVSourceProperty(PropertyContainerParam param)
        {
            PropertyContainer pc = new PropertyContainer();

            HVNetworkFeeder mvsource = ElectricalComponentFactory.Instance.CreateHVNetworkFeeder();
            pc.PropertyList = GetSyncronizedProperty(mvsource);
            return pc;
        }

        /// <summary>
        /// MV cable properties come only from the reflected component.
        /// </summary>
        private PropertyContainer GenerateMVCableProperty(PropertyContainerParam param)
        {
            PropertyContainer pc = new PropertyContainer();

            MVCable mvCable = ElectricalComponentFactory.Instance.CreateMVCable();
            pc.PropertyList = GetSyncronizedProperty(mvCable);

            return pc;
        }

        /// <summary>
        /// LV source properties come only from the reflected LV network feeder.
        /// </summary>
        private PropertyContainer GenerateLVSourceProperty(PropertyContainerParam param)
        {
            PropertyContainer pc = new PropertyContainer();

            LVNetworkFeeder lv = ElectricalComponentFactory.Instance.CreateLVNetworkFeeder();
            pc.PropertyList = GetSyncronizedProperty(lv);
            return pc;
        }

        /// <summary>
        /// A load is built as a passive load, with the phase-connection attribute appended.
        /// </summary>
        private PropertyContainer GenerateLoadProperty(PropertyContainerParam param)
        {
            PropertyContainer pc = new PropertyContainer();

            PassiveLoad netLoad = ElectricalComponentFactory.Instance.CreatePassiveLoad();
            pc.PropertyList = GetSyncronizedProperty(netLoad);
            pc.PropertyList.Add(GetConnectionProperty());
            return pc;
        }

        /// <summary>
        /// Builds the phase-connection attribute from a new Connection's PhaseConnection: Id,
        /// labels, help text, the full list of allowed values, and the default. The Value holds
        /// only the default, not a current selection.
        /// </summary>
        private ElectricalPropertyAttribute GetConnectionProperty()
        {
            ElectricalPropertyAttribute prop = new ElectricalPropertyAttribute();
            CustomerSoftware.Kernel.ElectricalTopology.Connection connection = new CustomerSoftware.Kernel.ElectricalTopology.Connection();

            prop.Id = connection.PhaseConnection.Key;
            prop.ShortLabel = connection.PhaseConnection.ShortLabel;
            prop.UnitLabel = connection.PhaseConnection.UnitLabel;
            prop.HelpText = connection.PhaseConnection.HelpText;

            // One RangeValues instance is filled and then assigned to both AllowedDisplayedValues
            // and RangeValues, so the two fields refer to the same object.
            RangeValues Value = new RangeValues();
            Value.Value = new RegionalDictionary();
            List<string> key = connection.PhaseConnection.ValueList.Keys.ToList();
            List<string> val = connection.PhaseConnection.ValueList.Values.ToList();

            // Keys and values are paired by index, which relies on the dictionary's Keys and
            // Values enumerating in matching order.
            for (int jj = 0; jj < key.Count; jj++ )
            {
                Value.Value.Add(key[jj],val[jj],true);
            }

            prop.AllowedDisplayedValues = Value;
            prop.RangeValues = Value;

            prop.Value = new Value();
            // Only DefaultValue is set on the new Value.
            prop.Value.DefaultValue = connection.PhaseConnection.DefaultValue;

            return prop;
        }
        /// <summary>
        /// Builds the fuse-combination property list in four layers: reflected component
        /// properties, fuse display-result properties with nulls skipped, the HasNeutralFuse
        /// property from a fuse choice controller, and the RCD catalogue for a fuse location. The
        /// earth-leakage defaults are forced at the end.
        /// </summary>
        private PropertyContainer GenerateFuseProperty(PropertyContainerParam param)
        {
            PropertyContainer pc = new PropertyContainer();

            FuseCombinationUnit fuseCombination = ElectricalComponentFactory.Instance.CreateFuseCombinationUnit();
            pc.PropertyList = GetSyncronizedProperty(fuseCombination);
            JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults.FuseCombinationUnitDisplayResult fuseCombinationUnitDisplayResult = JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults.Neutral.Utilities.DisplayResultFactory.Instance.CreateFuseCombinationUnitDisplayResult();
            // The display result is mapped with the general helper, so Polarity is kept here,
            // unlike for switches.
            pc.PropertyList.AddRange(GetSyncronizedSolutionProperty(fuseCombinationUnitDisplayResult));

            // The controller is created with a fixed voltage of 400 and is used only to read its
            // HasNeutralFuse property.
            FuseManualChoiceController fuzeManualChoiceController = new FuseManualChoiceController(null, 400);
            pc.PropertyList.AddRange(GetSyncronizedFuseSolutionProperty(fuzeManualChoiceController.HasNeutralFuse));

            // The RCD defaults are read as in the switch generator, but through the member names
            // of NetFuseCombinationUnit.
            RcdBreakerConfig rcdProperty = new RcdBreakerConfig();
            if (param.ParamDefaults != null)
            {
                string Implementation = GetPropValue<NetFuseCombinationUnit>(param.ParamDefaults, x => x.Implementation);
                if (!String.IsNullOrEmpty(Implementation)) { rcdProperty.Implementation = Implementation;  }
              
                string Class = GetPropValue<NetFuseCombinationUnit>(param.ParamDefaults, x => x.Class);
                if (!String.IsNullOrEmpty(Class)) { rcdProperty.Class = Class; }

                string Designation = GetPropValue<NetFuseCombinationUnit>(param.ParamDefaults, x => x.RcdDesignation);
                if (!String.IsNullOrEmpty(Designation)) { rcdProperty.Designation = Designation; }

                string Rating = GetPropValue<NetFuseCombinationUnit>(param.ParamDefaults, x => x.RcdRating);
                if (!String.IsNullOrEmpty(Rating)) { rcdProperty.Rating = Rating; }

                string PolesCount = GetPropValue<NetFuseCombinationUnit>(param.ParamDefaults, x => x.PolesCount);
                if (!String.IsNullOrEmpty(PolesCount)) { rcdProperty.PolesCount = PolesCount; }

                string SensivityMode = GetPropValue<NetFuseCombinationUnit>(param.ParamDefaults, x => x.SensivityMode);
                if (!String.IsNullOrEmpty(SensivityMode)) { rcdProperty.SensivityMode = SensivityMode; }
                string Sensivities = GetPropValue<NetFuseCombinationUnit>(param.ParamDefaults, x => x.Sensivities);
                if (!String.IsNullOrEmpty(Sensivities)) { rcdProperty.Sensivities = Sensivities; }
                string TempoMode = GetPropValue<NetFuseCombinationUnit>(param.ParamDefaults, x => x.TempoMode);
                if (!String.IsNullOrEmpty(TempoMode)) { rcdProperty.TempoMode = TempoMode; }
                // As for switches, InputVoltage is read by its literal key; absence leaves it at
                // 0, which the fuse catalogue replaces with 400.
                string InputVoltage = param.ParamDefaults.Where(x => x.Key.ToString() == "InputVoltage").FirstOrDefault().Value;
                if (!String.IsNullOrEmpty(InputVoltage)) { rcdProperty.InputVoltage = Convert.ToInt16(InputVoltage); }
            }

            // The fuse variant always uses the Industrial standard and the RcdFuse location.
            pc = GetRcdCatalogValuesForFuse(rcdProperty, pc);
            UpdateRcdPropertyDefaultValue(pc);

            return pc;
        }

        /// <summary>
        /// A motor load is built as an asynchronous motor, with the phase-connection attribute
        /// appended.
        /// </summary>
        private PropertyContainer GenerateMotorLoadProperty(PropertyContainerParam arg)
        {
            AsynchronousMotor Motor = ElectricalComponentFactory.Instance.CreateAsynchronousMotor();
            PropertyContainer pc = new PropertyContainer();

            pc.PropertyList = GetSyncronizedProperty(Motor);
            pc.PropertyList.Add(GetConnectionProperty());

            return pc;
        }


        /// <summary>
        /// A variable speed drive gets its reflected properties plus the phase-connection
        /// attribute.
        /// </summary>
        private PropertyContainer GenerateVariableSpeedDriveProperty(PropertyContainerParam arg)
        {
            VariableSpeedDrive drive = ElectricalComponentFactory.Instance.CreateVariableSpeedDrive();
            PropertyContainer pc = new PropertyContainer();

            pc.PropertyList = GetSyncronizedProperty(drive);
            pc.PropertyList.Add(GetConnectionProperty());

            return pc;
        }

        /// <summary>
        /// Builds the circuit-breaker property list: reflected component properties, breaker
        /// display-result properties, then the RCD catalogue at the main RCD location, and finally
        /// the forced earth-leakage defaults. Only this variant also reads a StandardTypeOf
        /// override.
        /// </summary>
        private PropertyContainer GenerateCircuitBreakerProperty(PropertyContainerParam param)
        {
            PropertyContainer pc = new PropertyContainer();

            CircuitBreaker circuitBreaker = ElectricalComponentFactory.Instance.CreateCircuitBreaker();
            pc.PropertyList = GetSyncronizedProperty(circuitBreaker);
            JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults.CircuitBreakerDisplayResult circuitBreakerDisplayResult = JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults.Neutral.Utilities.DisplayResultFactory.Instance.CreateCircuitBreakerDisplayResult();
            // Display-result properties that are null are skipped by the solution helper.
            pc.PropertyList.AddRange(GetSyncronizedSolutionProperty(circuitBreakerDisplayResult));

            RcdBreakerConfig rcdProperty = new RcdBreakerConfig();
            if (param.ParamDefaults != null)
            {
                string Implementation = GetPropValue<NetCircuitBreaker>(param.ParamDefaults, x => x.Implementation);
                if (!String.IsNullOrEmpty(Implementation)) { rcdProperty.Implementation = Implementation; }

                string Class = GetPropValue<NetCircuitBreaker>(param.ParamDefaults, x => x.Class);
                if (!String.IsNullOrEmpty(Class)) { rcdProperty.Class = Class; }

                string Designation = GetPropValue<NetCircuitBreaker>(param.ParamDefaults, x => x.RcdDesignation);
                if (!String.IsNullOrEmpty(Designation)) { rcdProperty.Designation = Designation; }

                string Rating = GetPropValue<NetCircuitBreaker>(param.ParamDefaults, x => x.RcdRating);
                if (!String.IsNullOrEmpty(Rating)) { rcdProperty.Rating = Rating; }

                string PolesCount = GetPropValue<NetCircuitBreaker>(param.ParamDefaults, x => x.PolesCount);
                if (!String.IsNullOrEmpty(PolesCount)) { rcdProperty.PolesCount = PolesCount; }

                string SensivityMode = GetPropValue<NetCircuitBreaker>(param.ParamDefaults, x => x.SensivityMode);
                if (!String.IsNullOrEmpty(SensivityMode)) { rcdProperty.SensivityMode = SensivityMode; }
                string Sensivities = GetPropValue<NetCircuitBreaker>(param.ParamDefaults, x => x.Sensivities);
                if (!String.IsNullOrEmpty(Sensivities)) { rcdProperty.Sensivities = Sensivities; }
                string TempoMode = GetPropValue<NetCircuitBreaker>(param.ParamDefaults, x => x.TempoMode);
                if (!String.IsNullOrEmpty(TempoMode)) { rcdProperty.TempoMode = TempoMode; }
                // The standard is the only extra override compared with the switch and fuse
                // generators. It is honored only when InputVoltage is not 0, because the catalogue
                // replaces both fields when the voltage is 0.
                string StandardTypeOf = GetPropValue<NetCircuitBreaker>(param.ParamDefaults, x => x.StandardTypeOf);
                if (!String.IsNullOrEmpty(StandardTypeOf)) { rcdProperty.StandardTypeOf = StandardTypeOf; }
                string InputVoltage = param.ParamDefaults.Where(x => x.Key.ToString() == "InputVoltage").FirstOrDefault().Value;
                if (!String.IsNullOrEmpty(InputVoltage)) { rcdProperty.InputVoltage = Convert.ToInt16(InputVoltage); }
            }

            // Uses the RcdMain location and the requested or defaulted standard.
            pc = GetRcdCatalogValues(rcdProperty, pc);
            UpdateRcdPropertyDefaultValue(pc);

            return pc;
        }



        /// <summary>
        /// Builds the main-location RCD catalogue and appends nine attributes in the order
        /// Implementation, Class, Designation, Rating, PolesCount, SensivityMode, Sensivities,
        /// TempoMode, Tempos. Each requested value is written into the controller before its
        /// attribute is captured, and later attributes are read after the earlier values are set.
        /// Param is modified in place.
        /// </summary>
        public PropertyContainer GetRcdCatalogValues(RcdBreakerConfig param, PropertyContainer propContainer)
        {
            // A voltage of 0 means "not given": it becomes 400, and the standard is forced to
            // "Industrial" even if one was requested.
            if (param.InputVoltage == 0) { param.InputVoltage = 400; param.StandardTypeOf = "Industrial"; }
            // Enum.Parse throws when StandardTypeOf is null or not a member name, which can happen
            // when a voltage was given but no standard.
            RcdManualChoiceController mcController = new RcdManualChoiceController(null, param.InputVoltage, RcdLocation.RcdMain, (CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf)Enum.Parse(typeof(CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf), param.StandardTypeOf));


            // Implementation is written whenever it is non-empty, without checking it against the
            // controller's value list.
            if (!String.IsNullOrEmpty(param.Implementation)) { mcController.Implementation.Value = param.Implementation; }
            ElectricalPropertyAttribute ele;
            ele = GetElectricalPropertyAttribute(mcController.Implementation);
            propContainer.PropertyList.Add(ele);


            // Every other override must be an exact key of the controller's current ValueList;
            // anything else is ignored silently and the controller's own value stays.
            if (!String.IsNullOrEmpty(param.Class) && IsRcdBreakerPropExists(mcController.Class.ValueList, param.Class)) { mcController.Class.Value = param.Class; }
            ele = GetElectricalPropertyAttribute(mcController.Class);
            propContainer.PropertyList.Add(ele);


            if (!String.IsNullOrEmpty(param.Designation) && IsRcdBreakerPropExists(mcController.Designation.ValueList, param.Designation)) { mcController.Designation.Value = param.Designation; }
            ele = GetElectricalPropertyAttribute(mcController.Designation);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.Rating) && IsRcdBreakerPropExists(mcController.Rating.ValueList, param.Rating)) { mcController.Rating.Value = param.Rating; }
            ele = GetElectricalPropertyAttribute(mcController.Rating);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.PolesCount) && IsRcdBreakerPropExists(mcController.PolesCount.ValueList, param.PolesCount)) { mcController.PolesCount.Value = param.PolesCount; }
            ele = GetElectricalPropertyAttribute(mcController.PolesCount);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.SensivityMode) && IsRcdBreakerPropExists(mcController.SensivityMode.ValueList, param.SensivityMode)) { mcController.SensivityMode.Value = param.SensivityMode; }
            ele = GetElectricalPropertyAttribute(mcController.SensivityMode);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.Sensivities) && IsRcdBreakerPropExists(mcController.Sensivities.ValueList, param.Sensivities)) { mcController.Sensivities.Value = param.Sensivities; }
            ele = GetElectricalPropertyAttribute(mcController.Sensivities);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.TempoMode) && IsRcdBreakerPropExists(mcController.TempoMode.ValueList, param.TempoMode)) { mcController.TempoMode.Value = param.TempoMode; }
            ele = GetElectricalPropertyAttribute(mcController.TempoMode);
            propContainer.PropertyList.Add(ele);

            // Tempos has no override and is always captured as the controller leaves it.
            ele = GetElectricalPropertyAttribute(mcController.Tempos);
            propContainer.PropertyList.Add(ele);

            return propContainer;

        }

        /// <summary>
        /// Switch-location RCD catalogue. It has the same nine attributes and override rules as
        /// GetRcdCatalogValues, but uses the RcdOther location and always the Industrial standard.
        /// </summary>
        public PropertyContainer GetRcdCatalogValuesForSwitch(RcdBreakerConfig param, PropertyContainer propContainer)
        {
            // Only the voltage gets a default here; the Industrial standard is written on the next
            // line whatever the voltage.
            if (param.InputVoltage == 0) { param.InputVoltage = 400; }
            // Overwrites any StandardTypeOf in param, so the caller's object is changed as well.
            param.StandardTypeOf = "Industrial";
            RcdManualChoiceController mcController = new RcdManualChoiceController(null, param.InputVoltage, RcdLocation.RcdOther, (CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf)Enum.Parse(typeof(CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf), param.StandardTypeOf));


            if (!String.IsNullOrEmpty(param.Implementation)) { mcController.Implementation.Value = param.Implementation; }
            ElectricalPropertyAttribute ele;
            ele = GetElectricalPropertyAttribute(mcController.Implementation);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.Class) && IsRcdBreakerPropExists(mcController.Class.ValueList, param.Class)) { mcController.Class.Value = param.Class; }
            ele = GetElectricalPropertyAttribute(mcController.Class);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.Designation) && IsRcdBreakerPropExists(mcController.Designation.ValueList, param.Designation)) { mcController.Designation.Value = param.Designation; }
            ele = GetElectricalPropertyAttribute(mcController.Designation);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.Rating) && IsRcdBreakerPropExists(mcController.Rating.ValueList, param.Rating)) { mcController.Rating.Value = param.Rating; }
            ele = GetElectricalPropertyAttribute(mcController.Rating);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.PolesCount) && IsRcdBreakerPropExists(mcController.PolesCount.ValueList, param.PolesCount)) { mcController.PolesCount.Value = param.PolesCount; }
            ele = GetElectricalPropertyAttribute(mcController.PolesCount);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.SensivityMode) && IsRcdBreakerPropExists(mcController.SensivityMode.ValueList, param.SensivityMode)) { mcController.SensivityMode.Value = param.SensivityMode; }
            ele = GetElectricalPropertyAttribute(mcController.SensivityMode);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.Sensivities) && IsRcdBreakerPropExists(mcController.Sensivities.ValueList, param.Sensivities)) { mcController.Sensivities.Value = param.Sensivities; }
            ele = GetElectricalPropertyAttribute(mcController.Sensivities);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.TempoMode) && IsRcdBreakerPropExists(mcController.TempoMode.ValueList, param.TempoMode)) { mcController.TempoMode.Value = param.TempoMode; }
            ele = GetElectricalPropertyAttribute(mcController.TempoMode);
            propContainer.PropertyList.Add(ele);

            ele = GetElectricalPropertyAttribute(mcController.Tempos);
            propContainer.PropertyList.Add(ele);

            return propContainer;
        }

        /// <summary>
        /// Fuse-location RCD catalogue. It follows the same rules as the switch variant, with the
        /// RcdFuse location and the Industrial standard always used.
        /// </summary>
        public PropertyContainer GetRcdCatalogValuesForFuse(RcdBreakerConfig param, PropertyContainer propContainer)
        {
            if (param.InputVoltage == 0) { param.InputVoltage = 400; }
            param.StandardTypeOf = "Industrial";
            RcdManualChoiceController mcController = new RcdManualChoiceController(null, param.InputVoltage, RcdLocation.RcdFuse, (CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf)Enum.Parse(typeof(CustomerSoftware.Kernel.ElectricalResources.SwitchgearStandardTypeOf), param.StandardTypeOf));


            if (!String.IsNullOrEmpty(param.Implementation)) { mcController.Implementation.Value = param.Implementation; }
            ElectricalPropertyAttribute ele;
            ele = GetElectricalPropertyAttribute(mcController.Implementation);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.Class) && IsRcdBreakerPropExists(mcController.Class.ValueList, param.Class)) { mcController.Class.Value = param.Class; }
            ele = GetElectricalPropertyAttribute(mcController.Class);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.Designation) && IsRcdBreakerPropExists(mcController.Designation.ValueList, param.Designation)) { mcController.Designation.Value = param.Designation; }
            ele = GetElectricalPropertyAttribute(mcController.Designation);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.Rating) && IsRcdBreakerPropExists(mcController.Rating.ValueList, param.Rating)) { mcController.Rating.Value = param.Rating; }
            ele = GetElectricalPropertyAttribute(mcController.Rating);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.PolesCount) && IsRcdBreakerPropExists(mcController.PolesCount.ValueList, param.PolesCount)) { mcController.PolesCount.Value = param.PolesCount; }
            ele = GetElectricalPropertyAttribute(mcController.PolesCount);
            propContainer.PropertyList.Add(ele);


            if (!String.IsNullOrEmpty(param.SensivityMode) && IsRcdBreakerPropExists(mcController.SensivityMode.ValueList, param.SensivityMode)) { mcController.SensivityMode.Value = param.SensivityMode; }
            ele = GetElectricalPropertyAttribute(mcController.SensivityMode);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.Sensivities) && IsRcdBreakerPropExists(mcController.Sensivities.ValueList, param.Sensivities)) { mcController.Sensivities.Value = param.Sensivities; }
            ele = GetElectricalPropertyAttribute(mcController.Sensivities);
            propContainer.PropertyList.Add(ele);

            if (!String.IsNullOrEmpty(param.TempoMode) && IsRcdBreakerPropExists(mcController.TempoMode.ValueList, param.TempoMode)) { mcController.TempoMode.Value = param.TempoMode; }
            ele = GetElectricalPropertyAttribute(mcController.TempoMode);
            propContainer.PropertyList.Add(ele);

            ele = GetElectricalPropertyAttribute(mcController.Tempos);
            propContainer.PropertyList.Add(ele);

            return propContainer;
        }

        /// <summary>
        /// Sets fixed defaults on the switchgear earth-leakage attributes, implementation
        /// "Standalone" and class "A", and copies them to the matching RCD attributes so both sides
        /// start from the same values. All four attributes must be present in the container,
        /// because Find returns null otherwise.
        /// </summary>
        private void UpdateRcdPropertyDefaultValue(PropertyContainer pc)
        {
            // The RCD attributes come from the catalogue builders, and the EC.SWG attributes from
            // the reflected component, so this runs after both have been added.
            var rcdProp = pc.PropertyList.Find(x => x.Id == "RCD.MAN.ATT.Implementation");
            var swgProp = pc.PropertyList.Find(x => x.Id == "EC.SWG.ATT.EarthLeakageImplementation");
            // Only the default and the displayed default change; the current value and the allowed
            // lists are left as they are.
            swgProp.Value.DefaultValue = "Standalone";
            swgProp.DisplayedDefaultValue = "Standalone";

            var rcdclsProp = pc.PropertyList.Find(x => x.Id == "RCD.MAN.ATT.Class");
            var swgclsProp = pc.PropertyList.Find(x => x.Id == "EC.SWG.ATT.EarthLeakageClass");
            swgclsProp.Value.DefaultValue = "A";
            swgclsProp.DisplayedDefaultValue = "A";

            // The copy follows the writes above, so the RCD attributes receive "Standalone" and
            // "A".
            rcdProp.Value.DefaultValue = swgProp.Value.DefaultValue;
            rcdProp.DisplayedDefaultValue = swgProp.DisplayedDefaultValue;

            rcdclsProp.Value.DefaultValue = swgclsProp.Value.DefaultValue;
            rcdclsProp.DisplayedDefaultValue = swgclsProp.DisplayedDefaultValue;
        
        }

        /// <summary>
        /// Returns true when value equals one of the dictionary keys with ordinal string equality.
        /// An empty dictionary or an unmatched value returns false; values in the dictionary are
        /// not checked.
        /// </summary>
        protected bool IsRcdBreakerPropExists(Dictionary<string, string> keyvalueList, string value)
        {

            foreach (string key in keyvalueList.Keys)
            {
                if (value == key)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the cable property list. It starts with the reflected component and cable
        /// display-result properties, merges in the cable manual-choice catalogue configured from
        /// ParamDefaults, and appends the method-of-installation properties. The merge needs the
        /// conductor attributes produced by the first two steps.
        /// </summary>
        private PropertyContainer GenerateCableProperty(PropertyContainerParam param)
        {

            PropertyContainer pc = new PropertyContainer();

            Cable cable = ElectricalComponentFactory.Instance.CreateCable();
            pc.PropertyList = GetSyncronizedProperty(cable);

            JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults.CableDisplayResult cableDisplayResult = JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults.Neutral.Utilities.DisplayResultFactory.Instance.CreateCableDisplayResult();
            pc.PropertyList.AddRange(GetSyncronizedSolutionProperty(cableDisplayResult));
            
            
            // When ParamDefaults is null, the config keeps its own defaults and the catalogue is
            // built from those.
            CableSolutionConfig catProp = new CableSolutionConfig();
            if (param.ParamDefaults != null)
            {
                // The constitution is applied only when non-empty, but the PEN test below still
                // reads it, and GetPropValue never returns null.
                string ConductorConstitution = GetPropValue<NetCable>(param.ParamDefaults, x => x.ConductorConstitution);
                if (!String.IsNullOrEmpty(ConductorConstitution)) { catProp.CableConductors = ConductorConstitution; }
                
                // Insulated conductors are always off on this path, and insulation is copied even
                // when empty.
                catProp.IsInsulatedConductor = false;
                catProp.Insulation = GetPropValue<NetCable>(param.ParamDefaults, x => x.Insulation);
                string mcValue = GetPropValue<NetCable>(param.ParamDefaults, x => x.LiveConductorType);
                // Only the exact text "Single_core" selects single-core; any other value,
                // including an empty one, selects multi-conductor, which the catalogue maps to
                // list index 0.
                if (mcValue == "Single_core") { catProp.IsMultiConductor = false; } else { catProp.IsMultiConductor = true; }
                // HasPEN is set when the constitution text contains "PEN" anywhere.
                if (ConductorConstitution.Contains("PEN")) { catProp.HasPEN = true; } else { catProp.HasPEN = false; }
                string PhaseConductorCore = GetPropValue<NetCable>(param.ParamDefaults, x => x.PhaseConductorCore);
                catProp.PhaseConductorCore = PhaseConductorCore;
                string NeutralConductorCore = GetPropValue<NetCable>(param.ParamDefaults, x => x.NeutralConductorCore);
                catProp.NeutralConductorCore = NeutralConductorCore;
                string PEConductorCore = GetPropValue<NetCable>(param.ParamDefaults, x => x.PEConductorCore);
                catProp.PeConductorCore = PEConductorCore;
                string PhaseConductorCrossSectionArea = GetPropValue<NetCable>(param.ParamDefaults, x => x.PhaseConductorCrossSectionArea);
                catProp.PhaseCrossSection = PhaseConductorCrossSectionArea;
                string PhaseConductorNumberOf = GetPropValue<NetCable>(param.ParamDefaults, x => x.PhaseConductorNumberOf);
                catProp.PhaseCondutorNumberof = PhaseConductorNumberOf;
            }

            // The catalogue merge runs on the container that already holds the reflected conductor
            // attributes, which it looks up by Id.
            pc = GetCableEntireCatalougeValues(catProp, pc);
            
            // The method of installation is created for this same cable instance, and its
            // attributes are appended after the catalogue.
            CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation.CableMethodOfInstallation cableMethodOfInstallation = ElectricalComponentFactory.Instance.CreateCableMethodOfInstallation(cable);
            pc.PropertyList.AddRange(GetSynchronizedCableMethodOfInstallationProperty(cableMethodOfInstallation));

            return pc;
        }

        /// <summary>
        /// Maps the method-of-installation object's ElectricalProperty members into attributes,
        /// skipping null ones, in the same way as GetSyncronizedSolutionProperty.
        /// </summary>
        private List<ElectricalPropertyAttribute> GetSynchronizedCableMethodOfInstallationProperty(JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Neutral.MethodOfInstallation.CableMethodOfInstallation cableMethodOfInstallation)
        {
            Type componentType = cableMethodOfInstallation.GetType();
            System.Reflection.PropertyInfo[] componentProps = componentType.GetProperties();
            List<ElectricalPropertyAttribute> ListChildElement = new List<ElectricalPropertyAttribute>();

            foreach (var compProp in componentProps)
            {
                if (compProp.PropertyType.IsSubclassOf(typeof(CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty)))
                {
                    ElectricalPropertyAttribute mappedProp = new ElectricalPropertyAttribute();
                    CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty ep = compProp.GetValue(cableMethodOfInstallation, null) as CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties.ElectricalProperty;

                    if (ep == null)
                    {
                        continue;
                    }

                    foreach (var item in ep.GetType().GetProperties())
                    {
                        pm.Map(mappedProp,ep, item.Name);
                    }

                    ListChildElement.Add(mappedProp);
                }
            }

            return ListChildElement;
        }

        /// <summary>
        /// A direct link is built as a Bts link but returns only its reflected properties, without
        /// the BTS catalogue attributes.
        /// </summary>
        private PropertyContainer GenerateDirectLinkProperty(PropertyContainerParam param)
        {
            PropertyContainer pc = new PropertyContainer();

            CustomerSoftware.Kernel.ElectricalEquipment.Bts directLink = ElectricalComponentFactory.Instance.CreateBtsLink();
            pc.PropertyList = GetSyncronizedProperty(directLink);
            return pc;
        }

        /// <summary>
        /// Builds the busbar property list: reflected busbar properties, switchboard display-result
        /// properties, then the Range and IP attributes of a new LV switchboard. A Range from
        /// ParamDefaults is applied first.
        /// </summary>
        private PropertyContainer GenerateBusbarProperty(PropertyContainerParam param)
        {
            PropertyContainer pc = new PropertyContainer();

            CustomerSoftware.Kernel.ElectricalEquipment.Busbar busbar = ElectricalComponentFactory.Instance.CreateBusbar();
            pc.PropertyList = GetSyncronizedProperty(busbar);

            JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults.LVSwitchBoardDisplayResult htmlContentDisplayResult = JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults.Neutral.Utilities.DisplayResultFactory.Instance.CreateLVSwitchBoardDisplayResult();
            pc.PropertyList.AddRange(GetSyncronizedSolutionProperty(htmlContentDisplayResult));

            CustomerSoftware.Kernel.ElectricalTopology.NetLVSwitchboard switchBoard = new CustomerSoftware.Kernel.ElectricalTopology.NetLVSwitchboard();
            // There is no outer null check here; GetPropValue returns an empty string for null
            // ParamDefaults, and the switchboard keeps its initial range.
            string Range = GetPropValue<NetBusbar>(param.ParamDefaults, x => x.Range);
            if (!String.IsNullOrEmpty(Range)) switchBoard.Range.Value = Range;
            // Range is captured after the override, and IP is captured without any override.
            pc.PropertyList.Add(GetElectricalPropertyAttribute(switchBoard.Range));
            pc.PropertyList.Add(GetElectricalPropertyAttribute(switchBoard.IP));

            return pc;
        }

        /// <summary>
        /// Builds a BTS distribution through the factory and appends the same Range, Designation
        /// and Constitution catalogue as GenerateBtsProperty, with Range read through the NetBts
        /// member name.
        /// </summary>
        private PropertyContainer GenerateBtsDistributionProperty(PropertyContainerParam param)
        {
            PropertyContainer pc = new PropertyContainer();
        
              JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Bts bts = ElectricalComponentFactory.Instance.CreateBtsDistribution();
            
            pc.PropertyList = GetSyncronizedProperty(bts);

            BtsSolutionConfig catProp = new BtsSolutionConfig();
            if (param.ParamDefaults != null)
            {
                string Range = GetPropValue<NetBts>(param.ParamDefaults, x => x.Range);
                if (!String.IsNullOrEmpty(Range)) { catProp.Range = Range; }
            }

            pc = GetBtsEntireCatalogue(catProp, pc);
            return pc;

           

        }

        /// <summary>
        /// Riser requests follow the same path as distribution: a BTS distribution component from
        /// the factory, then the BTS catalogue with an optional Range taken from ParamDefaults.
        /// </summary>
        private PropertyContainer GenerateBtsRiserProperty(PropertyContainerParam param)
        {

            PropertyContainer pc = new PropertyContainer();

            
            JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.Bts bts = ElectricalComponentFactory.Instance.CreateBtsDistribution();
            pc.PropertyList = GetSyncronizedProperty(bts);

            BtsSolutionConfig catProp = new BtsSolutionConfig();
            if (param.ParamDefaults != null)
            {
                string Range = GetPropValue<NetBts>(param.ParamDefaults, x => x.Range);
                if (!String.IsNullOrEmpty(Range)) { catProp.Range = Range; }
            }

            pc = GetBtsEntireCatalogue(catProp, pc);
            return pc;

              
        }
    }
}
