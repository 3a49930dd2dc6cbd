using System.Windows.Controls;

namespace BelviLix.Plugins.Clash.UI.Views
{
    /// <summary>
    /// The clash settings: the MEP trees (selection A), the trees of all disciplines (selection B), the commands.
    /// </summary>
    public class ClashSelectionUI : DialogWindow
    {
        public TreeView MepCategoryTree { get; }

        public TreeView AllCategoryTree { get; }

        public ClashSelectionUI() : base(MCClashRes.Progress_DetectionCaption)
        {
            AddButton(MCClashRes.UI_ViewTypeName_3DViews, "ViewRangeCommand");
            AddButton("...", "ConfigureCommand");
            AddButton("OK", "SaveClashSelectionCommand");
            AddButton("BCF", "ExportToBCFCommand");
            AddButton("Cancel", "CancelSelectionCommand");
            MepCategoryTree = AddTree("MepCategoryTreeNodes", "Children", "DisplayName");
            AllCategoryTree = AddTree("AllCategoryTreeNodes", "Children", "DisplayName");
        }
    }
}
