// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.RadioButton, a window's named part.
namespace System.Windows.Controls
{
    public class RadioButton : Primitives.ToggleButton
    {
    }
}
