// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.ProgressBar, a progress dialog's bar.
namespace System.Windows.Controls
{
    public class ProgressBar : System.Windows.Controls.Primitives.RangeBase
    {
    }
}
