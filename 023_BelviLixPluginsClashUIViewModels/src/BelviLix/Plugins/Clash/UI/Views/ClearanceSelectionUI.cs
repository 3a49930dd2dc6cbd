using System.Windows.Controls;

namespace BelviLix.Plugins.Clash.UI.Views
{
    /// <summary>
    /// The clearance settings: the trees of the disciplines, the floor settings, the commands.
    /// </summary>
    public class ClearanceSelectionUI : DialogWindow
    {
        public TreeView AllCategoryTree { get; }

        public ClearanceSelectionUI() : base(MCClashRes.Progress_ClearanceDetectionCaption)
        {
            AddButton(MCClashRes.FloorSetting_BaseLevel, "FloorSettingCommand");
            AddButton("...", "ConfigureCommand");
            AddButton("OK", "SaveClashSelectionCommand");
            AddButton("Cancel", "CancelSelectionCommand");
            AllCategoryTree = AddTree("AllCategoryTreeNodes", "Children", "DisplayName");
        }
    }
}
