/*
 * Holds an XML-serialized dialog configuration made of string items keyed by id, plus optional
 * nested configurations. TryGetValue finds the first item with a matching id and converts its text
 * to the requested type. SetValue stores a value's ToString text, overwriting the first matching
 * item or appending a new one. Equality and hashing use only Id, so two configs with different
 * items still compare equal.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    public class DialogConfig : IEquatable<DialogConfig>
    {
        [XmlAttribute(AttributeName = "Id")]
        public string Id { get; set; }

        [XmlAttribute(AttributeName = "Version")]
        public string Version { get; set; }

        [XmlElement(ElementName = "Item", IsNullable = false)]
        public List<DialogConfigItem> Items { get; set; }

        [XmlElement(ElementName = "NestedConfig", IsNullable = true)]
        public List<DialogConfig> NestedConfigs { get; set; }

        public DialogConfig()
        {
            Id = string.Empty;
            Version = string.Empty;
            Items = new List<DialogConfigItem>();
        }

        public DialogConfig(string id, string version)
        {
            Id = id;
            Version = version;
            Items = new List<DialogConfigItem>();
        }

        public bool Equals(DialogConfig other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Identity is Id alone, compared ordinally by string.Equals; Version, Items and
            // NestedConfigs play no part.
            return Id.Equals(other.Id);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() != GetType())
                return false;

            return Equals((DialogConfig)obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public bool TryGetValue<T>(string id, out T val)
        {
            // The first match wins, so any later item with the same id is never read.
            var ditem = Items.Where(x => x.Id.Equals(id)).FirstOrDefault();
            if (ditem == null)
            {
                val = default(T);
                return false;
            }

            string value = ditem.Value;
            // Stored text like "Scale=2.5" yields only "2.5". Text with no '=', or with more than
            // one (such as "a=b=c"), is converted whole.
            string[] cfgArr = value.Split('=');
            if (cfgArr.Length == 2)
                value = cfgArr[1];

            return ConvertFromString(value, out val);
        }

        public bool SetValue<T>(string id, T val)
        {
            // The stored text is whatever ToString gives, so a double may be written with the
            // current culture's decimal separator, such as "2,5".
            var cfgVal = val.ToString();
            if (cfgVal == null)
                return false;

            // An existing item is updated in place, so the order of Items is kept; only an unknown
            // id grows the list.
            var ditem = Items.Where(x => x.Id.Equals(id)).FirstOrDefault();
            if (ditem != null)
            {
                ditem.Value = cfgVal;
            }
            else
            {
                ditem = new DialogConfigItem(id, cfgVal);
                Items.Add(ditem);
            }
            return true;
        }

        /// <summary>
        /// Any conversion error, such as a bad format, an overflow or an invalid cast, is caught
        /// and reported as false, with value left at default(T).
        /// </summary>
        private bool ConvertFromString<T>(string input, out T value)
        {
            value = default(T);
            try
            {
                // For double only, commas become dots, so "3,5" parses as 3.5 under the invariant
                // culture.
                if (typeof(T).Equals(typeof(double)))
                {
                    input = input.Replace(',', '.');
                }
                object val = Convert.ChangeType(input, typeof(T), CultureInfo.InvariantCulture);

                value = (T)val;
            } 
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
