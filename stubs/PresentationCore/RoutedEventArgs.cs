// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.RoutedEventArgs, what a view's event hands its handler.
namespace System.Windows
{
    public class RoutedEventArgs : EventArgs
    {
        public object Source { get; set; }
    }
}
