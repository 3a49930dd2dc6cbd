// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Frame, the main window's page holder.
namespace System.Windows.Controls
{
    public class Frame : ContentControl
    {
    }
}
