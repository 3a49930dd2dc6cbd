// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Navigation.NavigationEventArgs, the page a frame went to.
namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        internal NavigationEventArgs(object content) { Content = content; }

        public object Content { get; }
    }
}
