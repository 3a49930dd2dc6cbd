using System;

namespace Welvidor.BelviLix.GUI.Conversion
{
    /// <summary>
    /// Enum value with this attribute should be used, when value was not found during enum value conversion
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public class ARevEnumConverterDefaultValue : Attribute
    {
        /// <summary>
        /// Enum attribute for converter default value
        /// </summary>
        /// <param name="enumValue">Enum value that should be returned instead of default enum value</param>
        public ARevEnumConverterDefaultValue(string enumValue)
        {
            // Kept as the member's name in text, so one attribute type serves every enum; the
            // string is stored unchanged, with no validation.
            Value = enumValue;
        }

        /// <summary>
        /// Default enum value
        /// </summary>
        public string Value { get; set; }
    }
}
