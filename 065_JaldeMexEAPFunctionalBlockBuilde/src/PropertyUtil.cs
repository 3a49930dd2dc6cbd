namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System;
    using System.Reflection;
    using Common;

    /// <summary>
    /// Class to represent PropertyUtil
    /// </summary>
    public class PropertyUtil
    {
        /// <summary>
        /// Class Constructor
        /// </summary>
        private PropertyUtil()
        {
        }

        /// <summary>
        /// To get the instance of the PropertyUtil 
        /// </summary>
        /// <returns></returns>
        public static PropertyUtil Instance
        {
            get
            {
                return ThreadSafeSingleton<PropertyUtil>.Instance;
            }
        }

        /// <summary>
        /// Execution Method starts with Unit Conversions
        /// </summary>
        /// <param name="unit"></param>
        /// <returns>output of the convesion based on input value</returns>
        private double GetPropertyConversionRatio(PropertyUnitEnum unit)
        {
            // The ratio multiplies the input: base units and mohms by 1000, kilo units by 0.001,
            // MVA by 0.000001; any unlisted unit, including none, keeps 1.
            double conversionRatio = 1;
            switch (unit)
            {
                case PropertyUnitEnum.A:
                    conversionRatio = 1000;
                    break;
                case PropertyUnitEnum.KA:
                    conversionRatio = 0.001;
                    break;
                case PropertyUnitEnum.KVA:
                    conversionRatio = 0.001;
                    break;
                case PropertyUnitEnum.MVA:
                    conversionRatio = 0.000001;
                    break;
                case PropertyUnitEnum.VA:
                    conversionRatio = 1000;
                    break;
                case PropertyUnitEnum.V:
                    conversionRatio = 1000;
                    break;
                case PropertyUnitEnum.KV:
                    conversionRatio = 0.001;
                    break;
                case PropertyUnitEnum.W:
                    conversionRatio = 1000;
                    break;
                case PropertyUnitEnum.KW:
                    conversionRatio = 0.001;
                    break;
                case PropertyUnitEnum.mohms:
                    conversionRatio = 1000;
                    break;
                default:
                    break;
            }
            return conversionRatio;
        }

        /// <summary>
        /// To Get the convertedValue
        /// </summary>
        /// <param name="inputValue"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public string GetConvertedPropertyValue(string inputValue, PropertyUnitEnum unit)
        {
            double conversionRatio = GetPropertyConversionRatio(unit);
            // Parsing and formatting use the current culture; "5" with KA gives "0.005", a null
            // string gives "0", and non-numeric text throws FormatException.
            string convertedValue = (Convert.ToDouble(inputValue) * conversionRatio).ToString();
            return convertedValue;
        }

        /// <summary>
        /// // To get ecodialPropertyAttribute
        /// </summary>
        /// <param name="t"></param>
        /// <param name="propName"></param>
        /// <returns></returns>
        public EcodialPropertyAttribute GetEcodialProperty(Type t, string propName)
        {
            // propName must name a single public property of t; an unknown name leaves property
            // null and the next line throws.
            PropertyInfo property = t.GetProperty(propName);
            // Returns null when the property has no such attribute, and the callers then return
            // their value unchanged.
            Attribute attribute = property.GetCustomAttribute(typeof(EcodialPropertyAttribute));
            if (attribute != null)
            {
                EcodialPropertyAttribute ecodialAttribute = attribute as EcodialPropertyAttribute;
                return ecodialAttribute;
            }
            return null;
        }



        /// <summary>
        /// To get the string where property suffix is to be  appended 
        /// </summary>
        /// <param name="comp"></param>
        /// <param name="propName"></param>
        /// <param name="inputValue"></param>
        /// <returns></returns>
        public string AddPropertySuffix(NetComponent comp, string propName, string inputValue)
        {
            string value = inputValue;
            // The attribute is looked up on the runtime type of comp, so a derived component's own
            // property declaration is used; a null comp throws.
            Type t = comp.GetType();
            EcodialPropertyAttribute attribute = GetEcodialProperty(t, propName);
            if (attribute == null)
            {
                return value;
            }
            // Don't add property suffix when propertyunit is none
            if (attribute.Unit != PropertyUnitEnum.None && !attribute.AbstrainConcat)
            {
                // The unit text comes from its Description attribute, falling back to the enum
                // name; AbstrainConcat also suppresses it.
                value = value + " " + EnumUtil.Instance.GetDescription(attribute.Unit);
            }
            return value;
        }

        /// <summary>
        /// To get the string where property suffix is to be  prefixed
        /// </summary>
        /// <param name="comp"></param>
        /// <param name="propName"></param>
        /// <param name="inputValue"></param>
        /// <returns></returns>
        public string AddPropertyPrefix(NetComponent comp, string propName, string inputValue)
        {
            string value = inputValue;
            Type t = comp.GetType();
            EcodialPropertyAttribute attribute = GetEcodialProperty(t, propName);
            if (attribute == null)
            {
                return value;
            }
            // Don't add property prefix when propertyunit is none
            if (attribute.Unit != PropertyUnitEnum.None && !attribute.AbstrainConcat)
            {
                // Same rules as AddPropertySuffix, but the unit text goes in front: unit, one
                // space, value.
                value = EnumUtil.Instance.GetDescription(attribute.Unit) + " " + value;
            }
            return value;
        }

        /// <summary>
        /// to Strip Suffix E.g Uik 100Ka, strip KA and make it as 100
        /// But conversion is ignored.
        /// Currently the input value is returned unchanged.
        /// </summary>
        /// <param name="propName"></param>
        /// <param name="inputValue"></param>
        /// <returns></returns>
        public string StripPropertySuffix(string propName, string inputValue)
        {
            string value = inputValue;
            return value;
        }
    }
}
