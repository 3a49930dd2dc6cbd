// Native layout type of the C++/CLI module: the product database's byte stream buffer. Lives in the native product-database
// library (reached through the MagiQpdSrv stand-in named in Module1's DllImports); managed code only holds pointers to it.
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
internal struct CQbStreamBuffer
{
}
