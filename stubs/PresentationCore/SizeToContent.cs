// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.SizeToContent.
namespace System.Windows
{
    public enum SizeToContent
    {
        Manual = 0,
        Width = 1,
        Height = 2,
        WidthAndHeight = 3
    }
}
