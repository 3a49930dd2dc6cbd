// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Primitives.Popup, the main window's message popup.
namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
        public UIElement Child { get; set; }
        public bool IsOpen { get; set; }
        public PlacementMode Placement { get; set; }
        public UIElement PlacementTarget { get; set; }
        public Rect PlacementRectangle { get; set; }
    }
}
