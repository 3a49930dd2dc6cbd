/*
 * Imports the Windows StrCmpLogicalW function, which compares strings treating digit runs as
 * numbers, giving natural sort order.
 */
using System.Security;
using System.Runtime.InteropServices;

namespace BelviLix.Plugins.Features1.UI.Views.Behavior
{
    [SuppressUnmanagedCodeSecurity]
    public static class SafeNativeMethods
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
    }
}
