// Layout of the BelviLix native core's CWsz (C++/CLI); its functions are in the native core's stand-in, stubs/BelviLixNative.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
unsafe public partial struct CWsz
{
    /// <summary>
    /// This field only pads the struct to the declared 8 bytes.
    /// </summary>
    private long ptr;
}
