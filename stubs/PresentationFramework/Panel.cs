// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Panel, the base of the panels.
namespace System.Windows.Controls
{
    public abstract class Panel : FrameworkElement
    {
        public UIElementCollection Children { get; } = new UIElementCollection();
    }
}
