// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Primitives.ToggleButton, the base
// of the check boxes; it keeps its state.
namespace System.Windows.Controls.Primitives
{
    public class ToggleButton : ContentControl
    {
        public bool? IsChecked { get; set; } = false;
    }
}
