using System.Collections.Generic;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The electrical network export dialog: the main panels and their sub panels as a checkable
    /// tree (each node's Tag is its panel; all checked at first), and the file to export to.
    /// </summary>
    public class SelectPanelsVM : WindowVM
    {
        public SelectPanelsVM(List<ElectricalPanel> mainPanels)
        {
            selectionTree = new TreeVM(true);
            foreach (ElectricalPanel panel in mainPanels)
                selectionTree.Items.Add(CreateNode(panel, null));
            ExportFileBrowse = new CRevBrowseEditAndButtonVM(CRevString.localStr(66442, "Browse"));
        }

        public TreeVM selectionTree { get; }

        public CRevBrowseEditAndButtonVM ExportFileBrowse { get; }

        private TreeItemVM CreateNode(ElectricalPanel panel, TreeItemVM parent)
        {
            var node = new TreeItemVM(selectionTree, parent, panel.Name, panel) { IsChecked = true };
            foreach (ElectricalPanel subPanel in panel.SubPanels)
                node.Nodes.Add(CreateNode(subPanel, node));
            return node;
        }
    }
}
