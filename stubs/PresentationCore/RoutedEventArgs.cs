// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.RoutedEventArgs, a button's click.
namespace System.Windows
{
    public class RoutedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}
