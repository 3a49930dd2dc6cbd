/*
 * Links a bound value to a radio button's checked state: the button is checked when the value
 * equals its ConverterParameter.
 */
using System;
using System.Windows.Data;

namespace BelviLix.Plugins.Clash.UI.ViewModels
{
    public class RadioButtonCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Checking writes the parameter back; unchecking returns Binding.DoNothing, so the
            // source keeps the newly checked button's value.
            return value.Equals(true) ? parameter : System.Windows.Data.Binding.DoNothing;
        }
    }
}
