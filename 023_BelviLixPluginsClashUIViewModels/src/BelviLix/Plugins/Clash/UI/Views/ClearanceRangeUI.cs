namespace BelviLix.Plugins.Clash.UI.Views
{
    /// <summary>
    /// The range dialog of a command: the choices, and OK or Cancel.
    /// </summary>
    public class ClearanceRangeUI : DialogWindow
    {
        public ClearanceRangeUI() : base(MCClashRes.UI_Region)
        {
            AddButton("OK", "RangeOKCommand");
            AddButton("Cancel", "RangeCancelCommand");
        }
    }
}
