using System.Runtime.InteropServices;

/// <summary>
/// Native layout of the decompiled C++/CLI module (32 bytes).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
unsafe internal struct TreeNode
{
    // Layout only: the native code reads and writes this storage through pointers.
    private long ptr;
}
