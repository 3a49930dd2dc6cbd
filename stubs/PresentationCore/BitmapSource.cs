// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.Imaging.BitmapSource, the picture a ribbon button shows.
namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        public abstract int PixelWidth { get; }
        public abstract int PixelHeight { get; }
    }
}
