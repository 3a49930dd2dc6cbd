// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.ImageSource, the image a ribbon button shows.
namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}
