// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Primitives.ButtonBase, the base of a
// view's buttons: a button pressed raises Click.
namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>What a press of the button does (a mouse click, or Enter on the dialog's default button).</summary>
        protected virtual void OnClick() => Click?.Invoke(this, new RoutedEventArgs { Source = this });
    }
}
