using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// Native layout of the decompiled C++/CLI module (8 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    unsafe internal struct NullableWrapper
    {
        // Layout only: the native code reads and writes this storage through pointers.
        private long ptr;
    }
}
