// Stand-in for WPF (PresentationFramework, not in Mono): Microsoft.Win32.CommonDialog, the base of the framework's
// file choosers; ShowDialog runs the chooser, answered as the stand-in's windows are (see FileDialog).
namespace Microsoft.Win32
{
    public abstract class CommonDialog
    {
        public bool? ShowDialog() => RunDialog(System.IntPtr.Zero);

        protected abstract bool RunDialog(System.IntPtr hwndOwner);
    }
}
