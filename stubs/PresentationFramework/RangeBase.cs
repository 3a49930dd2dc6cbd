// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Primitives.RangeBase, a progress
// bar's range and value.
namespace System.Windows.Controls.Primitives
{
    public abstract class RangeBase : Control
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 1;
        public double Value { get; set; }
    }
}
