// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Interop.WindowInteropHelper, which gives a dialog its host window as owner.
namespace System.Windows.Interop
{
    public sealed class WindowInteropHelper
    {
        public WindowInteropHelper(Window window) { }

        public IntPtr Owner { get; set; }

        /// <summary>The window's handle: none, as no native window is made here.</summary>
        public IntPtr Handle => IntPtr.Zero;

        public IntPtr EnsureHandle() => Handle;
    }
}
