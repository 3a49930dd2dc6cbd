// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Navigation.NavigationService, the page navigator the view models hold.
namespace System.Windows.Navigation
{
    public class NavigationService
    {
        private readonly System.Windows.Controls.ContentControl host;

        internal NavigationService(System.Windows.Controls.ContentControl host) { this.host = host; }

        public event NavigatedEventHandler Navigated;

        /// <summary>Shows the page in its frame at once (nothing is loaded from elsewhere).</summary>
        public bool Navigate(object root)
        {
            host.Content = root;
            Navigated?.Invoke(this, new NavigationEventArgs(root));
            return true;
        }
    }
}
