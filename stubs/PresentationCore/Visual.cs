// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.Visual, a base of the views; it keeps
// its properties in the DependencyObject of Mono's WindowsBase.
namespace System.Windows.Media
{
    public abstract class Visual : DependencyObject
    {
    }
}
