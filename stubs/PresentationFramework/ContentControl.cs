// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.ContentControl.
namespace System.Windows.Controls
{
    public class ContentControl : Control
    {
    }
}
