// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.ItemsControl, a list of rows bound to its items.
namespace System.Windows.Controls
{
    public class ItemsControl : Control
    {
        public Collections.IEnumerable ItemsSource { get; set; }

        public string DisplayMemberPath { get; set; }
    }
}
