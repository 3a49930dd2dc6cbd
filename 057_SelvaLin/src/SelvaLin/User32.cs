using System;
using System.Runtime.InteropServices;

namespace SelvaLin
{
    /// <summary>
    /// The Win32 calls this library makes on the host's main window and the screen.
    /// </summary>
    public class User32
    {
        [DllImport("User32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hwnd);

        [DllImport("User32.dll")]
        public static extern IntPtr PostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("User32.dll")]
        public static extern IntPtr GetDC(IntPtr ptr);

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("User32.dll")]
        public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);

        public const int WM_KEYDOWN = 0x0100;

        /// <summary>
        /// Private window messages (above WM_USER, 0x0400) telling this library's windows to stop the host's pending
        /// selection or the running command.
        /// </summary>
        public const int WM_DGREV_STOP_REVIT_SELECTION = 0x0400 + 1;
        public const int WM_DGREV_STOP_REVIT_COMMAND = 0x0400 + 2;

        /// <summary>
        /// Read once when the class is first used.
        /// </summary>
        public static IntPtr _revit_window_handle = Autodesk.Windows.ComponentManager.ApplicationWindow;
    }
}
