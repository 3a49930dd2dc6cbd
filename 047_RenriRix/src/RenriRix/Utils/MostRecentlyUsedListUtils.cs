/*
 * Adds a file path to the Windows shell's list of recent documents by calling SHAddToRecentDocs
 * with the Path flag, and passes the path as an ANSI string.
 */
using System;
using System.Runtime.InteropServices;

namespace RenriRix.Utils
{
    public static class MostRecentlyUsedListUtils
    {
        private enum ShellAddToRecentDocsFlags
        {
            Pidl = 0x001,
            Path = 0x002,
        }

        [DllImport("Shell32.dll")]
        static extern private void SHAddToRecentDocs(ShellAddToRecentDocsFlags flags, [MarshalAs(UnmanagedType.LPStr)] String path);

        public static void AddToRecentlyUsedDocs(String path)
        {
            SHAddToRecentDocs(ShellAddToRecentDocsFlags.Path, path);
        }
    }
}
