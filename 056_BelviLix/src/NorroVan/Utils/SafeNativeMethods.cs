/*
 * Imports StrCmpLogicalW from shlwapi, a string comparison that orders embedded numbers by numeric
 * value.
 */
using System.Security;
using System.Runtime.InteropServices;

namespace NorroVan.Utils
{
    [SuppressUnmanagedCodeSecurity]
    public static class SafeNativeMethods
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
    }
}
