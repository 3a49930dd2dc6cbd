// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Interop.HwndSourceHook, a window's message hook.
namespace System.Windows.Interop
{
    public delegate IntPtr HwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled);
}
