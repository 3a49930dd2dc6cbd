// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Page, the base of the browser pages.
namespace System.Windows.Controls
{
    public class Page : FrameworkElement
    {
        public object Content { get; set; }
    }
}
