using System.Collections.Generic;
using System.Linq;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
    /// A check-box tree item of the range and type selections: checking a node checks its children,
    /// and a parent shows null when only some of its children are checked.
    /// </summary>
    public class TreeNode : CBaseViewModel
    {
        private bool? m_isChecked = false;
        private bool m_isSelected;

        /// <summary>The node last selected in any tree.</summary>
        public static TreeNode SelectedItem { get; private set; }

        public NodeProperty NodePro { get; set; }

        /// <summary>The name shown.</summary>
        public string Name => NodePro?.Name;

        public TreeNode Parent { get; set; }

        public List<TreeNode> Children { get; } = new List<TreeNode>();

        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                m_isSelected = value;
                if (value)
                    SelectedItem = this;
                OnPropertyChanged("IsSelected");
            }
        }

        public bool? IsChecked
        {
            get { return m_isChecked; }
            set { SetIsChecked(value, true, true); }
        }

        /// <summary>Links the nodes to their parents by id and gives the top nodes, in the list's order.</summary>
        public static List<TreeNode> Bind(List<TreeNodeRef> refs)
        {
            var roots = new List<TreeNode>();
            foreach (TreeNodeRef r in refs)
            {
                TreeNodeRef parent = refs.FirstOrDefault(p => p.ID == r.ParentID);
                if (parent == null)
                {
                    roots.Add(r.TreeNode);
                    continue;
                }
                r.TreeNode.Parent = parent.TreeNode;
                parent.TreeNode.Children.Add(r.TreeNode);
            }
            return roots;
        }

        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (value == m_isChecked)
                return;
            m_isChecked = value;
            if (updateChildren && value.HasValue)
                Children.ForEach(c => c.SetIsChecked(value, true, false));
            if (updateParent && Parent != null)
                Parent.SetIsChecked(Parent.Children.All(c => c.IsChecked == true) ? true
                    : Parent.Children.All(c => c.IsChecked == false) ? (bool?)false : null, false, true);
            OnPropertyChanged("IsChecked");
        }
    }
}
