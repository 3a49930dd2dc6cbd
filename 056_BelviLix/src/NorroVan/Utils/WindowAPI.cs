/*
 * Imports user32 calls that read the calling thread's active window handle and make a given window
 * active.
 */
using System;
using System.Runtime.InteropServices;

namespace NorroVan.Utils
{
    public static class WindowAPI
    {
        [DllImport("user32.dll")]
        public static extern
            IntPtr GetActiveWindow();

        [DllImport("user32.dll")]
        public static extern
            IntPtr SetActiveWindow(IntPtr hwnd);
    }
}
