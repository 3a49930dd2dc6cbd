/*
 * Stores one name and number pair, serialized as the XML attributes name and value, with value
 * equality so that parameters compare by content.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// A named value of an exported eKlimax part.
    /// </summary>
    public class EklimaxParameter : IEquatable<EklimaxParameter>
    {
        /// <summary>
        /// The empty constructor lets XmlSerializer create instances when reading.
        /// </summary>
        public EklimaxParameter()
        {
        }

        public EklimaxParameter(string name, double value)
        {
            Name = name;
            Value = value;
        }

        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "value")]
        public double Value { get; set; }

        public bool Equals(EklimaxParameter other)
        {
            return other != null && string.Equals(Name, other.Name) && Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EklimaxParameter);
        }

        public override int GetHashCode()
        {
            // Hashes the invariant-culture text name=value, so equal parameters hash alike under
            // any culture; for example, Name "d" and Value 0.5 give "d=0.5".
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return Name + "=" + Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
