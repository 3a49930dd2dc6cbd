/*
 * Two-way converter between a Boolean flag and a font weight: true shows Bold, false shows Normal,
 * and writing back reports true only for exactly Bold.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Welvidor.BelviLix.GUI.Conversion
{
    class CRevConvertBooleanToFontWeight : IValueConverter
    {
        public Object Convert(Object value, Type targetType,
                                 Object parameter, System.Globalization.CultureInfo culture)
        {
            if ((Boolean)value)
            {
                return FontWeights.Bold;
            }

            return FontWeights.Normal;
        }

        public Object ConvertBack(Object value, Type targetType,
                                     Object parameter, System.Globalization.CultureInfo culture)
        {
            // Any other weight, such as SemiBold or Black, converts back to false.
            if ((FontWeight)value == FontWeights.Bold)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
