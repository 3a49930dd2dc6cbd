// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.MessageBoxResult.
namespace System.Windows
{
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }
}
