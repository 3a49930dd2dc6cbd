/*
 * Maps an enum value to a Boolean by comparing its name with the converter parameter, and back
 * again. On the way back, true selects the member named by the parameter, while false selects a
 * default member declared on the enum type through ARevEnumConverterDefaultValue.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Welvidor.BelviLix.GUI.Conversion
{
    class CRevEnumMatchToBooleanConverter : IValueConverter
    {

        #region IValueConverter Members
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return false;

            string checkValue = value.ToString();
            string targetValue = parameter.ToString();
            // Comparison is by text and ignores case, so the value Mode.Edit with the parameter
            // "edit" gives true.
            return checkValue.Equals(targetValue, StringComparison.InvariantCultureIgnoreCase);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return null;

            Boolean useValue = (Boolean)value;
            String targetValue = null;

            if (useValue)
                targetValue = parameter.ToString();
            else
            {
                // If the enum type carries several default-value attributes, the loop keeps the
                // last one returned; with none, null is returned without parsing.
                Attribute[] attributes = Attribute.GetCustomAttributes(targetType);
                foreach (Attribute attribute in attributes)
                {
                    if (attribute is ARevEnumConverterDefaultValue)
                    {
                        ARevEnumConverterDefaultValue defValue = (ARevEnumConverterDefaultValue)attribute;
                        targetValue = defValue.Value;
                    }
                }
                if (targetValue == null)
                    return null;
            }

            // Enum.Parse here is case-sensitive and throws if the text names no member of
            // targetType.
            return Enum.Parse(targetType, targetValue);
        }
        #endregion
    }
}
