using System.Runtime.InteropServices;

namespace ggp
{
    /// <summary>
    /// Native layout of the decompiled C++/CLI module (64 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    unsafe internal struct aoe
    {
        // Layout only: the native code reads and writes this storage through pointers.
        private long ptr;
    }
}
