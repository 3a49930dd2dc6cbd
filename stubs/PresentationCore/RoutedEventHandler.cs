// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.RoutedEventHandler, a button's click handler.
namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
}
