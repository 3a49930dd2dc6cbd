using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// Native layout of the decompiled C++/CLI module (1 byte).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    unsafe internal struct NilTag
    {
        // Layout only: the native code reads and writes this storage through pointers.
        private byte pad;
    }
}
