// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Input.MouseEventHandler, a view's mouse handler.
namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
}
