/*
 * Multi-binding converter that gives 0 when every bound value's text matches the first value's
 * text, and 1 otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Welvidor.WPFAPI.Converters
{
    /// <summary>
    /// 0 where all the bound values read as the same text, 1 where they differ.
    /// </summary>
    public class StrValuesEqualityToInt : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty or one-item array skips the loop and gives 0.
            for (int i = 1; i < values.Length; i++)
            {
                // Nulls match only nulls; the int 5 and the text "5" both read "5" and match.
                if (!string.Equals(values[0]?.ToString(), values[i]?.ToString(), StringComparison.Ordinal))
                    return 1;
            }
            return 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
