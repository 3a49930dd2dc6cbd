using System;

/// <summary>
/// The timing helper the clearance command waits with.
/// </summary>
internal static class Module1
{
    /// <summary>Milliseconds since the system started, as a tick count.</summary>
    internal static int GetTickCount()
    {
        return Environment.TickCount;
    }
}
