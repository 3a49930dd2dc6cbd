/*
 * Holds one named installation parameter read from XML, with its default, minimum and maximum kept
 * as strings. ValueList splits the semicolon-separated ValueListString each time it is read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    public class EcodialInstallationCodeParam
    {
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "DefaultValue")]
        public virtual string DefaultValue { get; set; }

        [XmlAttribute(AttributeName = "MinValue")]
        public virtual string MinValue { get; set; }

        [XmlAttribute(AttributeName = "MaxValue")]
        public virtual string MaxValue { get; set; }

        /// <summary>
        /// Semicolon separated value list
        /// </summary>
        [XmlElement(ElementName = "ValueList", IsNullable = true)]
        public string ValueListString { get; set; }

        [XmlIgnore]
        public List<string> ValueList
        {
            get
            {
                // Null or empty text gives null rather than an empty list. Empty entries are kept,
                // so "a;;b" gives a, empty, b. Each read builds a new list, so changes made to a
                // returned list are not kept.
                if (!string.IsNullOrEmpty(ValueListString))
                {
                    return ValueListString.Split(new []{ ';' }).ToList();
                }

                return null;
            }
        }
    }
}
