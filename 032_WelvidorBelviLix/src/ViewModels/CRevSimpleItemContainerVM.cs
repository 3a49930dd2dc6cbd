/*
 * Keeps a list of items with a collection view over it, subscribes to each item's PropertyChanged
 * and forwards IsActive changes to the callback given at construction; AddItem and RemoveItem keep
 * the subscriptions and the view in step with the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Holds simple items (e.g. result tabs) in a view; the given action runs whenever an item's
    /// IsActive changes.
    /// </summary>
    public class CRevSimpleItemContainerVM : VMBase
    {
        private readonly Action<SimpleItemVM> activeChangedAction;

        public CRevSimpleItemContainerVM(List<SimpleItemVM> items, Action<SimpleItemVM> activeChangedAction)
        {
            this.activeChangedAction = activeChangedAction;
            Items = items;
            // List<T> raises no change notifications, so the view shows additions and removals
            // only after Refresh.
            ItemsView = new ListCollectionView(Items);
            Items.ForEach(Watch);
        }

        public List<SimpleItemVM> Items { get; private set; }

        public ListCollectionView ItemsView { get; private set; }

        public void AddItem(SimpleItemVM item)
        {
            Items.Add(item);
            Watch(item);
            ItemsView.Refresh();
        }

        public void RemoveItem(SimpleItemVM item)
        {
            if (Items.Remove(item))
            {
                // Unsubscribing stops a removed item from still firing the callback; this runs
                // only when the item was actually in the list.
                item.PropertyChanged -= OnItemPropertyChanged;
                ItemsView.Refresh();
            }
        }

        /// <summary>
        /// Removes every item no longer active, and the given item.
        /// </summary>
        public void RemoveAll(SimpleItemVM item)
        {
            // FindAll first copies the matches into a new list, so RemoveItem can shrink Items
            // during the ForEach.
            Items.FindAll(i => !i.IsActive || i == item).ForEach(RemoveItem);
        }

        private void Watch(SimpleItemVM item)
        {
            item.PropertyChanged += OnItemPropertyChanged;
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SimpleItemVM.IsActive))
                activeChangedAction?.Invoke((SimpleItemVM)sender);
        }
    }
}
