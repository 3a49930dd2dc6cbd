using System.Drawing;
using System.Windows.Media.Imaging;

namespace BelviLix.Plugins.Clash.UI.ViewModels
{
    /// <summary>
    /// Pictures for the dialogs (the same conversion as 031's CommonFunction).
    /// </summary>
    static class CommonFunction
    {
        public static BitmapImage BitmapToBitmapImage(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }
            BitmapImage bitmapImage = new BitmapImage();
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = ms;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
            }
            return bitmapImage;
        }
    }
}
