/*
 * Converts a fraction into degrees of a full circle, capping values of 1 and above at 360.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RenriRix.Converters
{
	public class PercentToAngleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var percentage = (double)value;
			// Example: 0.25 gives 90; 1.5 gives 360.
			return (percentage >= 1) ? 360 : percentage * 360;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
