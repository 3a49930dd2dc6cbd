// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.UIElement, a base of the views.
using System.Windows.Media;

namespace System.Windows
{
    public class UIElement : Visual
    {
        /// <summary>Whether the element is shown (a window between its Show and its Close).</summary>
        public bool IsVisible { get; protected set; }
    }
}
