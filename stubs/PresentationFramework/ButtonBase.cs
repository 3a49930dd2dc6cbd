// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Primitives.ButtonBase, the base of a
// view's buttons: a button pressed raises Click, then runs its command where the command can run.
namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(Input.ICommand), typeof(ButtonBase));
        public Input.ICommand Command { get; set; }
        public object CommandParameter { get; set; }

        /// <summary>What a press of the button does (a mouse click, or Enter on the dialog's default button).</summary>
        protected virtual void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs { Source = this });
            if (Command != null && Command.CanExecute(CommandParameter))
                Command.Execute(CommandParameter);
        }
    }
}
