// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.ListBox, a window's named part.
namespace System.Windows.Controls
{
    public class ListBox : Control
    {
    }
}
