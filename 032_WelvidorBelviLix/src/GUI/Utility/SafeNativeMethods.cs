using System.Runtime.InteropServices;
using System.Security;

namespace Welvidor.BelviLix.GUI.Utility
{
    /// <summary>
    /// Windows shell functions used by the lists.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class SafeNativeMethods
    {
        /// <summary>
        /// Compares two strings as Explorer orders file names (digits by number).
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
    }
}
