// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Interop.WindowInteropHelper, which gives a dialog its host window as owner.
namespace System.Windows.Interop
{
    public sealed class WindowInteropHelper
    {
        public WindowInteropHelper(Window window) { }

        public IntPtr Owner { get; set; }

        /// <summary>No window is made here, so there is no handle.</summary>
        public IntPtr Handle => IntPtr.Zero;

        public IntPtr EnsureHandle() => Handle;
    }
}
