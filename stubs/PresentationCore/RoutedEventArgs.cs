// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.RoutedEventArgs, the data of a control's event.
namespace System.Windows
{
    public class RoutedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}
