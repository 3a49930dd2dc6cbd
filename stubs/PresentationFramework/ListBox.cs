// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.ListBox, a view's named list.
namespace System.Windows.Controls
{
    public class ListBox : ItemsControl
    {
        public object SelectedItem { get; set; }
    }
}
