// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.FrameworkElement's Loaded event, which a
// window raises as it is shown (the window manager starts its view model there).
namespace System.Windows
{
    public partial class FrameworkElement
    {
        public event RoutedEventHandler Loaded;

        internal void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
    }
}
