// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.UIElement, a base of the views.
using System.Windows.Media;

namespace System.Windows
{
    public class UIElement : Visual
    {
    }
}
