namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Whether snapping angles are measured from the reference direction (absolute) or from the
    /// last direction (relative).
    /// </summary>
    public enum AngleMode
    {
        Absolute,
        Relative
    }
}
