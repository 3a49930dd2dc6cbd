/*
 * Turns a Thickness into one number for bindings that need a single width.
 */
using EO.Base;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace RenriRix.Converters
{
	public class ThicknessToDoubleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only the left side is read, so Thickness(4,2,4,2) gives 4.
			return ((Thickness)value).Left;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return DependencyProperty.UnsetValue;
		}
	}
}
