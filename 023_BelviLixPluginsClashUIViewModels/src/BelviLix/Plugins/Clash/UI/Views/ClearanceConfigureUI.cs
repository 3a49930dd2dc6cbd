namespace BelviLix.Plugins.Clash.UI.Views
{
    /// <summary>
    /// The expected clearance height and the colours of the height ranges.
    /// </summary>
    public class ClearanceConfigureUI : DialogWindow
    {
        public ClearanceConfigureUI() : base(MCClashRes.ClearanceHeight)
        {
            AddButton("+", "OnAddColorItemCommand");
            AddButton("-", "OnDeleteColorItemCommand");
            AddButton("OK", "ConfigureOKCommand");
            AddButton("Cancel", "ConfigureCancelCommand");
        }
    }
}
