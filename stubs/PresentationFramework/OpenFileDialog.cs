// Stand-in for WPF (PresentationFramework, not in Mono): Microsoft.Win32.OpenFileDialog, the chooser of a file to open
// (answered as FileDialog says).
namespace Microsoft.Win32
{
    public class OpenFileDialog : FileDialog
    {
    }
}
