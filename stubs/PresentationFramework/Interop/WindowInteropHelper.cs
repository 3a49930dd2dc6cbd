// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Interop.WindowInteropHelper: a window's handle and
// its owner's (no native window exists here: the handle is zero).
namespace System.Windows.Interop
{
    public sealed class WindowInteropHelper
    {
        private readonly Window window;

        public WindowInteropHelper(Window window) { this.window = window; }

        public IntPtr Handle => IntPtr.Zero;

        public IntPtr Owner { get => window.ownerHandle; set => window.ownerHandle = value; }
    }
}
