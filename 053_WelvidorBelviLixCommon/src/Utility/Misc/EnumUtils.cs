using System;
using System.ComponentModel;
using System.Reflection;

namespace Welvidor.BelviLix.Common.Utility.Misc
{
    /// <summary>
    /// Extension methods for Enum class.
    /// </summary>
    public static class EnumUtils
    {
        /// <summary>
        /// Enumerates each value in an enumerator checking its Description attribute for a specific term.
        /// </summary>
        /// <param name="value">An enumerator of type T</param>
        /// <returns>Description attribute value.</returns>
        public static string Description(this Enum value)
        {
            // The value must be a single named member. Flag combinations or undefined numbers give
            // no field, and GetCustomAttribute then throws.
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute attribute
                = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;

            if (attribute != null)
            {
                return attribute.Description;
            }

            return value.ToString();
        }

        /// <summary>
        /// Enumerates each value in an enumerator checking its Description attribute for a specific term.
        /// </summary>
        /// <typeparam name="T">Type of the source enumerator</typeparam>
        /// <param name="description">The description.</param>
        /// <returns>Enum value matching description or default if not found</returns>
        public static T EnumValue<T>(string description)
        {
            Type type = typeof(T);

            if (!type.IsEnum)
            {
                // Only enum types are accepted.
                throw new InvalidOperationException();
            }

            // The first member in field order wins. Members with a Description match only on it,
            // never on their name. Comparison is case-insensitive, and a null description throws.
            foreach (FieldInfo field in type.GetFields())
            {
                DescriptionAttribute attribute
                    = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;

                if (attribute != null)
                {
                    if (attribute.Description.ToLower().Equals(description.ToLower()))
                    {
                        return (T)field.GetValue(null);
                    }
                }
                else
                {
                    if (field.Name.ToLower().Equals(description.ToLower()))
                    {
                        return (T)field.GetValue(null);
                    }
                }
            }

            // default(T) is the zero value and may equal a real member, so "not found" cannot be
            // told apart from it.
            return default(T);
        }
    }
}
