// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.ComboBox, a view's named list.
namespace System.Windows.Controls
{
    public class ComboBox : ItemsControl
    {
        public object SelectedItem { get; set; }
    }
}
