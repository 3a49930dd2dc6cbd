// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.UIElement, the members the add-ins' windows use.
namespace System.Windows
{
    public class UIElement : Media.Visual
    {
        /// <summary>True while the element's window is shown.</summary>
        public bool IsVisible { get; protected set; }
    }
}
