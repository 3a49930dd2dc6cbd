namespace Welvidor.BelviLix.ClashDetection
{
    /// <summary>What the clash settings command hands back to the add-in: close, or go on to the report.</summary>
    public enum eventCmd
    {
        close,
        bcfreport,
    }

    /// <summary>Whether the clash report keeps the issues already in it (save) or starts afresh (clear).</summary>
    public enum ReportOpeningMethod
    {
        save,
        clear,
    }

    /// <summary>Whether a reported clash is still there.</summary>
    public enum ClashStatus
    {
        open,
        solved,
    }

    /// <summary>A clash of solids (hard), or within the clearance tolerance (soft).</summary>
    public enum ClashType
    {
        hard,
        soft,
    }
}
