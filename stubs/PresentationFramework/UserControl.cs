// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.UserControl, the base of the controls.
namespace System.Windows.Controls
{
    public class UserControl : ContentControl
    {
    }
}
