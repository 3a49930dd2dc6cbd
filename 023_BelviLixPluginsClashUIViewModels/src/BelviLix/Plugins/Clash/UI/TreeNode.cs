using System.Collections.Generic;
using System.Linq;
using RalreRen;

namespace BelviLix.Plugins.Clash.UI.ViewModels
{
    /// <summary>
    /// An item of a selection tree in the dialogs: a value at one tree level (its option), shown by its
    /// display name, with a check box whose state passes down to the children and up to the parent (null
    /// when only some children are checked).
    /// </summary>
    public class TreeNode : CBaseViewModel
    {
        private bool? m_isChecked = false;
        private bool m_isExtended;

        public string DisplayName { get; set; }

        public string Value { get; set; }

        public TreeOption Option { get; set; }

        public TreeNode Parent { get; set; }

        public List<TreeNode> Children { get; set; } = new List<TreeNode>();

        /// <summary>Whether the node goes into the filter that the dialog saves.</summary>
        public bool IsAddToFilter { get; set; }

        /// <summary>Whether the node is a support-hanger family.</summary>
        public bool IsSupportHangerType { get; set; }

        public bool IsExtended
        {
            get { return m_isExtended; }
            set { m_isExtended = value; OnPropertyChanged("IsExtended"); }
        }

        public bool? IsChecked
        {
            get { return m_isChecked; }
            set { SetIsChecked(value, true, true); }
        }

        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (value == m_isChecked)
            {
                return;
            }
            m_isChecked = value;
            if (updateChildren && value.HasValue)
            {
                foreach (TreeNode child in Children)
                {
                    child.SetIsChecked(value, true, false);
                }
            }
            if (updateParent && Parent != null)
            {
                Parent.UpdateFromChildren();
            }
            OnPropertyChanged("IsChecked");
        }

        private void UpdateFromChildren()
        {
            bool? state = Children.Count == 0 ? m_isChecked
                : Children.All(c => c.IsChecked == true) ? true
                : Children.All(c => c.IsChecked == false) ? (bool?)false : null;
            SetIsChecked(state, false, true);
        }
    }
}
