// Layout of the BelviLix native core's CConnectionId (C++/CLI): one connector of one element; its functions are in the native core's stand-in, stubs/BelviLixNative.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct CConnectionId
{
    /// <summary>The element's id in the model; 0 when none.</summary>
    public long m_reference64;

    /// <summary>The connector's id on the element; below 0 when none.</summary>
    public int m_conIndex;
}
