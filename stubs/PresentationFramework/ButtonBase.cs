// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Primitives.ButtonBase, the base of
// the buttons; it keeps its click handlers (no one clicks here).
namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;
    }
}
