using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// An item of a <see cref="TreeVM"/>: its text, the object it stands for, its child nodes and
    /// whether it is checked, expanded or selected.
    /// </summary>
    public partial class TreeItemVM : SimpleItemVM
    {
        public TreeItemVM(TreeVM owner, TreeItemVM parent, string text, object tag) : base(text)
        {
            Owner = owner;
            Parent = parent;
            Tag = tag;
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(IsSelected) && IsSelected && Owner != null)
                    Owner.SelectedItem = this;
            };
        }

        /// <summary>Raised when this node or one below it is checked or unchecked.</summary>
        public event EventHandler CheckedNodeCountChanged;

        public TreeVM Owner { get; }

        public TreeItemVM Parent { get; }

        public object Tag { get; set; }

        public TreeItemCollection Nodes { get; } = new TreeItemCollection();

        public int CheckedNodeCount => (IsChecked ? 1 : 0) + Nodes.Sum(n => n.CheckedNodeCount);

        public bool IsChecked
        {
            get => PropertyValue(() => IsChecked);
            set
            {
                if (IsChecked == value)
                    return;
                SetPropertyValue(() => IsChecked, value);
                for (TreeItemVM node = this; node != null; node = node.Parent)
                    node.CheckedNodeCountChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsExpanded
        {
            get => PropertyValue(() => IsExpanded);
            set => SetPropertyValue(() => IsExpanded, value);
        }
    }
}
