namespace Welvidor.BelviLix.Features.Electrical
{
    /// <summary>
    /// The answer of an attachment selection dialog, returned as int to the window's external UI callback.
    /// </summary>
    public enum AttachmentSelectionResult
    {
        NoChoice = 0,
        OK = 1
    }
}
