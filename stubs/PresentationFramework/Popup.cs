// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Primitives.Popup, the main window's message popup.
namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
    }
}
