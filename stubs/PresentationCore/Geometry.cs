// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.Geometry, the shape a Shape's
// DefiningGeometry names.
namespace System.Windows.Media
{
    public abstract class Geometry : DependencyObject
    {
    }
}
