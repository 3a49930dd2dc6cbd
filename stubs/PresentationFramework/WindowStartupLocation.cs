// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.WindowStartupLocation.
namespace System.Windows
{
    public enum WindowStartupLocation
    {
        Manual = 0,
        CenterScreen = 1,
        CenterOwner = 2
    }
}
