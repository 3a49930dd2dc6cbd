using System.Runtime.InteropServices;

namespace SQLite
{
    /// <summary>
    /// Native layout of the decompiled C++/CLI module (40 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    unsafe internal struct Database
    {
        // Layout only: the native code reads and writes this storage through pointers.
        private long ptr;
    }
}
