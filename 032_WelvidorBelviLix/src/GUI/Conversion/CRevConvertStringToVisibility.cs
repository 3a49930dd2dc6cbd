/*
 * One-way converter that hides an element when the bound string is null or empty and shows it
 * otherwise; Collapsed also frees the element's layout space.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Welvidor.BelviLix.GUI.Conversion
{
    class CRevConvertStringToVisibility : IValueConverter
    {
        public Object Convert(Object value, Type targetType,
                                 Object parameter, System.Globalization.CultureInfo culture)
        {
            // A whitespace-only string such as " " still counts as visible, and a non-string value
            // throws InvalidCastException.
            String objString = (String)value;
            if (String.IsNullOrEmpty(objString))
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public Object ConvertBack(Object value, Type targetType,
                                     Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
