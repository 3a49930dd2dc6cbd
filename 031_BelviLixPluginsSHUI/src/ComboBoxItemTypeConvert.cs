/*
 * Maps a Hashtable's keys to display texts for a property grid: the keys are offered as an
 * exclusive drop-down, ConvertTo shows a key's text, and ConvertFrom turns a chosen text back into
 * a key.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
    /// Lets the property grid show a stored key (the table's keys) as its text (the table's values)
    /// in a drop-down list, and turns the chosen text back into its key.
    /// </summary>
    public class ComboBoxItemTypeConvert : TypeConverter
    {
        private readonly Hashtable m_items;

        public ComboBoxItemTypeConvert(Hashtable items)
        {
            // A null table becomes empty, so every lookup simply finds nothing.
            m_items = items ?? new Hashtable();
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Keys are sorted through IComparable; a key that is not IComparable sorts as null,
            // ahead of the others.
            return new StandardValuesCollection(m_items.Keys.Cast<object>().OrderBy(k => k as IComparable).ToArray());
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                foreach (DictionaryEntry entry in m_items)
                {
                    // Hashtable order is unspecified, so when two keys share a text, which key
                    // comes back is not fixed.
                    if (Equals(entry.Value, text))
                        return entry.Key;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Unknown keys, null values and non-string targets fall through to the base converter.
            if (destinationType == typeof(string) && value != null && m_items.ContainsKey(value))
                return m_items[value];
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
