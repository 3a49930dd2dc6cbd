// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Navigation.NavigationService, the page navigator the view models hold.
namespace System.Windows.Navigation
{
    public class NavigationService
    {
    }
}
