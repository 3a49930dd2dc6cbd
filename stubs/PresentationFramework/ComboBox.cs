// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.ComboBox, a window's named part.
namespace System.Windows.Controls
{
    public class ComboBox : Control
    {
    }
}
