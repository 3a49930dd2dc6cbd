// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.RoutedEventArgs.
namespace System.Windows
{
    public class RoutedEventArgs : EventArgs
    {
    }
}
