// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Image, a window's named part.
namespace System.Windows.Controls
{
    public class Image : FrameworkElement
    {
        /// <summary>The picture shown; nothing is drawn here.</summary>
        public System.Windows.Media.ImageSource Source { get; set; }
    }
}
