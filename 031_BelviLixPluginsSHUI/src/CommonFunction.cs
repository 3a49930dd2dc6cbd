/*
 * Converts GDI+ bitmaps into frozen WPF BitmapImage objects, returning null for null input.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
    /// Provide some common fuctoin.
    /// </summary>
    class CommonFunction
    {
        /// <summary>
        /// 将Bitmap转换成BitmapImage.
        /// </summary>
        /// <param name="bitmap">The Bitmap object.</param>
        /// <returns>BitmapImage object.</returns>
        public static BitmapImage BitmapToBitmapImage(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }

            BitmapImage bitmapImage = new BitmapImage();
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // PNG encoding keeps the alpha channel; the stream is rewound so the decoder reads
                // from its start.
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = ms;
                // OnLoad decodes every pixel during EndInit, which lets the using block dispose
                // the stream afterwards.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                // Freezing makes the image immutable, so it can be used from threads other than
                // the one that created it.
                bitmapImage.Freeze();
            }

            return bitmapImage;
        }
    }
}
