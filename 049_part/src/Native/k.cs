// Native layout type of the C++/CLI module (a gcroot<String^>): eight bytes holding a GCHandle as a
// 64-bit integer, read and written by Module1.jp, jq, jr and js.
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
internal struct k
{
}
