using System.Runtime.InteropServices;

namespace LannoTro
{
    /// <summary>
    /// Native layout of the decompiled C++/CLI module (48 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    unsafe internal struct ClashDatabase
    {
        // Layout only: the native code reads and writes this storage through pointers.
        private long ptr;
    }
}
