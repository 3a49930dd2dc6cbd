// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.RowDefinition, a grid's named row;
// its sizes are only kept, nothing is laid out.
namespace System.Windows.Controls
{
    public class RowDefinition : DependencyObject
    {
        public GridLength Height { get; set; }
        public double MaxHeight { get; set; } = double.PositiveInfinity;
        public double ActualHeight => 0;
    }
}
