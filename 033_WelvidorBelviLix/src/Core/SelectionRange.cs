namespace Welvidor.BelviLix
{
    /// <summary>
    /// Which elements a tool works on: those picked now, those selected before, those in the
    /// active view, all, or a network or system.
    /// </summary>
    public enum SelectionRange
    {
        sbkSelection,
        sbkPreSelection,
        sbkCurrentView,
        sbkAll,
        sbkNetwork,
        sbkSystem,
    }
}
