using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native device calls of the printer export. GetDeviceCaps is gdi32's; off Windows (Mono) there is
/// no gdi32 device context, so it answers 0, i.e. no physical offset.
/// </summary>
internal static class Module1
{
    [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
    private static extern int NativeGetDeviceCaps(IntPtr hdc, int nIndex);

    internal static int GetDeviceCaps(IntPtr hdc, int nIndex)
    {
        if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            return 0;
        return NativeGetDeviceCaps(hdc, nIndex);
    }
}
