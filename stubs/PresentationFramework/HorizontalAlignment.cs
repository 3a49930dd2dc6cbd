// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.HorizontalAlignment, under WPF's values.
namespace System.Windows
{
    public enum HorizontalAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Stretch = 3,
    }
}
