// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Label, a view's named part.
namespace System.Windows.Controls
{
    public class Label : ContentControl
    {
    }
}
