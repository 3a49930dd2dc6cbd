/*
 * WPF binding converter that shows float or double zero as empty text and parses edited text back
 * into a float, treating blank text as zero.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BelviLix.Plugins.Application.Converters
{
    public class ZeroToEmptyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is float && (float)value == 0.0)
            {
                return string.Empty;
            }
            else if (value is double && (double)value == 0.0)
            {
                return string.Empty;
            }
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (string.IsNullOrWhiteSpace(value as string))
            {
                // Blank or non-string input returns a boxed double 0.0, whereas parsed text below
                // returns a float.
                return 0.0;
            }
            else if (float.TryParse(value as string, out float floatNumber))
            {
                return floatNumber;
            }
            // Text that does not parse yields UnsetValue, so the binding leaves the source value
            // unchanged.
            return DependencyProperty.UnsetValue;
        }
    }
}
