/*
 * Converts a System.Drawing image for WPF by writing it as PNG into memory and decoding that
 * stream into a BitmapImage; any other value gives null, and converting back throws.
 */
using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Welvidor.WPFAPI.Converters
{
    /// <summary>
    /// Turns a System.Drawing image into an image source that WPF can show.
    /// </summary>
    public class ImageToImageSource : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is System.Drawing.Image image))
                return null;
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                // Save leaves the position at the end of the data; rewinding lets the decoder
                // start at the first byte.
                stream.Position = 0;
                var source = new BitmapImage();
                source.BeginInit();
                // OnLoad makes the bitmap read the whole stream during EndInit, which lets the
                // using block dispose the stream right after; with the default caching the bitmap
                // could try to read a closed stream later.
                source.CacheOption = BitmapCacheOption.OnLoad;
                source.StreamSource = stream;
                source.EndInit();
                return source;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
