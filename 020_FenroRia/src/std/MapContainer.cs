using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// Native layout of the decompiled C++/CLI module (16 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct MapContainer
    {
        // Layout only: the native code reads and writes this storage through pointers.
        private long ptr;
    }
}
