// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.ScrollViewer, a view's named part.
namespace System.Windows.Controls
{
    public class ScrollViewer : ContentControl
    {
    }
}
