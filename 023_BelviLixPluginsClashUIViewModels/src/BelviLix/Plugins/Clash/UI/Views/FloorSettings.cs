namespace BelviLix.Plugins.Clash.UI.Views
{
    /// <summary>
    /// The levels that bound the clearance analysis, checked in a list.
    /// </summary>
    public class FloorSettings : DialogWindow
    {
        public FloorSettings() : base(MCClashRes.FloorSetting_BaseLevel)
        {
            AddButton("OK", "OkCommand").Click += (s, e) => DialogResult = true;
            AddButton("Cancel", "").Click += (s, e) => DialogResult = false;
        }
    }
}
