/*
 * Defines the XML shape of one property entry in a component configuration file, so XmlSerializer
 * can read each ElectricalPropertyAttribute with its Id, labels, unit, default value, Min/Max
 * limits and lists of allowed values. The same classes are marked Serializable, which lets
 * ConfigFactory.DeepClone copy them through BinaryFormatter. ConfigFactory then overwrites
 * Value.DefaultValue with the component's actual value, and the NetComponentConfig accessors find
 * these objects again by matching the end of Id.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Serialization;


namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Holds only the defaultValue attribute. ConfigFactory creates one when a matched entry has
    /// none, so code that reads DefaultValue after Create can rely on Value being set.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Value")]

    public class Value
    {
        /// <summary>
        /// default value 
        /// </summary>
        [XmlAttribute(AttributeName = "defaultValue")]
        public string DefaultValue { get; set; }

    }

    /// <summary>
    /// Scalar fields such as Power10Ratio and IsAutomaticallyLockedBySetDisplayValue stay raw
    /// strings, and nothing in these classes parses them.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "ElectricalPropertyAttribute")]
    public class ElectricalPropertyAttribute
    {
        [XmlElement(ElementName = "MKSAUnit")]
        public string MKSAUnit { get; set; }

        [XmlElement(ElementName = "UnitLabel")]
        public string UnitLabel { get; set; }

        [XmlElement(ElementName = "ShortLabel")]
        public string ShortLabel { get; set; }

        [XmlElement(ElementName = "HelpText")]
        public string HelpText { get; set; }

        [XmlElement(ElementName = "Power10Ratio")]
        public string Power10Ratio { get; set; }

        [XmlElement(ElementName = "Value")]
        public Value Value { get; set; }

        /// <summary>
        /// Lookups match this Id by suffix, so an Id such as "Cable.ATT.Length" is found by the
        /// default suffix ".ATT.Length".
        /// </summary>
        [XmlAttribute(AttributeName = "Id")]
        public string Id { get; set; }

        [XmlElement(ElementName = "Min")]
        public Min Min { get; set; }

        [XmlElement(ElementName = "Max")]
        public Max Max { get; set; }

        [XmlElement(ElementName = "RangeValues")]
        public RangeValues RangeValues { get; set; }

        [XmlElement(ElementName = "IsAutomaticallyLockedBySetDisplayValue")]
        public string IsAutomaticallyLockedBySetDisplayValue { get; set; }

        /// <summary>
        /// Reuses the RangeValues type, and GetRangeValues falls back to this list when RangeValues
        /// is absent.
        /// </summary>
        [XmlElement(ElementName = "AllowedDisplayedValues")]
        public RangeValues AllowedDisplayedValues { get; set; }

        [XmlElement(ElementName = "DisplayedDefaultValue")]
        public string DisplayedDefaultValue { get; set; }

        // The SM sometime disables editing of a property while keeping it visible in the grid
        // This flag does not exist in the configuration files
        public bool IsDisabled { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "Min")]
    public class Min
    {
        [XmlAttribute(AttributeName = "strict")]
        public string Strict { get; set; }
        [XmlText]
        public string Text { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "Max")]
    public class Max
    {
        [XmlAttribute(AttributeName = "strict")]
        public string Strict { get; set; }
        [XmlText]
        public string Text { get; set; }
    }

    //these are the values that exist in the configuration files
    [Serializable]
    [XmlRoot(ElementName = "RangeValues")]
    public class RangeValues
    {
        /// <summary>
        /// The explicit operator below returns this dictionary, and returns null rather than
        /// throwing when the range itself is null.
        /// </summary>
        [XmlElement(ElementName = "Value")]
        public RegionalDictionary Value { get; set; }

        [XmlAttribute(AttributeName = "defaultValue")]
        public string DefaultValue { get; set; }

        /// <summary>The plug-in's editors read a range's values by casting it to its dictionary.</summary>
        public static explicit operator RegionalDictionary(RangeValues range) => range?.Value;

        [XmlAttribute(AttributeName = "checkAuthorizedValue")]
        public string CheckAuthorizedValue { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "RangeValue")]
    public class RangeValue
    {
        public string Value { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// A RangeValue built without arguments starts active, unlike a RegionalKeyValue built
        /// without arguments, whose IsActive stays false.
        /// </summary>
        public RangeValue()
        {
            IsActive = true;
        }

        public RangeValue(string value, bool isActive = true)
        {
            Value = value;
            IsActive = isActive;
        }
    }


    /// <summary>
    /// Neither list is initialized, so both stay null until they are assigned.
    /// </summary>
    [Serializable]
    public class ElectricalPropertyAttributeContainer
    {
        public List<ElectricalPropertyAttribute> LocalProperties { get; set; }

        public List<ElectricalPropertyAttribute> IntProperties { get; set; }
    }
}
