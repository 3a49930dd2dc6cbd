/*
 * One-way converter giving true for any index other than -1, so 0 and 5 give true while -1 gives
 * false; a null or non-Int32 value makes the unboxing cast throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Welvidor.BelviLix.GUI.Conversion
{
    /// <summary>
    /// Converts container index to TRUE / FALSE
    /// </summary>
    class CRevContainerIndexToBoolean : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return !((Int32)value == -1);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
