// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.StackPanel, a dialog's panel.
namespace System.Windows.Controls
{
    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; } = Orientation.Vertical;
    }
}
