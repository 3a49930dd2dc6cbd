namespace BelviLix.Plugins.Clash.UI.Views
{
    /// <summary>
    /// The range dialog of a command: the choices, and OK or Cancel.
    /// </summary>
    public class ClashRangeUI : DialogWindow
    {
        public ClashRangeUI() : base(MCClashRes.UI_Selection)
        {
            AddButton("OK", "ClashRangeOKCommand");
            AddButton("Cancel", "ClashRangeCancelCommand");
        }
    }
}
