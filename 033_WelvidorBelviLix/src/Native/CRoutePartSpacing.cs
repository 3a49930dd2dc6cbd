// Layout of the BelviLix native core's CRoutePartSpacing (C++/CLI): the room a junction takes before and after a connection point.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct CRoutePartSpacing
{
    public CConnectionId m_connection;

    public double m_preSpace;

    public double m_postSpace;
}
