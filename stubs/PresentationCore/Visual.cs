// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.Visual, the base of the windows the add-ins show.
namespace System.Windows.Media
{
    public abstract class Visual : DependencyObject
    {
    }
}
