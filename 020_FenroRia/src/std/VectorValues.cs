using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// Native layout of the decompiled C++/CLI module (24 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    unsafe internal struct VectorValues
    {
        // Layout only: the native code reads and writes this storage through pointers.
        private long ptr;
    }
}
