using System;
using System.Runtime.InteropServices;

namespace DrareRex
{
    /// <summary>
    /// The Windows hooks and mouse messages that the picking helpers (here and in 017) use, beside the window functions.
    /// </summary>
    public partial class User32
    {
        public const int WM_MOUSEMOVE = 0x0200;
        public const int WM_LBUTTONDBLCLK = 0x0203;
        public const int WM_RBUTTONDOWN = 0x0204;
        public const int WM_RBUTTONUP = 0x0205;
        public const int WM_RBUTTONDBLCLK = 0x0206;

        [DllImport("user32.dll")]
        public static extern int SetWindowsHookEx(int idHook, [MarshalAs(UnmanagedType.FunctionPtr)] Delegate lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll")]
        public static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(int idHook, int nCode, int wParam, IntPtr lParam);
    }

    /// <summary>A window rectangle in screen coordinates.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>A point in screen coordinates.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }

    /// <summary>What a mouse hook receives with each message (MOUSEHOOKSTRUCT).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MouseHookStruct
    {
        public POINT pt;
        public IntPtr hwnd;
        public uint wHitTestCode;
        public IntPtr dwExtraInfo;
    }

    /// <summary>Called for each window that EnumChildWindows or EnumThreadWindows finds.</summary>
    public delegate bool WindowEnumProc(IntPtr hwnd, IntPtr lParam);

    /// <summary>A Windows hook procedure (SetWindowsHookEx).</summary>
    public delegate int HookProc(int nCode, int wParam, IntPtr lParam);

    /// <summary>Called with each key that a keyboard hook sees; false stops the key.</summary>
    public delegate bool KeyEventHandlerExt(object sender, System.Windows.Forms.KeyEventArgs e);
}
