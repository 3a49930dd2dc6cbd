using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;

namespace JaldeMex.EAP.Common.Helpers
{
    /// <summary>
    /// Texts of enumeration members taken from their attributes.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// The member's [Description] text, else its name.
        /// </summary>
        public static string GetDescription(Enum value)
        {
            DescriptionAttribute attribute = GetAttribute<DescriptionAttribute>(value);
            return attribute != null ? attribute.Description : value.ToString();
        }

        /// <summary>
        /// The member's [XmlEnum] name as written in an XML file, else its name.
        /// </summary>
        public static string ToStringUsingXmlEnumAttribute(Enum value)
        {
            XmlEnumAttribute attribute = GetAttribute<XmlEnumAttribute>(value);
            return attribute != null && attribute.Name != null ? attribute.Name : value.ToString();
        }

        private static TAttribute GetAttribute<TAttribute>(Enum value) where TAttribute : Attribute
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            return field == null ? null : field.GetCustomAttribute<TAttribute>(false);
        }
    }
}
