// Layout of the BelviLix native core's CObjArray (C++/CLI): the common head of its pointer arrays; its functions are in the native core's stand-in, stubs/BelviLixNative.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
unsafe public partial struct CObjArray
{
    public int number;

    public void** array;
}
