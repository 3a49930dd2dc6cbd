namespace SelvaLin
{
    /// <summary>
    /// Why an Escape key was sent to the host.
    /// </summary>
    public enum ESCPurpose
    {
        None,
        Manual
    }
}
