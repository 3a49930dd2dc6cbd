namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The role of an element in a product attachment: none, the host, or a part attached to a host.
    /// </summary>
    public enum ElementAttachmentRole
    {
        None,
        Host,
        Attachment
    }
}
