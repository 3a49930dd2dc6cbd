// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.RoutedEventHandler, a control's event (a click).
namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
}
