// BelviLix element and calculation layer (Welvidor.BelviLix): whether a connector is joined to another.
namespace Welvidor.BelviLix
{
    public enum CRevConnectionState
    {
        Free = 0,
        Open = Free,
        OPEN = Free,
        Disconnected = Free,
        End = Free,
        Connected = 1,
        kConnected = Connected,
        RigidPipeConnection = 2,
    }
}
