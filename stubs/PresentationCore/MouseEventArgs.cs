// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Input.MouseEventArgs, the mouse entering or
// leaving a view.
namespace System.Windows.Input
{
    public class MouseEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}
