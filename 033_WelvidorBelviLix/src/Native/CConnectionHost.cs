// Layout of the BelviLix native core's CConnectionHost (C++/CLI): an element picked for a connection, with its connection points; its functions are in the native core's stand-in, stubs/BelviLixNative.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
unsafe public struct CConnectionHost
{
    public enum hostTypeKinds
    {
        htkNone = 0,
        htkMechanical = 1,
        htkCurve = 2,
        htkElectrical = 3,
    }

    /// <summary>The element's id in the model.</summary>
    public long m_elementId64;

    public hostTypeKinds m_hostType;

    public hostTypeKinds m_secondaryType;

    public int m_connectionCount;

    /// <summary>The host's connection points (connector ids on the element).</summary>
    public CConnectionId* m_connections;
}
