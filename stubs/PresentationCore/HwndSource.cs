// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Interop.HwndSource, the source of a window's
// messages; it keeps the hooks a view adds (no messages come here).
using System.Collections.Generic;

namespace System.Windows.Interop
{
    public class HwndSource
    {
        private readonly List<HwndSourceHook> hooks = new List<HwndSourceHook>();

        public IntPtr Handle { get; private set; }

        public static HwndSource FromHwnd(IntPtr hwnd) => new HwndSource { Handle = hwnd };

        public void AddHook(HwndSourceHook hook) => hooks.Add(hook);

        public void RemoveHook(HwndSourceHook hook) => hooks.Remove(hook);
    }
}
