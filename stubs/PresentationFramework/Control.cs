// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Control, a base of the views.
namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public System.Windows.Media.Brush Background { get; set; }
        public System.Windows.Media.Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
    }
}
