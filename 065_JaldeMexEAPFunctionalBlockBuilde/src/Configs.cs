/*
 * Holds the editable per-component configuration as a list of ElectricalPropertyAttribute entries,
 * with one subclass of NetComponentConfig per component type. Callers name a property with a
 * lambda such as c => c.Rating. The property name is pulled from the expression, and the
 * EcodialPropertyAttribute on that property gives a ConfigXmlID suffix, or ".ATT." plus the name
 * by default. The first list entry whose Id ends with that suffix then supplies the value, help
 * text, limits, allowed values and active or disabled flags. PropertyContainer repeats the same
 * lookup over its own list. RegionalDictionary pairs engine values with local display values in
 * both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using System.Web.Script.Serialization;


namespace JaldeMex.EAP.FunctionalBlockBuilder
{

    /// <summary>
    /// XmlRoot names the root element when the config is written with XmlSerializer. This subclass
    /// applies no functional-block rules.
    /// </summary>
    [XmlRoot(ElementName = "Busbar")]
    public class BusbarConfig : NetComponentConfig
    {
        public override void HandleFunctionalBlockRules(FunctionalBunch fb)
        {
        }
    }

    [XmlRoot(ElementName = "Bts")]
    public class BtsConfig : NetComponentConfig
    {           
        public override void HandleFunctionalBlockRules(FunctionalBunch fb)
        {
        }
    }

    [XmlRoot(ElementName = "LVNetworkFeeder")]
    public class LvNetworkFeederConfig : NetComponentConfig
    {
        public override void HandleFunctionalBlockRules(FunctionalBunch fb)
        {            
        }
    }


    /// <summary>
    /// Parent config class for custom-built component configs
    /// Taking a hint from here:
    /// http://stackoverflow.com/questions/9047740/lambda-expression-accessing-an-object-property-based-on-a-string
    /// </summary>
    public abstract class NetComponentConfig
    {
        // List of element that can be updated by SM interface
        [XmlElement(ElementName = "ElectricalPropertyAttribute")]
        public List<ElectricalPropertyAttribute> ElectricalPropertyAttributeList { get; set; }
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string Handle { get; set; }

        /// <summary>
        /// The list starts empty, so ConfigFactory.Create can add entries straight after
        /// Activator.CreateInstance.
        /// </summary>
        protected NetComponentConfig()
        {
            Handle = string.Empty;
            ElectricalPropertyAttributeList = new List<ElectricalPropertyAttribute>();
        }

        #region Custom methods
        /// <summary>
        /// this is for the rare instance when the component does not require configuration
        /// </summary>
        public abstract void HandleFunctionalBlockRules(FunctionalBunch fb);

        /// <summary>
        /// Throws when the component type has no public property of this name. Returns null when
        /// the property has no EcodialPropertyAttribute. With inherit set to true, attributes
        /// declared on overridden properties are also found, and FirstOrDefault keeps the first
        /// one.
        /// </summary>
        private EcodialPropertyAttribute GetAttribute<TNetComponent>(string propName)
        {
            System.Reflection.PropertyInfo p = typeof(TNetComponent).GetProperty(propName); 
            if (p == null)
            {
                throw new ElectricalPropertyAttributeNotFoundException(propName);
            }
            
            EcodialPropertyAttribute epa = typeof(TNetComponent).GetProperty(propName)
                                    .GetCustomAttributes(typeof (EcodialPropertyAttribute), true)
                                    .OfType<EcodialPropertyAttribute>()
                                    .FirstOrDefault();
            return epa;
        }
        private string GetXmlId<TNetComponent>(string propName)
        {
            EcodialPropertyAttribute epa = GetAttribute<TNetComponent>(propName);
            // Example: a property "Rating" with no ConfigXmlID gives ".ATT.Rating". The property
            // must carry an EcodialPropertyAttribute, because epa is dereferenced here.
            string xmlId = epa.ConfigXmlID != null ? epa.ConfigXmlID : ".ATT." + propName;
            return xmlId;
        }

        /// <summary>
        /// The lambda body must be a direct member access. For c =&gt; c.Rating this returns
        /// "Rating". Any other body makes the cast yield null.
        /// </summary>
        public string GetPropName<TNetComponent>(Expression<Func<TNetComponent, string>> expr)
        {
            var node = expr.Body as MemberExpression;
            return node.Member.Name;
}

        /// <summary>
        /// Gets the ElectricalPropertyAttribute corresponding to the lambda expression that was passed as a parameter
        /// variable passed must be a property of NetComponent's derived object
        /// </summary>
        public ElectricalPropertyAttribute GetProperty<TNetComponent>(Expression<Func<TNetComponent, string>> expr)
        {
                // Name resolution runs before the null-list check, so an unknown property name
                // throws even when the list is null.
                string propName = GetPropName(expr);
                string xmlId = GetXmlId<TNetComponent>(propName);
               if (ElectricalPropertyAttributeList == null)
                return null;
            // Matches by suffix, and Find returns the first match. With xmlId ".ATT.Rating", an
            // entry with Id "Bts.ATT.Rating" is found, and any earlier entry ending the same way
            // would win.
            ElectricalPropertyAttribute epa = ElectricalPropertyAttributeList.Find(x =>x.Id.EndsWith(xmlId));
            if (epa == null)
            {
                var msg = string.Format("{0} property attribute does not exist in the component config",propName);
                throw new ElectricalPropertyAttributeNotFoundException(msg);

            }
            return epa;
        }
        /// <summary>
        /// Delegates to GetPropertyValue, so it returns the same DefaultValue string.
        /// </summary>
        public string GetPropertyLocalValue<TNetComponent>(Expression<Func<TNetComponent, string>> expr, bool bNumericField = false)
        {
            string value = GetPropertyValue(expr, false); // return engineValue by default
            return value;
        }

        /// <summary>
        /// Gets the ElectricalPropertyAttribute value corresponding to the lambda expression that was passed as a parameter
        /// </summary>
        public string GetPropertyValue<TNetComponent>(Expression<Func<TNetComponent, string>> expr, bool bNumericField = false)
        {
            ElectricalPropertyAttribute epa = GetProperty(expr);
            // This is the string ConfigFactory copied from the component's property. Value is
            // never null on entries built by ConfigFactory.Create.
            return epa.Value.DefaultValue;
        }
        public string GetHelpTextValue<TNetComponent>(Expression<Func<TNetComponent, string>> expr, bool bNumericField = false)
        {
            ElectricalPropertyAttribute epa = GetProperty(expr);
            return epa.HelpText;
        }
        public void  GetMaxMinValue<TNetComponent>(Expression<Func<TNetComponent, string>> expr, out double dmaxValue, out double dminValue)
        {
            dmaxValue = 0;
            dminValue = 0;
            ElectricalPropertyAttribute epa = GetProperty(expr);
            if (epa != null)
            {
                if (epa.Max != null)
                {
                    dmaxValue = Convert.ToDouble(epa.Max.Text.ToString());
                }
                if (epa.Min != null)
                {
                    dminValue = Convert.ToDouble(epa.Min.Text.ToString());       
                }
        }
     

    }

        /// <summary>
        /// RangeValues takes priority over AllowedDisplayedValues. When RangeValues exists but its
        /// Value is null, null is returned rather than falling through. When neither list exists, a
        /// fresh empty dictionary is returned.
        /// </summary>
        public RegionalDictionary GetRangeValues<TNetComponent>(Expression<Func<TNetComponent, string>> expr)
        {
            ElectricalPropertyAttribute epa = GetProperty(expr);
            if (epa.RangeValues != null)
            {
                return epa.RangeValues.Value;
            }
            if (epa.AllowedDisplayedValues != null)
            {
                return epa.AllowedDisplayedValues.Value;
            }

            return new RegionalDictionary();
        }

        /// <summary>
        /// Ignores RangeValues and reads only AllowedDisplayedValues, returning an empty dictionary
        /// when it is absent.
        /// </summary>
        public RegionalDictionary GetAllowedDisplayedValues<TNetComponent>(Expression<Func<TNetComponent, string>> expr)
        {
            ElectricalPropertyAttribute epa = GetProperty(expr);
            if (epa.AllowedDisplayedValues != null)
            {
                return epa.AllowedDisplayedValues.Value;
            }

            return new RegionalDictionary();
        }

        /// <summary>
        /// The key is an engine value. The indexer returns the stored RegionalKeyValue, so clearing
        /// IsActive changes the config's own entry. An unknown key, or missing range values, leaves
        /// everything unchanged.
        /// </summary>
        public void MakeInactive<TNetComponent>(Expression<Func<TNetComponent, string>> expr, string engineKey)
        {
            ElectricalPropertyAttribute epa = GetProperty(expr);
            if (epa != null && epa.RangeValues != null && epa.RangeValues.Value != null)
            {
                if (epa.RangeValues.Value.ContainsKey(engineKey, RegionalTypeEnumeration.Engine))
                {
                    epa.RangeValues.Value[engineKey, RegionalTypeEnumeration.Engine].IsActive = false;
                }
            }
        }

        /// <summary>
        /// IsDisabled lives only in memory, so the flag changes grid editing without touching any
        /// configuration-file value.
        /// </summary>
        public void MakeDisable<TNetComponent>(Expression<Func<TNetComponent, string>> expr, bool isDisable)
        {
            ElectricalPropertyAttribute epa = GetProperty(expr);
            epa.IsDisabled = isDisable;
        }

        /// <summary>
        /// Mirrors MakeInactive and sets the same stored flag back to true.
        /// </summary>
        public void MakeActive<TNetComponent>(Expression<Func<TNetComponent, string>> expr, string engineKey)
        {
            ElectricalPropertyAttribute epa = GetProperty(expr);
            if (epa != null && epa.RangeValues != null && epa.RangeValues.Value != null)
            {
                if (epa.RangeValues.Value.ContainsKey(engineKey, RegionalTypeEnumeration.Engine))
                {
                    epa.RangeValues.Value[engineKey, RegionalTypeEnumeration.Engine].IsActive = true;
                }
            }
        }

        /// <summary>
        /// GetAttribute passes only the property name as the message, while GetProperty passes a
        /// full sentence.
        /// </summary>
        public class ElectricalPropertyAttributeNotFoundException : Exception
        {

            public ElectricalPropertyAttributeNotFoundException(string msg): base(msg)
            {
                
            }

            public ElectricalPropertyAttributeNotFoundException()
            {
                
            }
        }
        #endregion
    }

    /// <summary>
    /// ConfigFactory maps ElectricalDistributionNetwork to this config type.
    /// </summary>
    [DataContract()]
    public class ProjectParametersConfig : NetComponentConfig
    {
        public override void HandleFunctionalBlockRules(FunctionalBunch fb)
        {
        }
    }

    /// <summary>
    /// Uses the same name-to-suffix lookup as NetComponentConfig, but reads PropertyList and throws
    /// plain Exception instead of ElectricalPropertyAttributeNotFoundException.
    /// </summary>
    [DataContract()]
    public class PropertyContainer
    {
        /// <summary>
        /// Initialized so PropertyList is non-null unless a caller assigns null.
        /// </summary>
        private List<ElectricalPropertyAttribute> _propertyList = new List<ElectricalPropertyAttribute>();
        [DataMember]
        public List<ElectricalPropertyAttribute> PropertyList
        {
            get { return _propertyList; }
            set { _propertyList = value; }
        }

        private EcodialPropertyAttribute GetAttribute<TNetComponent>(string propName)
        {
            System.Reflection.PropertyInfo p = typeof(TNetComponent).GetProperty(propName);
            if (p == null)
            {
                // The message is only the missing property name.
                throw new System.Exception(propName);
            }

            EcodialPropertyAttribute epa = typeof(TNetComponent).GetProperty(propName)
                                    .GetCustomAttributes(typeof(EcodialPropertyAttribute), true)
                                    .OfType<EcodialPropertyAttribute>()
                                    .FirstOrDefault();
            return epa;
        }
        private string GetXmlId<TNetComponent>(string propName)
        {
            EcodialPropertyAttribute epa = GetAttribute<TNetComponent>(propName);
            string xmlId = epa.ConfigXmlID != null ? epa.ConfigXmlID : ".ATT." + propName;
            return xmlId;
        }

        public string GetPropName<TNetComponent>(Expression<Func<TNetComponent, string>> expr)
        {
            var node = expr.Body as MemberExpression;
            return node.Member.Name;
        }

        public ElectricalPropertyAttribute GetProperty<TNetComponent>(Expression<Func<TNetComponent, string>> expr)
        {
            string propName = GetPropName(expr);
            string xmlId = GetXmlId<TNetComponent>(propName);
            if (PropertyList == null)
                return null;
            // First entry whose Id ends with the resolved suffix, as in
            // NetComponentConfig.GetProperty.
            ElectricalPropertyAttribute epa = PropertyList.Find(x => x.Id.EndsWith(xmlId));
            if (epa == null)
            {
                var msg = string.Format("{0} property attribute does not exist in the component config", propName);
                throw new System.Exception(msg);
            }
            return epa;
        }
    }
    /// <summary>
    /// Bundles the parameters for one component lookup. Defaults are regulation area
    /// "EuropeCenlac", an empty language and a null component type.
    /// </summary>
    [Serializable]
    public class PropertyContainerParam
    {
        public PropertyContainerParam()
        {
            // Keys compare without regard to case under the invariant culture, so "Rating" and
            // "rating" address the same entry.
            ParamDefaults = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        }
        public Dictionary<string, string> ParamDefaults { get; set; }
        private string _regulationArea = "EuropeCenlac";
        public string RegulationArea
        {
            get { return _regulationArea; }
            set { _regulationArea = value; }
        }
        private string _language = string.Empty;
        public string Language
        {
            get { return _language; }
            set { _language = value; }
        }
        private string _componentType = null;
        public string ComponentType
        {
            get { return _componentType; }
            set { _componentType = value; }
        }
        
    }

    /// <summary>
    /// A plain property bag. It does not derive from NetComponentConfig and has no entry in
    /// ConfigFactory's map.
    /// </summary>
    public class RcdBreakerConfig
    {
        public string Implementation
        {
            get;
            set;
        }

        public string Class
        {
            get;
            set;
        }

        public string Designation
        {
            get;
            set;
        }

        public string Rating
        {
            get;
            set;
        }

        public string PolesCount
        {
            get;
            set;
        }

        public string SensivityMode
        {
            get;
            set;
        }

        public string Sensivities
        {
            get;
            set;
        }

        public string TempoMode
        {
            get;
            set;
        }

        public int InputVoltage
        {
            get;
            set;
        }

        public string StandardTypeOf
        {
            get;
            set;
        }

        public string RegulationArea
        {
            get;
            set;
        }

        public string Language
        {
            get;
            set;
        }
    }

    /// <summary>
    /// One pair of an engine value and its local display value, plus a flag saying whether the
    /// choice is currently offered.
    /// </summary>
    [Serializable]
    public class RegionalKeyValue
    {
        public RegionalKeyValue(string engine, string local, bool isActive)
        {
            Engine = engine;
            Local = local;
            IsActive = isActive;
        }

        /// <summary>
        /// Leaves IsActive false, unlike the three-argument constructor, where the caller chooses.
        /// </summary>
        public RegionalKeyValue()
        {

        }
        public string Engine { get; set; }
        public string Local { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// Keeps three dictionaries in step through Add. engineKeyDict maps engine to local,
    /// localKeyDict maps local to engine, and dictionary holds the RegionalKeyValue under its
    /// engine value.
    /// </summary>
    [Serializable]
    public class RegionalDictionary
    {
        private readonly Dictionary<string, string> engineKeyDict = new Dictionary<string, string>();
        private readonly Dictionary<string, string> localKeyDict = new Dictionary<string, string>();

        private readonly Dictionary<string, RegionalKeyValue> dictionary = new Dictionary<string, RegionalKeyValue>();
        /// <summary>
        /// Each get builds a new list. Changing the list does not change the dictionary, but its
        /// items are the stored RegionalKeyValue objects.
        /// </summary>
        public List<RegionalKeyValue> RegionalKeyValueList
        {
            get
            {
                return dictionary.Values.ToList();
            }
        }
        public List<string> EngineValueList
        {
            get
            {
                return engineKeyDict.Keys.ToList();
            }
        }
        public List<string> LocalValueList
        {
            get
            {
                return localKeyDict.Keys.ToList();
            }
        }

        /// <summary>
        /// Both the engine and the local value must be unique. A duplicate engine value throws
        /// ArgumentException before anything is stored. A duplicate local value throws after
        /// engineKeyDict has already taken the pair.
        /// </summary>
        public void Add(string engine, string local, bool isActive)
        {
            engineKeyDict.Add(engine, local);
            localKeyDict.Add(local, engine);

            dictionary.Add(engine, new RegionalKeyValue(engine, local, isActive));
        }
        /// <summary>
        /// convert local value from/to Engine value depending on the paramter region.
        /// </summary>
        public string Migrate(string value, RegionalTypeEnumeration region)
        {
            if (region == RegionalTypeEnumeration.Local)
            {
                return engineKeyDict[value];
            }
            else
            {
                return localKeyDict[value];
            }
        }

        /// <summary>
        /// Here the region names the side the key belongs to, which is the opposite of Migrate's
        /// convention.
        /// </summary>
        public bool ContainsKey(string key, RegionalTypeEnumeration region)
        {
            return region == RegionalTypeEnumeration.Local ? localKeyDict.ContainsKey(key) : engineKeyDict.ContainsKey(key);
        }

        /// <summary>
        /// A local key is first translated to its engine key through localKeyDict. The setter
        /// replaces only the RegionalKeyValue entry, so the engine-to-local pairs and the two value
        /// lists keep what Add stored.
        /// </summary>
        public RegionalKeyValue this[string key, RegionalTypeEnumeration region]
        {
            get
            {
                if (region == RegionalTypeEnumeration.Engine)
                {
                    return dictionary[key];
                }
                else
                {
                    string engineKey = localKeyDict[key];
                    return dictionary[engineKey];
                }
            }
            set
            {
                if (region == RegionalTypeEnumeration.Engine)
                {
                    dictionary[key] = value;
                }
                else
                {
                    string engineKey = localKeyDict[key];
                    dictionary[engineKey] = value;
                }
            }
        }
    }

    [XmlRoot(ElementName = "SocketLoad")]
    public class SocketLoadConfig : NetComponentConfig
    {           
        public override void HandleFunctionalBlockRules(FunctionalBunch fb)
        {
        }
    }

    [XmlRoot(ElementName="Switch")]
    public class SwitchConfig: NetComponentConfig
    {
        public override void HandleFunctionalBlockRules(FunctionalBunch fb)
        {
        }
    }

    /// <summary>
    /// A plain parameter bag for switch selection. Rating, Icm and Icw are doubles, and the other
    /// flags are strings.
    /// </summary>
    [Serializable]
    public class SwitchSolutionConfig
    {
        public string Range { get; set; }

        public string SwitchDesignation { get; set; }

        public double Rating { get; set; }

        public int Poles { get; set; }

        public string IsWithdrawable { get; set; }

        public string HasRemoteOpening { get; set; }

        public string IsBreakingVisible { get; set; }

        public string HasMotorMechanism { get; set; }

        public double Icm { get; set; }

        public double Icw { get; set; }

        public int IcwBreakingTime { get; set; }

        public string RegulationArea { get; set; }

        public string Language { get; set; }

        public string GetSwitchValuesEnum { get; set; }

        public int InputVoltage { get; set; }
    }

    [XmlRoot(ElementName = "SynchronousGenerator")]
    public class SynchronousGeneratorConfig : NetComponentConfig
    {
        public override void HandleFunctionalBlockRules(FunctionalBunch fb)
        {
        }
    }

    /// <summary>
    /// A plain parameter bag for transformer sizing. Sr, Vr and MaxCurrentDemand are doubles, and
    /// urt, VrInput and Frequency are integers.
    /// </summary>
    [Serializable]
    public class TransformerSizingParameter
    {
        public double Sr { get; set; }

        public double MaxCurrentDemand { get; set; }

        public double Vr { get; set; }

        public string RegulationArea { get; set; }

        public string Language { get; set; }

        public bool SrtLocked { get; set; }

        public string Insulation { get; set; }

        public string LossesType { get; set; }

        public string InputConnection { get; set; }

        public string OutputConnection { get; set; }

        public int VrInput { get; set; }

        public int urt { get; set; }

        public int Frequency { get; set; }

        public string GetValue { get; set; }
    }

    /// <summary>
    /// ConfigFactory maps NetVariableSpeedDrive to this type with an empty file name. Its rules
    /// method leaves the config unchanged.
    /// </summary>
    [XmlRoot(ElementName = "VariableSpeedDrive")]
    public class VariableSpeedDriveConfig : NetComponentConfig
    {
        public override void HandleFunctionalBlockRules(FunctionalBunch fb)
        {
        }
    }
}
