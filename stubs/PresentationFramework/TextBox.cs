// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.TextBox, a view's part.
namespace System.Windows.Controls
{
    public class TextBox : Control
    {
        public string Text { get; set; } = "";
    }
}
