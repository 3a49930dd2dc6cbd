// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Button, a view's part.
namespace System.Windows.Controls
{
    public class Button : ContentControl
    {
    }
}
