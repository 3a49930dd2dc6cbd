// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Interop.InteropBitmap, a picture made from a GDI bitmap handle.
using System.Windows.Media.Imaging;

namespace System.Windows.Interop
{
    public sealed class InteropBitmap : BitmapSource
    {
        private readonly int width, height;

        internal InteropBitmap(IntPtr hbitmap, Int32Rect sourceRect)
        {
            Handle = hbitmap;
            width = sourceRect.Width;
            height = sourceRect.Height;
        }

        /// <summary>The GDI bitmap the picture was made from.</summary>
        public IntPtr Handle { get; }

        public override int PixelWidth => width;
        public override int PixelHeight => height;
    }
}
