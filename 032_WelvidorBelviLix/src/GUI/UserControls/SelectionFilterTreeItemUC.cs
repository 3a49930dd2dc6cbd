using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// A tree of selectable filter items.
    /// </summary>
    public class SelectionFilterTreeItemUC : TreeView
    {
    }
}
