namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Where bend symbols are removed (the dialog's RangeInt): every floor plan with symbols, the
    /// active view, or the views selected in the list.
    /// </summary>
    public enum RemovingRange
    {
        AllFloorPlans = 1,
        ActiveView = 2,
        SelectedViews = 512
    }
}
