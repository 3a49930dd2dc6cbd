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

        public ObservableCollection<TreeItemVM> Items { get; } = new ObservableCollection<TreeItemVM>();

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
