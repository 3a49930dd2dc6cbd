// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.Imaging.BitmapSizeOptions, the size a converted picture keeps.
namespace System.Windows.Media.Imaging
{
    public class BitmapSizeOptions
    {
        private BitmapSizeOptions() { }

        /// <summary>The picture keeps its own size.</summary>
        public static BitmapSizeOptions FromEmptyOptions() => new BitmapSizeOptions();
    }
}
