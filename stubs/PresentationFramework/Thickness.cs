// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Thickness, an element's margin.
namespace System.Windows
{
    /// <summary>
    /// WPF's Thickness also has == and a ToString that lists the four lengths; this one has
    /// neither.
    /// </summary>
    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }
}
