// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.ExitEventArgs, the application's exit event data.
namespace System.Windows
{
    public class ExitEventArgs : EventArgs
    {
        public int ApplicationExitCode { get; set; }
    }
}
