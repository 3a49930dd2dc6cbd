/*
 * Negates a Boolean binding value in both directions, so converting and converting back give the
 * original. Any non-Boolean value, including null, passes through unchanged.
 */
using System;
using System.Windows.Data;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    public class BooleanInverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Boolean)
            {
                return !(Boolean)value; ;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Boolean)
            {
                return !(Boolean)value; ;
            }
            return value;
        }

    }
}
