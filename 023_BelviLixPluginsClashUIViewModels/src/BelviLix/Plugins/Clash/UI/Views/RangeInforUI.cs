namespace BelviLix.Plugins.Clash.UI.Views
{
    /// <summary>
    /// Explains the choices of the report range.
    /// </summary>
    public class RangeInforUI : DialogWindow
    {
        public RangeInforUI() : base(MCClashRes.UI_Selection)
        {
            AddButton("OK", "").Click += (s, e) => DialogResult = true;
        }
    }
}
