/*
 * One-way converter from a bound path to a BitmapImage; null or empty text gives UnsetValue, so
 * the binding falls back.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Globalization;

namespace Welvidor.BelviLix.GUI.Conversion
{
    public class CRevImagePathToBitmapImage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string pathString = value != null ? value.ToString() : null;
            if (!string.IsNullOrEmpty(pathString))
            {
                // The text must be a relative URI; a drive path or other absolute URI makes this
                // Uri constructor throw.
                return new BitmapImage(new Uri(pathString, UriKind.Relative));
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
