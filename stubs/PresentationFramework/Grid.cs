// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Grid, a view's named part.
namespace System.Windows.Controls
{
    public class Grid : Panel
    {
    }
}
