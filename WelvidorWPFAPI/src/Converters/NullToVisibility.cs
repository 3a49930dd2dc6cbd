/*
 * Binding converter that collapses an element bound to null, freeing its layout space, and shows
 * it for any other value; converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Welvidor.WPFAPI.Converters
{
    /// <summary>
    /// Hides an element bound to null.
    /// </summary>
    public class NullToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-null value counts as visible, even false or an empty string.
            return value == null ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
