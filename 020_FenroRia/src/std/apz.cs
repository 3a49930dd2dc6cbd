using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// Native layout of the decompiled C++/CLI module (80 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 80)]
    unsafe internal struct apz
    {
        // Layout only: the native code reads and writes this storage through pointers.
        private long ptr;
    }
}
