// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.GroupBox, a window's named part.
namespace System.Windows.Controls
{
    public class GroupBox : ContentControl
    {
    }
}
