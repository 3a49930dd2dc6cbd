// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.FrameworkElement, a base of the views;
// its size and margin are only kept, nothing is laid out.
namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
        public object DataContext { get; set; }
        public string Name { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public Thickness Margin { get; set; }
        public object Tag { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
    }
}
