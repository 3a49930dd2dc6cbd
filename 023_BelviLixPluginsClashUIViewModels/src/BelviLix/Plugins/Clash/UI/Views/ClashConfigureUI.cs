/*
 * Builds the clash colour dialog from four buttons, each given a caption and a command name; both
 * colour buttons share the caption MCClashRes.ColorText and differ only by their command names.
 */
namespace BelviLix.Plugins.Clash.UI.Views
{
    /// <summary>
    /// The clash colours and tolerances.
    /// </summary>
    public class ClashConfigureUI : DialogWindow
    {
        public ClashConfigureUI() : base(MCClashRes.ColorText)
        {
            AddButton(MCClashRes.ColorText, "HardClashColorBordCommand");
            AddButton(MCClashRes.ColorText, "SoftClashColorBordCommand");
            AddButton("OK", "ConfigureOKCommand");
            AddButton("Cancel", "ConfigureCancelCommand");
        }
    }
}
