// Native layout type of the C++/CLI module: the product database's CQpd scope; its part class id is a
// 32-bit native enum (Module1.ge stores it as an int).
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
internal struct CQpd
{
    internal enum partClassId
    {
    }
}
