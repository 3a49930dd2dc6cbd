// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Navigation.NavigationUIVisibility, whether a frame shows its navigation bar.
namespace System.Windows.Navigation
{
    public enum NavigationUIVisibility
    {
        Automatic = 0,
        Visible = 1,
        Hidden = 2,
    }
}
