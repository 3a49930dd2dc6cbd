using System;

namespace SelvaLin
{
    /// <summary>
    /// Windows hook callback passed to Module1.SetWindowsHookEx.
    /// </summary>
    public delegate int HookProc(int nCode, int wParam, IntPtr lParam);
}
