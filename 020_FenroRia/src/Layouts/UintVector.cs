using System.Runtime.InteropServices;

/// <summary>
/// Native layout of the decompiled C++/CLI module (24 bytes).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
unsafe internal struct UintVector
{
    // Layout only: the native code reads and writes this storage through pointers.
    private long ptr;
}
