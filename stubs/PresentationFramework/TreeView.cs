// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.TreeView, a tree of rows bound to its items.
namespace System.Windows.Controls
{
    public class TreeView : ItemsControl
    {
    }
}
