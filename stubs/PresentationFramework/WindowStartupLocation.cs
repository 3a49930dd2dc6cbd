// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.WindowStartupLocation.
namespace System.Windows
{
    public enum WindowStartupLocation
    {
        Manual,
        CenterScreen,
        CenterOwner,
    }
}
