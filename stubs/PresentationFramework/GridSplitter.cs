// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.GridSplitter, a view's named part.
namespace System.Windows.Controls
{
    public class GridSplitter : Control
    {
    }
}
