using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// A tree of items: its root items, the item selected, and a command that expands them all.
    /// </summary>
    public class TreeVM : VMBase
    {
        public TreeVM() : this(false)
        {
        }

        /// <param name="showCheckBoxes">true where the tree's items are checked by the user.</param>
        public TreeVM(bool showCheckBoxes)
        {
            ShowCheckBoxes = showCheckBoxes;
            ExpandAllCmd = new RelayCommand(o => Expand(Items));
        }

        public event EventHandler<TreeItemVMEventArgs> ItemSelected;

        public bool ShowCheckBoxes { get; }

        public TreeItemCollection Items { get; set; } = new TreeItemCollection();

        public ICollectionView ItemsView
        {
            get => PropertyValue(() => ItemsView);
            set => SetPropertyValue(() => ItemsView, value);
        }

        public TreeItemVM SelectedItem
        {
            get => PropertyValue(() => SelectedItem);
            set
            {
                SetPropertyValue(() => SelectedItem, value);
                ItemSelected?.Invoke(this, new TreeItemVMEventArgs(value));
            }
        }

        public ICommand ExpandAllCmd { get; }

        /// <summary>
        /// Shows the items again after items were replaced.
        /// </summary>
        public void RefreshAll()
        {
            ItemsView?.Refresh();
            OnPropertyChanged(nameof(Items));
        }

        /// <summary>
        /// The first item of the type, at any depth, that the predicate accepts; null where none.
        /// </summary>
        public TreeItemVM SearchItem<T>(Func<T, bool> predicate) where T : TreeItemVM
        {
            return Search(Items, predicate);
        }

        private static TreeItemVM Search<T>(TreeItemCollection nodes, Func<T, bool> predicate) where T : TreeItemVM
        {
            foreach (TreeItemVM node in nodes)
            {
                if (node is T item && predicate(item))
                    return node;
                TreeItemVM found = Search(node.Nodes, predicate);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static void Expand(ObservableCollection<TreeItemVM> nodes)
        {
            foreach (TreeItemVM node in nodes)
            {
                node.IsExpanded = true;
                Expand(node.Nodes);
            }
        }
    }
}
