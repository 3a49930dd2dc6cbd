// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.ExitEventHandler, the application's exit event.
namespace System.Windows
{
    public delegate void ExitEventHandler(object sender, ExitEventArgs e);
}
