namespace BelviLix.Plugins.Clash.UI.Views
{
    /// <summary>
    /// The range dialog of a command: the choices, and OK or Cancel.
    /// </summary>
    public class ClearanceGridRangeUI : DialogWindow
    {
        public ClearanceGridRangeUI() : base(MCClashRes.UI_GridClearanceOutputViewTip)
        {
            AddButton("OK", "RangeOKCommand");
            AddButton("Cancel", "RangeCancelCommand");
        }
    }
}
