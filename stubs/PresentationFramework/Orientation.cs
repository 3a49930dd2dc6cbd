// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Orientation, under WPF's values.
namespace System.Windows.Controls
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }
}
