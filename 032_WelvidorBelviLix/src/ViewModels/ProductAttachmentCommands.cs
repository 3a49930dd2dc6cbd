namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Values fall in bands: 11-13 host commands, 21-22 markers, 91-95 apply and close; these
    /// pair with ProductAttachmentToolGroup 1 and 2.
    /// </summary>
    public enum ProductAttachmentCommands
    {
        None = 0,
        Attach = 11,
        AttachDefault = 12,
        Detach = 13,
        CreateMarkers = 21,
        UpdateMarkers = 22,
        Apply = 91,
        Cancel = 92,
        Ok = 93,
        Abort = 94,
        Close = 95,
        // The names the attachment manager reads.
        NONE = None,
        ATTACH_CUSTOM = Attach,
        ATTACH_DEFAULT = AttachDefault,
        DETACH = Detach,
        APPLY = Apply,
        CANCEL = Cancel
    }
}
