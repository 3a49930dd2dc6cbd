// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Expander, a view's named part that
// opens and closes its content; the handlers of its events are kept (no one clicks it here).
namespace System.Windows.Controls
{
    public class Expander : ContentControl
    {
        public bool IsExpanded { get; set; }
        public event RoutedEventHandler Expanded;
        public event RoutedEventHandler Collapsed;
    }
}
