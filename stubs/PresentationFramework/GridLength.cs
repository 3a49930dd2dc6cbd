// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.GridLength, a grid row's or column's size.
namespace System.Windows
{
    public struct GridLength
    {
        public static GridLength Auto => new GridLength();
    }
}
