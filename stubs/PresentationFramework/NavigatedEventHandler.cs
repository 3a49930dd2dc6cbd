// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Navigation.NavigatedEventHandler, a frame's navigation event.
namespace System.Windows.Navigation
{
    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
}
