// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.ItemsControl, a view's list.
using System.Collections;

namespace System.Windows.Controls
{
    public class ItemsControl : Control
    {
        public IEnumerable ItemsSource { get; set; }
    }
}
