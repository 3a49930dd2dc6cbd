// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Control.
namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }
}
