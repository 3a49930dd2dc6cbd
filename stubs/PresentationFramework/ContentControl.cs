// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.ContentControl, a base of the views.
namespace System.Windows.Controls
{
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentControl));

        public object Content { get; set; }
        public DataTemplate ContentTemplate { get; set; }
    }
}
