// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Input.KeyEventHandler, a view's key handler.
namespace System.Windows.Input
{
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
}
