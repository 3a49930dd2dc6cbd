/*
 * Sets or clears a WPF window's native owner handle and reads the current process's main window
 * handle, which callers can pass back in as the parent.
 */
using System.Diagnostics.CodeAnalysis;
using System;

#nullable enable

namespace RenriRix.Utils;

public class WindowUtil
{
    public static void ClearParentWindowHandle(System.Windows.Window window)
    {
        System.Windows.Interop.WindowInteropHelper helper = new(window);

        // A zero handle drops any native owner.
        helper.Owner = IntPtr.Zero;
    }

    public static void SetParentWindowHandle(System.Windows.Window window, IntPtr parent)
    {
        System.Windows.Interop.WindowInteropHelper helper = new(window);

        helper.Owner = parent;
    }

    public static IntPtr GetProcessMainWindow()
    {
        // This is zero when the process has no visible main window.
        return System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
    }
}
