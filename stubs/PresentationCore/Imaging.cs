// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Interop.Imaging, which turns a GDI bitmap into a WPF picture.
using System.Windows.Media.Imaging;

namespace System.Windows.Interop
{
    public static class Imaging
    {
        public static BitmapSource CreateBitmapSourceFromHBitmap(IntPtr bitmap, IntPtr palette, Int32Rect sourceRect, BitmapSizeOptions sizeOptions)
            => new InteropBitmap(bitmap, sourceRect);
    }
}
