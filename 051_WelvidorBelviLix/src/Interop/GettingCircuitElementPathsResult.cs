namespace Welvidor.BelviLix
{
    /// <summary>
    /// The outcome of reading a circuit's wire paths from the device that owns its cable packet.
    /// </summary>
    public enum GettingCircuitElementPathsResult
    {
        Success = 0,
        NoCablePacket = 1,
        ClosedLoop = 2
    }
}
