using System.Windows.Controls;

namespace Welvidor.WPFAPI.Views.UserControls
{
    /// <summary>
    /// A tree of selectable filter items.
    /// </summary>
    public class SelectionFilterTreeItemUC : TreeView
    {
    }
}
