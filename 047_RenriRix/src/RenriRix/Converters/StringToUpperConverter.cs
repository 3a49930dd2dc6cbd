/*
 * Upper-cases string values for display and passes any other value, including null, through
 * unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RenriRix.Converters
{
	public class StringToUpperConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value != null)
			{
				if (value is string text)
				{
					// Uses the current culture, not the converter's culture argument.
					return text.ToUpper();
				}
			}
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
