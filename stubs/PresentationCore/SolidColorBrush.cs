// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.SolidColorBrush, a colour a control holds.
namespace System.Windows.Media
{
    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }

        public SolidColorBrush(Color color) { Color = color; }

        public Color Color { get; set; }
    }
}
