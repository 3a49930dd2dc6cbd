// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.TextBlock, a dialog's text.
namespace System.Windows.Controls
{
    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }
}
