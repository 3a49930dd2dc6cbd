/*
 * Converts a System.Drawing bitmap to a WPF ImageSource by way of a native GDI bitmap handle,
 * which is released through the gdi32 DeleteObject import.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;

namespace BelviLix.Plugins.Application.Converters
{
    public static class BitmapToImageSource
    {
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr handleForObject);

        public static ImageSource Convert(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }
            // GetHbitmap allocates a native GDI handle that the garbage collector does not
            // release, so it is deleted below once the BitmapSource exists.
            IntPtr ip = bitmap.GetHbitmap();
            ImageSource bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                ip, IntPtr.Zero, Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());

            // Because the import sets SetLastError, the Win32Exception picks up the error code of
            // the failed delete.
            if (!DeleteObject(ip))
            {
                throw new Win32Exception();
            }
            return bitmapSource;
        }
    }
}
