/*
 * Converts a GDI+ bitmap into a frozen WPF BitmapImage by writing it as PNG into a memory stream
 * and decoding that stream.
 */
using System.Drawing.Imaging;
using System.Windows.Media.Imaging;
using System.IO;

namespace BelviLix.Modify.Resource
{
    public static class BitmapEx
    {
        public static BitmapImage ToBitmapImage(this System.Drawing.Bitmap bitmap)
        {
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);
                memory.Position = 0;

                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // OnLoad makes EndInit read the whole stream at once, which is needed because the
                // using block disposes the stream before the image is used.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = memory;
                bitmapImage.EndInit();
                bitmapImage.Freeze();

                return bitmapImage;
            }
        }
    }
}
