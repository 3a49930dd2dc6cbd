/*
 * WPF value converter that negates a boolean in both directions and throws
 * InvalidOperationException when the binding target type is not boolean. Convert also accepts a
 * nullable boolean target, and a value that is not a bool fails the cast.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    public class InvertBoolean : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(bool) && targetType != typeof(bool?))
                throw new InvalidOperationException("The target must be a boolean");

            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(bool))
                throw new InvalidOperationException("The target must be a boolean");

            return !(bool)value;
        }
    }
}
