// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.WindowState, a window's state.
namespace System.Windows
{
    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized
    }
}
