// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.FrameworkElement, the members the add-ins' windows use.
namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
        /// <summary>The view model the element shows.</summary>
        public object DataContext { get; set; }

        public event RoutedEventHandler Loaded;

        protected void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
    }
}
