/*
 * Binds a group of radio buttons to one value, with each button carrying its own option in
 * ConverterParameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    public class RadioButtonCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // A button shows as checked when the bound value equals its parameter.
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // Only a button being checked writes its parameter back. Unchecking returns DoNothing,
            // so it does not overwrite the value the newly checked button set.
            return value.Equals(true) ? parameter : System.Windows.Data.Binding.DoNothing;
        }
    }
}
