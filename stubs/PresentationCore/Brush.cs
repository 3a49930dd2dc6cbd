// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.Brush, a colour a control holds.
namespace System.Windows.Media
{
    public abstract class Brush : DependencyObject
    {
    }
}
