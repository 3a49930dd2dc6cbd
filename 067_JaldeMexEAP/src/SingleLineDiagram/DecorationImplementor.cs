/*
 * Supplies the shared property lookups and unit helpers behind the per-component decorators that
 * add, remove and convert unit text on single-line diagram values. Each instance is bound to one
 * component class type and a property manager, and `Container` asks that manager for the class's
 * configuration on every read. A property name is resolved in three steps: `GetAttribute` finds
 * its `EcodialPropertyAttribute` by reflection, `GetXmlId` turns that into an XML id, and
 * `GetProperty` finds the matching `ElectricalPropertyAttribute` in the container. Subclasses
 * build their abstract `Concat`, `Strip`, `Migrate` and `GetDefaultValue` overloads on these
 * lookups and on the power-of-ten, prefix and suffix helpers.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.Plugin.SingleLineDiagram.Model.Property.RegionMigrator;

namespace JaldeMex.EAP.SingleLineDiagram
{
    public abstract class DecorationImplementor
    {
        private readonly IComponentPropertyManager propManager = null;
        private readonly Type _netComponentClassType = null;
        /// <summary>
        /// Created once per instance and exposed only through the `RegionMigratorFactory` property,
        /// so subclasses share this one factory.
        /// </summary>
        private readonly RegionMigratorFactory _regionMigratorFactory = new RegionMigratorFactory();

        protected DecorationImplementor(Type compType, IComponentPropertyManager propManager)
        {
            this.propManager = propManager;
            _netComponentClassType = compType;
        }
        /// <summary>
        /// Uses the shared `ComponentPropertyManager.Instance` when no manager is given.
        /// </summary>
        protected DecorationImplementor(Type compType)
            : this(compType, ComponentPropertyManager.Instance)
        { }

        /// <summary>The side in which the device value lists are written: the user's local terms.</summary>
        public RegionalTypeEnumeration RegionDevice
        {
            get { return RegionalTypeEnumeration.Local; }
        }

        public PropertyContainer Container
        {
            get
            {
                return propManager.GetCompConfig(_netComponentClassType);
            }
        }

        internal Type NetComponentClassType
        {
            get
            {
                return _netComponentClassType;
            }
        }

        internal RegionMigratorFactory RegionMigratorFactory
        {
            get
            {
                return _regionMigratorFactory;
            }
        }

        /// <summary>
        /// The attribute's `ConfigXmlID` wins when set; otherwise the id is ".ATT." followed by the
        /// property name. The fallback is never empty, so the exception can only come from an empty
        /// or whitespace `ConfigXmlID`.
        /// </summary>
        public string GetXmlId(string propName)
        {
            EcodialPropertyAttribute ecodialPropertyAttribute = GetAttribute(propName);
            var xmlid = (ecodialPropertyAttribute != null && ecodialPropertyAttribute.ConfigXmlID != null)
                ? ecodialPropertyAttribute.ConfigXmlID
                : ".ATT." + propName;

            if (String.IsNullOrEmpty(xmlid) || String.IsNullOrWhiteSpace(xmlid))
            {
                string message = String.Format(CompositeApplicationResource.res0PropertyContainsInvalidXmlid, propName);
                throw new Exception(message);
            }
            return xmlid;
        }

        /// <summary>
        /// The lookup ignores case, so "ku" and "Ku" find the same public instance property. An
        /// unknown name throws; a property without the attribute returns null.
        /// </summary>
        protected EcodialPropertyAttribute GetAttribute(string propName)
        {
            PropertyInfo info = NetComponentClassType.GetProperty(propName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
            if (info == null)
            {
                string message = String.Format(CompositeApplicationResource.res0PropertyDoesNotExistsIn1, propName, GetType().Name);
                throw new Exception(message);
            }
            var ecodialPropertyAttribute = info.GetCustomAttributes(typeof (EcodialPropertyAttribute), true).OfType<EcodialPropertyAttribute>().FirstOrDefault();

            return ecodialPropertyAttribute;
        }

        /// <summary>
        /// The expression body must be a direct member access such as `x =&gt; x.Ku`. Only the
        /// member's name is used.
        /// </summary>
        internal ElectricalPropertyAttribute GetProperty<TNetComponent>(Expression<Func<TNetComponent, string>> expr)
        {
            var ex = expr.Body as MemberExpression;
            string propName = ex.Member.Name;


            return GetProperty(propName);
        }

        /// <summary>
        /// Any name containing "hyperlink", in any case, returns null before the XML id is built.
        /// Otherwise the first container entry whose Id ends with the XML id is returned, or null
        /// if none matches.
        /// </summary>
        internal ElectricalPropertyAttribute GetProperty(string propName)
        {
            string lowerName = propName.ToLower();
            if (lowerName.Contains("hyperlink"))
                return null;

            string xmlId = GetXmlId(propName);
            ElectricalPropertyAttribute prop = Container.PropertyList.Find(x => x.Id.EndsWith(xmlId));
            return prop;
        }

        public string GetPropName<TSource>(Expression<Func<TSource, string>> expr)
        {
            var ex = expr.Body as MemberExpression;
            return ex.Member.Name;
        }

        /// <summary>
        /// Returns 10 raised to the enum's numeric value, or 0 when no ratio is given. For example,
        /// an enum value of 3 gives 1000. A name that is not an enum member makes `Enum.Parse`
        /// throw.
        /// </summary>
        protected double GetPowerRaisedValue(string power10RatioValue)
        {
            double powerRaisedVal = 0.0;
            if (power10RatioValue != null)
            {
                Power10RatioEnumeration power10Enum = (Power10RatioEnumeration)(Enum.Parse(typeof(Power10RatioEnumeration), power10RatioValue));
                double power10EnumVal = (int)power10Enum;
                powerRaisedVal = (double)Math.Pow(10.0, power10EnumVal);
            }
            return powerRaisedVal;
        }

        /// <summary>
        /// Divides only when the factor is positive and the value is at least the factor. With a
        /// factor of 1000, 2500 becomes 2.5 while 500 stays 500, and a null ratio leaves every
        /// value unchanged.
        /// </summary>
        protected double ConvertToHigherUnit(double currentValue, string power10RatioValue)
        {
            double higherUnitValue = currentValue;
            double powerRaisedVal = GetPowerRaisedValue(power10RatioValue);
            if (powerRaisedVal > 0 && currentValue >= powerRaisedVal)
            {
                higherUnitValue = currentValue / powerRaisedVal;
            }
            return higherUnitValue;
        }

        /// <summary>
        /// Multiplies only when the value is at most the factor. With a factor of 1000, 2.5 becomes
        /// 2500 and 5000 is left as it is.
        /// </summary>
        protected double ConvertToLowerUnit(double currentValue, string power10RatioValue)
        {
            double lowerUnitValue = currentValue;
            double powerRaisedVal = GetPowerRaisedValue(power10RatioValue);
            if (powerRaisedVal > 0 && currentValue <= powerRaisedVal)
            {
                lowerUnitValue = currentValue * powerRaisedVal;
            }
            return lowerUnitValue;
        }

        /// <summary>
        /// `epa` must not be null.
        /// </summary>
        protected string GetPrefix(ElectricalPropertyAttribute prop, EcodialPropertyAttribute epa, bool AddPrefix)
        {
            string prefixVal = string.Empty;
            if (epa.ForcePrefixConcat)
            {
                // A forced prefix is the last dotted segment of the XML id, so ".ATT.Ku" gives
                // "Ku".
                return epa.ConfigXmlID.Substring(epa.ConfigXmlID.LastIndexOf('.') + 1);
            }
            else
            {
                // The short label is used as prefix when the property has no unit label or when
                // the caller asks for it; otherwise the prefix is empty.
                if (string.IsNullOrWhiteSpace(prop.UnitLabel) || AddPrefix)
                {
                    prefixVal = prop.ShortLabel;
                }

                return prefixVal;
            }
        }

        protected string GetSuffix(ElectricalPropertyAttribute prop)
        {
            return prop.UnitLabel;
        }

        public abstract string Concat<TSource>(TSource comp, Expression<Func<TSource, string>> expr, RegionalTypeEnumeration region);

        public abstract string Concat<TSource>(Expression<Func<TSource, string>> expr, string unitValue, RegionalTypeEnumeration region);

        public abstract string Concat<TSource>(Expression<Func<TSource, string>> expr, string unitValue, RegionalTypeEnumeration region = RegionalTypeEnumeration.Local, bool AddPrefix = false);

        public abstract string Concat(string propName, string unitValue, RegionalTypeEnumeration region = RegionalTypeEnumeration.Local, bool AddPrefix = false);

        public abstract string Concat(ElectricalPropertyAttribute prop);

        public abstract string Strip<TSource>(TSource comp, Expression<Func<TSource, string>> expr, RegionalTypeEnumeration region);

        public abstract string Strip<TSource>(Expression<Func<TSource, string>> expr, string unitValue, RegionalTypeEnumeration region);

        public abstract string Strip(string propName, string unitValue, RegionalTypeEnumeration region);

        public abstract string Migrate<TSource>(TSource comp, Expression<Func<TSource, string>> expr, RegionalTypeEnumeration region);

        public abstract string Migrate<TSource>(Expression<Func<TSource, string>> expr, string unitValue, RegionalTypeEnumeration region = RegionalTypeEnumeration.Local);

        public abstract string Migrate(string propName, string unitValue, RegionalTypeEnumeration region = RegionalTypeEnumeration.Local);

        public abstract string GetDefaultValue<TNetComponent>(Expression<Func<TNetComponent, string>> expr, RegionalTypeEnumeration region = RegionalTypeEnumeration.Local);

    }
}
