// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.FrameworkElement, a base of the views.
namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
        public object DataContext { get; set; }
        public string Name { get; set; }
    }
}
