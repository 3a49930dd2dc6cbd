using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Factory for building a NetComponentConfig from a NetComponent
    /// Resulting NetComponentConfig will then be serialized to be stored into a FunctionalBlock Entity
    /// </summary>
    public class ConfigFactory 
    {
        /// <summary>
        /// Keyed by the exact runtime type of the component, so a subclass of a mapped type is not
        /// found and Create throws for it.
        /// </summary>
        private readonly Dictionary<Type, ConfigInfo> _map = new Dictionary<Type, ConfigInfo>();

        public ConfigFactory()
        {
           
            // Each component type may appear only once, because Dictionary.Add throws on a
            // duplicate key when the factory is constructed.
            _map.Add(typeof(NetBts), new ConfigInfo(typeof(BtsConfig), "Bts.xml"));
            _map.Add(typeof(NetBusbar), new ConfigInfo(typeof(BusbarConfig), "Busbar.xml"));
            _map.Add(typeof(NetCable), new ConfigInfo(typeof(CableConfig), "Cable_Ext.xml"));
            _map.Add(typeof(NetCircuitBreaker), new ConfigInfo(typeof(CircuitBreakerConfig), "CircuitBreaker.xml"));
            _map.Add(typeof(NetLvNetworkFeeder), new ConfigInfo(typeof(LvNetworkFeederConfig), "LVNetworkFeeder_Ext.xml"));
            _map.Add(typeof(NetMVCable), new ConfigInfo(typeof(MVCableConfig), "MVCable_Ext.xml"));
            _map.Add(typeof(NetMVProtection), new ConfigInfo(typeof(MVProtectionConfig), "MVProtection.xml"));
            _map.Add(typeof(NetSource), new ConfigInfo(typeof(MVSourceConfig), "HVNetworkFeeder.xml"));
            _map.Add(typeof(NetLoad), new ConfigInfo(typeof(PassiveLoadConfig), "PassiveLoad.xml"));
            _map.Add(typeof(NetPowerTransformer), new ConfigInfo(typeof(PowerTransformerConfig), "PowerTransformer_Ext.xml"));
            _map.Add(typeof(NetFuseCombinationUnit), new ConfigInfo(typeof(FuseCombinationUnitConfig), "FuseCombinationUnit.xml"));
            // Direct links and inhibits reuse the cable and breaker XML files, so their property
            // ids are matched against the same metadata as those components.
            _map.Add(typeof(NetDirectLink), new ConfigInfo(typeof(DirectLinkConfig), "Cable_Ext.xml"));
            _map.Add(typeof(NetInhibit), new ConfigInfo(typeof(InhibitConfig), "CircuitBreaker.xml"));
            // An empty file name marks types that are still mapped to a config class; this class
            // does not read the file name anywhere.
            _map.Add(typeof(NetSynchronousGenerator), new ConfigInfo(typeof(SynchronousGeneratorConfig), ""));
            _map.Add(typeof(NetSocket), new ConfigInfo(typeof(SocketLoadConfig), ""));
            _map.Add(typeof(NetSwitch), new ConfigInfo(typeof(SwitchConfig), ""));
            _map.Add(typeof(ElectricalDistributionNetwork), new ConfigInfo(typeof(ProjectParametersConfig), ""));
            _map.Add(typeof(NetCapacitor), new ConfigInfo(typeof(CapacitorConfig), ""));
            _map.Add(typeof(NetBtsDistribution), new ConfigInfo(typeof(BtsDistributionConfig), ""));
            _map.Add(typeof(NetBtsRiser), new ConfigInfo(typeof(BtsRiserConfig), ""));
            _map.Add(typeof(NetVariableSpeedDrive), new ConfigInfo(typeof(VariableSpeedDriveConfig), ""));
            _map.Add(typeof(NetAsynchronousMotor), new ConfigInfo(typeof(AsynchronousMotorConfig), ""));
        }

        /// <summary>
        /// Returns the ConfigXmlID of the first EcodialPropertyAttribute on the property that sets
        /// one, or null if none does. It throws if t has no public property with that name.
        /// </summary>
        public string HasXmlId(Type t, string propName)
        {
            PropertyInfo p = t.GetProperty(propName);
            object[] attributes = p.GetCustomAttributes(typeof(EcodialPropertyAttribute), true);

            foreach (EcodialPropertyAttribute a in attributes)
            {
                if (a.ConfigXmlID != null)
                {
                    return a.ConfigXmlID;
                }
            }
            return null;
            
        }
        /// <summary>
        /// Copies obj by binary round trip, so obj and every type it reaches must be marked
        /// Serializable or Serialize throws.
        /// </summary>
        public static T DeepClone<T> (T obj)
        {
            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, obj);
                // Rewinds the stream so Deserialize reads from the first byte that Serialize
                // wrote.
                ms.Position = 0;
                return (T)formatter.Deserialize(ms);
            }
        }

        private ElectricalPropertyAttribute GetElectricalProperty(NetComponent comp, List<ElectricalPropertyAttribute> epaList, KeyValuePair<string, string> prop)
        {
            // ".ATT." + prop.Key is the default IDsuffix.
            // It can be replaced in the model by a specific property name from another config files.
            string suffix = ".ATT." + prop.Key;
            // A ConfigXmlID on the component property replaces the whole suffix, so the match then
            // uses that id as written, not ".ATT." plus the name.
            string xmlid = HasXmlId(comp.GetType(), prop.Key);
            if (xmlid != null)
            {
                suffix = xmlid;
            }

            // Matches by suffix and takes the first hit in list order. For example, with a key of
            // "In", both "Breaker.ATT.In" and "Other.ATT.In" end with ".ATT.In", and whichever
            // comes first wins.
            ElectricalPropertyAttribute result = epaList.Find(x => x.Id.EndsWith(suffix));
            
            // Properties with no XML metadata still get an entry, so every component property is
            // present in the config with at least an id and a value.
            if (result == null)
            {
                result = new ElectricalPropertyAttribute();
                // The fallback id always uses the ".ATT." form even when a ConfigXmlID was found,
                // so a later lookup by that ConfigXmlID will not find this entry.
                result.Id = ".ATT." + prop.Key;
            }

            // the configuration files contains the values which should be displayed in the UI
            // SMs use it to dynamically modify the component's properties, so we need to update it with the actual property value.
            if (result.Value == null)
                result.Value = new Value();
            // The found attribute object from epaList is changed in place, so callers that share
            // the same list see the component's current value.
            result.Value.DefaultValue = prop.Value;
            return result;            
        }

        /// <summary>
        /// Creates a NetComposnentConfig from a NetComponent using
        /// a list of ElectricalPropertyAttribute (which is the kind of property attributes the configurations read by SM_Core.dll uses)
        /// The ElectricalPropertyAttributeContainer will have all it's properties set to every occurrence of ElectricalPropertyAttribute encountered
        /// which has the same id as the xmlId of every property of the NetComponent instance.
        /// </summary>
        public NetComponentConfig Create(NetComponent comp, IList<ElectricalPropertyAttribute> epaIList, FunctionalBunch fb = null, INetComponentCustomConfig customizer = null)
        {
            // Fails early with a named type, so an unmapped component does not reach Activator
            // with a null config type.
            if (!_map.ContainsKey(comp.GetType()))
            {
                string msg = string.Format("Corresponding configuration not found for {0}", comp.GetType().Name);
                throw new GenericException(msg);
            }

            // A copy of the caller's list is made here only so that List.Find can be used. The
            // attribute objects inside it are still shared.
            List<ElectricalPropertyAttribute> epaList = epaIList.ToList();
            ConfigInfo cp = _map[comp.GetType()];
            // Every mapped config type needs a public parameterless constructor, and it must
            // derive from NetComponentConfig, or the as cast yields null.
            NetComponentConfig result = Activator.CreateInstance(cp.CompConfigType) as NetComponentConfig;
            var properties = comp.GetProperties(ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Solution | ColumnDisplayFlag.Engine);
            
            foreach (KeyValuePair<string, string> prop in properties)
            {
                ElectricalPropertyAttribute epa = GetElectricalProperty(comp, epaList, prop);
                // Attributes are added in the order GetProperties returns them, and a duplicate
                // match adds the same object twice.
                result.ElectricalPropertyAttributeList.Add(epa);
            }

            if (customizer != null)
            {
                // The customizer runs last, so it sees the full attribute list and can override
                // any value set above.
                customizer.CustomizeConfig(result, fb);
            }

            return result;
        }

        private class ConfigInfo
        {
            public Type CompConfigType;
            public string ConfigFileName;

            public ConfigInfo(Type compConfigType, string configFileName)
            {
                CompConfigType = compConfigType;
                ConfigFileName = configFileName;
            }
        }
    }
}
