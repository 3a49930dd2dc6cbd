// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.ItemsControl, a list of rows bound to its items.
namespace System.Windows.Controls
{
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(Collections.IEnumerable), typeof(ItemsControl));

        public Collections.IEnumerable ItemsSource { get; set; }

        /// <summary>The layout of each row; kept, nothing is drawn.</summary>
        public DataTemplate ItemTemplate { get; set; }

        public string DisplayMemberPath { get; set; }
    }
}
