// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.Imaging.BitmapImage, the members the
// ribbon's image conversion calls. Nothing is drawn here: with OnLoad the picture's bytes are read at EndInit,
// so the stream may be closed afterwards, as with WPF.
using System.IO;

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        private bool initializing;

        public BitmapCacheOption CacheOption { get; set; }
        public Stream StreamSource { get; set; }
        private byte[] bytes;

        public void BeginInit() => initializing = true;

        public void EndInit()
        {
            if (!initializing) throw new InvalidOperationException("EndInit without BeginInit");
            if (StreamSource == null) throw new InvalidOperationException("StreamSource must be set");
            initializing = false;
            if (CacheOption == BitmapCacheOption.OnLoad)
            {
                var copy = new MemoryStream();
                StreamSource.CopyTo(copy);
                bytes = copy.ToArray();
            }
        }
    }
}
