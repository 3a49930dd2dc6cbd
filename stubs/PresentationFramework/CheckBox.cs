// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.CheckBox, a window's named part.
namespace System.Windows.Controls
{
    public class CheckBox : System.Windows.Controls.Primitives.ToggleButton
    {
    }
}
