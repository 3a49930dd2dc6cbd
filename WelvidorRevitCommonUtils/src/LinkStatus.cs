namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// State of a link between two elements: missing, one-sided, broken, or whole (temporary while a
    /// side is in a linked document, else permanent).
    /// </summary>
    public enum LinkStatus
    {
        None,
        Incomplete,
        Broken,
        Temporary,
        Permanent
    }
}
