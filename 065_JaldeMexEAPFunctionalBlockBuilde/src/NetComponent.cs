using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// This class serves as the common base class for all the netcomponent
    /// </summary>
    [Serializable, KnownType("DerivedTypes")]
    // ReSharper disable once InconsistentNaming
    public abstract class NetComponent
    {
        #region members

        private String _handle = String.Empty;
        private String _name = String.Empty;
        private SystemEarthingArrangementEnumeration _systemEarthingArrangement = SystemEarthingArrangementEnumeration.TNS;

        #endregion

        #region properties

        #region Code

        /// <summary>
        /// gets the code based upon type
        /// </summary>
        public abstract String Code { get; }

        /// <summary>
        /// Named by the KnownType("DerivedTypes") attribute on this class, so it must stay static,
        /// parameterless and return Type[]. Renaming it breaks data contract serialization of
        /// derived components.
        /// </summary>
        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(NetComponent), Assembly.GetExecutingAssembly()).ToArray();
        }

        #endregion

        #region Handle

        /// <summary>
        /// Gets or sets the handle for the component
        /// </summary>
        public String Handle
        {
            get { return _handle; }
            set { _handle = value; }
        }

        #endregion

        #region Name

        /// <summary>
        /// Gets or sets the name for the component
        /// </summary>
        [EcodialProperty(Display = ColumnDisplayFlag.Data | ColumnDisplayFlag.CalcResult | ColumnDisplayFlag.Solution)]
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        #endregion

        #region Type

        /// <summary>
        /// Gets the component's type
        /// </summary>
        public ElectricalNetworkComponentTypeEnumeration ComponentType
        {
            // The type comes from the runtime class name, so a subclass needs a class name that
            // matches an enum member or is remapped below.
            get { return GetComponetType(GetType().Name); }
        }

        /// <summary>
        /// Three class names have no enum member of their own and are mapped to the closest kind,
        /// e.g. "NetSocket" becomes "NetLoad" before parsing.
        /// </summary>
        public virtual ElectricalNetworkComponentTypeEnumeration GetComponetType(string strCompType)
        {
            //net direct link type is same like cable 
            if (strCompType.Equals(nameof(NetDirectLink)))
            {
                strCompType = ElectricalNetworkComponentTypeEnumeration.NetCable.ToString();
            }
            //net Inhibit type is same as circuit breaker
            if (strCompType.Equals(nameof(NetInhibit)))
            {
                strCompType = ElectricalNetworkComponentTypeEnumeration.NetCircuitBreaker.ToString();
            }
            //net socket type is same as load
            if (strCompType.Equals(nameof(NetSocket)))
            {
                strCompType = ElectricalNetworkComponentTypeEnumeration.NetLoad.ToString();
            }
            ElectricalNetworkComponentTypeEnumeration compType =
                EnumUtil.Instance.ParseEnum<ElectricalNetworkComponentTypeEnumeration>(strCompType);
            return compType;
        }

        #endregion

        #endregion

        /// <summary>
        /// Returns the property information
        /// </summary>
        /// <returns></returns>
        public Dictionary<String, String> GetProperties(ColumnDisplayFlag flag = ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine)
        {
            Dictionary<String, String> properties = new Dictionary<String, String>();
            PropertyInfo[] info = GetType().GetProperties();
            foreach (PropertyInfo i in info)
            {
                Object[] attributes = i.GetCustomAttributes(typeof(EcodialPropertyAttribute), true);
                foreach (Object att in attributes)
                {
                    EcodialPropertyAttribute a = att as EcodialPropertyAttribute;
                    if (a != null)
                    {
                        // A property is included when its Display flags share at least one flag
                        // with the requested set. With the default Data|Engine, Name
                        // (Data|CalcResult|Solution) is included through Data.
                        ColumnDisplayFlag temp = a.Display & flag;
                        if (!temp.Equals(ColumnDisplayFlag.None) && a.Display.HasFlag(temp))
                        {
                            String name = i.Name;
                            // The attribute's Name overrides the property name as the key. Two
                            // properties that end up with the same key make Add throw.
                            if (!String.IsNullOrEmpty(a.Name))
                            {
                                name = a.Name;
                            }
                            object rawvalue = i.GetValue(this);
                            // Null values are listed as an empty string, so every matching
                            // property always gets an entry.
                            if (rawvalue != null)
                            {
                                properties.Add(name, i.GetValue(this).ToString());
                            }
                            else
                            {
                                properties.Add(name, string.Empty);
                            }

                        }
                    }
                }
            }

            return properties;
        }

        /// <summary>
        /// gets the id in the xml
        /// </summary>
        /// <param name="propName"></param>
        /// <returns></returns>
        public string GetXmlId(string propName)
        {
            EcodialPropertyAttribute att = GetAttribute(propName);
            // The property must carry an EcodialPropertyAttribute, since att is used directly.
            // Without a ConfigXmlID the id is built from the name as passed in, e.g. "Rating"
            // gives ".ATT.Rating".
            string id = att.ConfigXmlID != null ? att.ConfigXmlID : (".ATT." + propName);
            return id;
        }

        /// <summary>
        /// gets the property attribute from network components
        /// </summary>
        /// <param name="propName"></param>
        /// <returns></returns>
        public EcodialPropertyAttribute GetAttribute(string propName)
        {
            // The lookup ignores case and returns null when the property has no
            // EcodialPropertyAttribute. An unknown name throws GenericException instead.
            PropertyInfo pi = GetType().GetProperty(propName,
            BindingFlags.Public |
            BindingFlags.Instance |
            BindingFlags.IgnoreCase);
            if (pi == null)
            {
                string error = String.Format("{0} property does not exists in {1}", propName, GetType().Name);
                throw new GenericException(error);
            }
            //now check for the ecodial attribute
            EcodialPropertyAttribute att =
                pi.GetCustomAttributes(typeof(EcodialPropertyAttribute), true).OfType<EcodialPropertyAttribute>()
                    .FirstOrDefault();

            return att;
        }



        /// <summary>
        /// Returns the given component if it derives from this component's base type, otherwise this component
        /// </summary>
        /// <returns></returns>
        internal NetComponent Transpose(NetComponent comp)
        {
            // The check uses the parent of this class, so comp is returned when it shares that
            // ancestry, e.g. a sibling subclass. comp must not be null.
            Type thisType = GetType().BaseType;
            if (thisType != null && thisType.IsAssignableFrom(comp.GetType()))
            {
                return comp;
            }
            return this;


        }

        /// <summary>
        /// SEA system grounding for NetComponents
        /// NetComponents can only be: NetCircuitBreakers, NetLoads, and NetCables
        /// </summary>
        public SystemEarthingArrangementEnumeration SystemEarthingArrangement
        {
            get
            {
                return _systemEarthingArrangement;
            }
            set
            {
                _systemEarthingArrangement = value;
            }
        }

        /// <summary>
        /// Empty by default; derived components override it.
        /// </summary>
        public virtual void UpdateEarthingArrangementFromSea()
        {

        }
    }
}
