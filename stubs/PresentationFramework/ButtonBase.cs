// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Primitives.ButtonBase, a clickable control.
namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        /// <summary>No one clicks here: dialogs are answered from the window's answers.</summary>
        public event RoutedEventHandler Click { add { } remove { } }
    }
}
