/*
 * Represents a device reference written as a "Device" XML element whose only persisted data is its
 * Id attribute. The name, family, part class, element id and linked flag are runtime-only
 * properties that XmlSerializer ignores, so they must be filled in after deserializing. Equality
 * and hashing use UniqueId alone with an ordinal comparison, so items can be deduplicated in sets
 * or dictionaries whatever their runtime fields hold.
 */
using System;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    [XmlType("Device")]
    public class ElementGroupItem : IEquatable<ElementGroupItem>
    {
        public ElementGroupItem()
        {
            UniqueId = string.Empty;
            IsLinked = false;
        }

        public ElementGroupItem(string uniqueId)
        {
            UniqueId = uniqueId;
            IsLinked = false;
        }

        [XmlAttribute(AttributeName = "Id")]
        public string UniqueId
        {
            get;
            set;
        }

        [XmlIgnore]
        public string ElementName
        {
            get;
            set;
        }

        [XmlIgnore]
        public string FamilyName
        {
            get;
            set;
        }

        [XmlIgnore]
        public string PartClassName
        {
            get;
            set;
        }

        [XmlIgnore]
        public long ElementId
        {
            get;
            set;
        }

        [XmlIgnore]
        public bool IsLinked
        {
            get;
            set;
        }

        public bool Equals(ElementGroupItem other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return UniqueId.Equals(other.UniqueId, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // An exact type match means a derived instance never equals a base one, which keeps
            // Equals symmetric.
            if (obj.GetType() != GetType())
                return false;

            return Equals((ElementGroupItem)obj);
        }

        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }
    }
}
