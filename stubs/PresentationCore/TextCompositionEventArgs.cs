// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Input.TextCompositionEventArgs, typed text.
namespace System.Windows.Input
{
    public class TextCompositionEventArgs : EventArgs
    {
    }
}
