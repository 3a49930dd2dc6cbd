/*
 * Turns a file path from a binding into a BitmapImage, optionally decoded at a reduced size. The
 * whole file is read during initialization, so the file handle is released at once. Non-string,
 * null or empty input yields DependencyProperty.UnsetValue, so the binding falls back to its
 * fallback value.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.IO;
using System.Windows.Media.Imaging;
using System.Globalization;

namespace Welvidor.BelviLix.GUI.Conversion
{
    public sealed class CRevBitmapImageConverter : IValueConverter
    {
        /// <summary>
        /// Target decode sizes in pixels. Zero, the default, leaves that dimension at the image's
        /// own size. Fractions are truncated by the int cast, so 120.9 decodes as 120.
        /// </summary>
        private Double decodePixelWidth;
        private Double decodePixelHeight;

        public Double DecodePixelWidth
        {
            get { return decodePixelWidth; }
            set { decodePixelWidth = value; }
        }

        public Double DecodePixelHeight
        {
            get { return decodePixelHeight; }
            set { decodePixelHeight = value; }
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            string path = value as string;
            if (string.IsNullOrEmpty(path) == false)
            {
                BitmapImage bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.DecodePixelWidth = (int)decodePixelWidth;
                bmp.DecodePixelHeight = (int)decodePixelHeight;
                bmp.StreamSource = new FileStream(path, FileMode.Open, FileAccess.Read);
                // OnLoad makes EndInit read the entire stream into memory, which is what allows
                // the FileStream to be closed right after it.
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.EndInit();
                bmp.StreamSource.Close();

                return bmp;
            }
            return DependencyProperty.UnsetValue;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
