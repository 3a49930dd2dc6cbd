/*
 * Binding converter that extracts one value from any object by reflection. It reads either the
 * public property named PropertyName or, when DictionaryName is set, the entry under key
 * PropertyName in a string-to-string dictionary exposed by that named property. Every lookup
 * failure throws InvalidOperationException instead of returning a fallback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace Welvidor.BelviLix.GUI.Conversion
{
    public class CRevCollectionViewItemGroupConverter : IValueConverter
    {
        public CRevCollectionViewItemGroupConverter(String propertyName)
        {
            if (String.IsNullOrEmpty(propertyName) == true)
                throw new ArgumentException("Property name cannot be empty", "propertyName");

            PropertyName = propertyName;
        }
        /// <summary>
        /// The key is passed to the single-argument constructor, so PropertyName doubles as the
        /// dictionary key; for example ("Tags", "Author") makes Convert return
        /// value.Tags["Author"].
        /// </summary>
        public CRevCollectionViewItemGroupConverter(String dictionaryName, String dictKey) : this(dictKey)
        {
            if (String.IsNullOrEmpty(dictionaryName) == true)
                throw new ArgumentException("Dictionary name cannot be empty", "dictionaryName");

            DictionaryName = dictionaryName;
        }

        public String PropertyName { get; set; }

        public String DictionaryName { get; set; }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (String.IsNullOrEmpty(PropertyName))
                throw new InvalidOperationException("Property name must be defined.");

            // A null value throws NullReferenceException here, and GetProperty matches the name
            // case-sensitively.
            Type type = value.GetType();
            PropertyInfo property;
            if (String.IsNullOrEmpty(DictionaryName) == true)
            {
                property = type.GetProperty(PropertyName);
                if (property == null)
                    throw new InvalidOperationException("Object doesn't contain property \"" + PropertyName + "\"");

                return property.GetValue(value);
            }
            PropertyInfo dictProperty = type.GetProperty(DictionaryName);
            // The property type must be assignable to IDictionary<String, String>, so
            // Dictionary<String, String> qualifies but Dictionary<String, Object> does not.
            if (dictProperty == null || typeof(IDictionary<String, String>).IsAssignableFrom(dictProperty.PropertyType) == false)
                throw new InvalidOperationException("Object doesn't contain correct (<string,string>) dictionary \"" + DictionaryName + "\"");

            IDictionary<String, String> dictionary = dictProperty.GetValue(value) as IDictionary<String, String>;
            if (dictionary.ContainsKey(PropertyName) == false)
                throw new InvalidOperationException("Invalid key name \"" + PropertyName + "\"");

            return dictionary[PropertyName];
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
