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
        Permanent,
        /// <summary>The names the add-in's link tools read: a whole link in open projects, or one whose side lies in a linked project.</summary>
        Ok = Permanent,
        ok = Permanent,
        ProjectNotOpen = Temporary
    }
}
