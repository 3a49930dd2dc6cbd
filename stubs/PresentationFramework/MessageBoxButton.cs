// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.MessageBoxButton.
namespace System.Windows
{
    public enum MessageBoxButton { OK = 0, OKCancel = 1, YesNoCancel = 3, YesNo = 4 }
}
