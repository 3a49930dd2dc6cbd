// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.ContentPresenter, the part of a tool
// window that shows its content.
namespace System.Windows.Controls
{
    public class ContentPresenter : FrameworkElement
    {
    }
}
