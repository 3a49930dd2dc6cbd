namespace c
{
    /// <summary>
    /// Native layout of the C++/CLI runtime's module start-up state: a gcroot holding the current
    /// failure message (read and written as a k by Module1.jm, jn, jo).
    /// </summary>
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct LanguageSupport
    {
    }
}
