// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Input.KeyEventArgs, a key pressed in a view.
namespace System.Windows.Input
{
    public class KeyEventArgs : EventArgs
    {
        public Key Key { get; set; }
        public bool Handled { get; set; }
    }
}
