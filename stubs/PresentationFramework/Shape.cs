// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Shapes.Shape, the base of the drawn shapes.
using System.Windows.Media;

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        protected abstract Geometry DefiningGeometry { get; }
    }
}
