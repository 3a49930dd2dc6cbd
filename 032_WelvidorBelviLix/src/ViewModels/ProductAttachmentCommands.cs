namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Values fall in bands: 11-13 host commands, 91-92 apply; these pair with
    /// ProductAttachmentToolGroup 1 and 2.
    /// </summary>
    public enum ProductAttachmentCommands
    {
        None = 0,
        Attach = 11,
        AttachDefault = 12,
        Detach = 13,
        Apply = 91,
        Cancel = 92
    }
}
