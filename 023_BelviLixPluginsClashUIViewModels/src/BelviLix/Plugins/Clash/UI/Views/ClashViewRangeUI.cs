namespace BelviLix.Plugins.Clash.UI.Views
{
    /// <summary>
    /// The views in which the clashes are shown, as a tree by view type.
    /// </summary>
    public class ClashViewRangeUI : DialogWindow
    {
        public ClashViewRangeUI() : base(MCClashRes.UI_ViewTypeName_3DViews)
        {
            AddButton("OK", "OkCommand");
            AddButton("Cancel", "CancelCommand");
            AddTree("RootNode", "Children", "Name", "IsSelected");
        }
    }
}
