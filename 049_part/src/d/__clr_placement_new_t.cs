namespace d
{
    /// <summary>
    /// Tag type of the C++/CLI placement delete (the decompiler names its namespace d).
    /// </summary>
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 1)]
    internal struct __clr_placement_new_t
    {
    }
}
