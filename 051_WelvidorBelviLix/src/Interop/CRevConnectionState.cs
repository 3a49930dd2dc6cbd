// BelviLix element and calculation layer (Welvidor.BelviLix): whether a connector is joined to another; states combine
// (End | Disconnected: a connector joined or not).
namespace Welvidor.BelviLix
{
    [System.Flags]
    public enum CRevConnectionState
    {
        Free = 1,
        Open = Free,
        OPEN = Free,
        Disconnected = Free,
        Connected = 2,
        kConnected = Connected,
        /// <summary>Joined end to end.</summary>
        End = Connected,
        RigidPipeConnection = 4,
    }
}
