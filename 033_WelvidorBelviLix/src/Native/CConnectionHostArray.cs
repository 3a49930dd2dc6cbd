// Layout of the BelviLix native core's CConnectionHostArray (C++/CLI): the hosts of a connection; its functions are in the native core's stand-in, stubs/BelviLixNative.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
unsafe public struct CConnectionHostArray
{
    public int number;

    public CConnectionHost** array;
}
