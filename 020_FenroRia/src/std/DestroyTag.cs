using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// Native layout of the decompiled C++/CLI module (1 byte, a tag with no data).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    unsafe internal struct DestroyTag
    {
    }
}
