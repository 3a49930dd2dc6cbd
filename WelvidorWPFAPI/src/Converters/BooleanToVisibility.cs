/*
 * Binding converter in which only a boxed true shows the element; false, null or any non-bool
 * gives NonVisibleValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Welvidor.WPFAPI.Converters
{
    /// <summary>
    /// Shows an element for true; for anything else gives <see cref="NonVisibleValue"/>.
    /// </summary>
    public class BooleanToVisibility : IValueConverter
    {
        /// <summary>
        /// Hidden keeps the element's layout space; set Collapsed to free it.
        /// </summary>
        public Visibility NonVisibleValue { get; set; } = Visibility.Hidden;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? Visibility.Visible : NonVisibleValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed both come back as false, so the round trip holds whichever
            // NonVisibleValue is set.
            return value is Visibility v && v == Visibility.Visible;
        }
    }
}
