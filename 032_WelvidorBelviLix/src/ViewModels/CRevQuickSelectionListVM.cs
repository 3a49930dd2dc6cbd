using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model to manage a list filtered by the item status and containing additional control state properties.
    /// </summary>
    public class CRevQuickSelectionListVM :
        VMBase, IFilterableVM<String>
    {
        #region Delegates & Events
        /// <summary>
        /// Raised after an item changes state; for a copied item the sender is the new clone.
        /// </summary>
        public event EventHandler ItemStateChanged;
        #endregion Delegates & Events

        #region Properties

        /// <summary>
        /// Use case: 
        /// 0 - the columns with categories and families serve as filter in the left table, activated items are removed from source and the new ones are added to target.
        /// This flag must be set to false and the items are to be activated by calling AddToTargetList().
        /// 1 - the family table serves as filter in the left table, activated items marked as active in the original list are cloned and added to target.
        /// TargetList does not exist, it is independent from the original. 
        /// This flag must be set to true and the items are activated by changing their IsActive property.        
        /// </summary>
        public Boolean CopyActivatedItem
        { get; set; }

        /// <summary>
        /// When true, an item that became active is immediately set back to inactive after the
        /// event is raised.
        /// </summary>
        public Boolean ToggleActivatedItem
        { get; set; }

        /// <summary>
        /// Gets or sets the flag whether the item visibility states should be ignored. False by default.
        /// The view-model will show visible items only. If you set the columns to bind as ItemVisible,
        /// then you may want to turn off the visibility check.
        /// </summary>
        public Boolean IgnoreItemVisibility
        {
            get => PropertyValue(() => IgnoreItemVisibility);
            set => SetPropertyValue(() => IgnoreItemVisibility, value);
        }

        /// <summary>
        /// String for filtering each column.
        /// </summary>
        public virtual String FilterCondition
        {
            get => PropertyValue(() => FilterCondition);
            set
            {
                SetPropertyValue(() => FilterCondition, value);
                // Inject filter condition to each item
                foreach (var it in Items.SourceCollection)
                {
                    var si = it as SimpleItemVM;
                    if (si == null)
                        return;
                    si.ApplyFilter(value);
                }
                Items.Refresh();
            }
        }

        /// <summary>
        /// View for the activated/inactivated item list.
        /// </summary>
        public CRevMultiSelListCollectionView<SimpleItemVM> Items
        {
            get => PropertyValue(() => Items);
            private set => SetPropertyValue(() => Items, value);
        }
        
        /// <summary>
        /// Additional filter property for the items.
        /// </summary>
        public Predicate<SimpleItemVM> SourceFilter
        { get; set; }

        /// <summary>
        /// Flag whether active items in the source list are removed before applying filters for
        /// visibility and additional predicate.
        /// </summary>
        public Boolean FilterActiveItemsInSource
        { get; set; }

        /// <summary>
        /// Flag whether the items can be toggled active/inactive
        /// </summary>
        public Boolean AllowItemToggle
        { get; set; }

        public String Header1
        {
            get => PropertyValue(() => Header1);
            set => SetPropertyValue(() => Header1, value);
        }

        /// <summary>
        /// Gets the collection view used to share active items with other control.
        /// </summary>
        public CRevQuickSelectionListVM TargetList
        { get; set; }

        /// <summary>
        /// Command to toggle item state active/inactive.
        /// </summary>
        public RelayCommand ToggleItemStateCommand
        { get; set; }

        /// <summary>
        /// Gets or sets a custom copy function for duplicating items.
        /// </summary>
        public Func<SimpleItemVM, SimpleItemVM> CopyFunc
        { get; set; }

        /// <summary>
        /// Set around IsActive changes made here so OnItemActivateChanged ignores its own changes
        /// instead of recursing.
        /// </summary>
        protected Boolean SelfChange
        { get; set; }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Create an instance.
        /// </summary>
        /// <param name="header1">Header for the list.</param>
        public CRevQuickSelectionListVM(String header1) : base()
        {
            CopyActivatedItem = false;
            ToggleActivatedItem = false;
            // Active items are hidden from the source list by default, so they only appear in the
            // target.
            FilterActiveItemsInSource = true;
            AllowItemToggle = true;

            Header1 = header1;
            SelfChange = false;
            ToggleItemStateCommand = new RelayCommand
                (
                    p => ExecuteToggleItem(p),
                    p => CanExecuteToggleItem(p)
                );
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Appends the item at the end of the target order: its priority is the current target
        /// count, e.g. 3 items give priority 3.
        /// </summary>
        public void AddToTargetList<TItem>(TItem item) where TItem : SimpleItemVM
        {
            item.IsActive = true;
            item.Priority = TargetList.Items.Count;
            // Deactivating the item in the target later removes it and closes the gap in the
            // priorities.
            item.ActiveStateChanged += OnTargetListItemActivateChanged;
            TargetList.Items.AddNewItem(item);
            TargetList.Items.CommitNew();
        }
       
        /// <summary>
        /// Create a linked target list.
        /// </summary>
        /// <param name="header1">The header of the new list.</param>
        public CRevQuickSelectionListVM CreateTargetList(String header1)
        {
            // The target view shares the source collection, so the data source must exist first.
            if (Items == null)
                throw new InvalidOperationException("Data source must be set before calling CreateTargetList().");
            // Shared-collection mode: items move between lists by their IsActive flag rather than
            // being copied.
            CopyActivatedItem = false;
            CRevQuickSelectionListVM ret = new CRevQuickSelectionListVM(header1);
            // The target shows active items regardless of their visibility flag.
            ret.IgnoreItemVisibility = true;
            CRevMultiSelListCollectionView<SimpleItemVM> lcv = new CRevMultiSelListCollectionView<SimpleItemVM>((IList)Items.SourceCollection);
            lcv.Filter = (obj) => { return TargetListItemVisible(obj); };
            ret.Items = lcv;
            TargetList = ret;
            return ret;
        }
        
        /// <summary>
        /// Create a new collection for cloning and bind the linked target list.
        /// </summary>
        /// <param name="header1">String for the header of the new list.</param>
        /// <returns>The new list.</returns>
        public CRevQuickSelectionListVM CreateDuplicatingTargetList(String header1)
        {
            return CreateDuplicatingTargetList(header1, Items.SourceCollection.GetType());
        }

        /// <summary>
        /// Create a new collection for cloning and bind the linked target list.
        /// </summary>
        /// <param name="header1">String for the header of the new list.</param>
        /// <param name="collectionType">Type of the builtin collection.</param>
        /// <returns>The new list.</returns>
        public CRevQuickSelectionListVM CreateDuplicatingTargetList(String header1, Type collectionType)
        {
            if (Items == null)
                throw new InvalidOperationException("Data source must be set before calling CreateTargetList().");
            // Copy mode: activated source items are cloned into a separate collection of the same
            // type.
            CopyActivatedItem = true;
            CRevQuickSelectionListVM ret = new CRevQuickSelectionListVM(header1);
            // Create a new collection for cloning.
            Object collection = Activator.CreateInstance(collectionType);
            CRevMultiSelListCollectionView<SimpleItemVM> lcv = new CRevMultiSelListCollectionView<SimpleItemVM>((IList)collection);
            lcv.Filter = TargetListItemVisible;
            ret.Items = lcv;
            TargetList = ret;
            return ret;
        }

        /// <summary>
        /// Remove item from target list.
        /// </summary>
        public void RemoveTargetListItem<TItem>(TItem item) where TItem : SimpleItemVM
        {
            item.ActiveStateChanged -= OnTargetListItemActivateChanged;
            TargetList.Items.Remove(item);
        }

        /// <summary>
        /// Sets the list of items as source list.
        /// </summary>
        /// <typeparam name="TItem">Type of the SimpleItemVM derived VM.</typeparam>
        /// <param name="itemList">The list container. Must be an IList&lt;TItem&gt;.</param>
        public void SetDataSource<TItem>(IList itemList) where TItem : SimpleItemVM
        {
            // Rejects lists whose element type differs from TItem with an ArgumentException.
            var tList = itemList as IList<TItem>;
            if (tList == null)
                throw new ArgumentException("Given list item type must match with the TItem", "itemList");
            foreach (var item in tList)
            {
                SimpleItemVM si = item as SimpleItemVM;
                // Subscriptions are made for the items present now; later additions are only
                // tracked through the ObservableCollection overload.
                si.ActiveStateChanged += OnItemActivateChanged;
            }

            CRevMultiSelListCollectionView<SimpleItemVM> lcv = new CRevMultiSelListCollectionView<SimpleItemVM>(itemList);
            lcv.Filter = (obj) => { return SourceListItemVisible(obj); };
            Items = lcv;
        }

        public void SetDataSource<TItem>(System.Collections.ObjectModel.ObservableCollection<TItem> itemCollection)
            where TItem : SimpleItemVM
        {
            SetDataSource<TItem>(itemCollection as IList);
            // Keeps item subscriptions in step with later adds, removes and resets.
            itemCollection.CollectionChanged += OnSourceCollectionChanged;
        }

        /// <summary>
        /// Change the sort order of all selected items in the list by step.
        /// </summary>
        /// <param name="step">Exact amount of steps to move the items (+1 means step down on position).</param>
        public void StepCurrentItemSortOrder(Int32 step)
        {
            if (step == 0)
                return;
            // Negative steps move items up (toward priority 0), positive steps move them down.
            Boolean bUp = step < 0;

            List<SimpleItemVM> list = new List<SimpleItemVM>((IEnumerable<SimpleItemVM>)Items.SelectedItems);
            // If stepping down, then sort descending to ensure the items do not swap.
            list.Sort(new PriorityComparer(bUp));

            foreach (SimpleItemVM item in list)
            {
                int posNew = item.Priority;

                // Clamps the step so priorities stay in 0..Count-1; e.g. priority 1 with step -3
                // becomes step -1.
                if (bUp && (posNew < Math.Abs(step)))
                    step = posNew * -1;
                else if (!bUp && ((posNew + step) >= Items.Count))
                    step = (Items.Count - posNew - 1);

                posNew = posNew + step;

                SimpleItemVM swapItem = Items.Cast<SimpleItemVM>().FirstOrDefault(si => si.Priority == posNew) as SimpleItemVM;

                // Only unselected neighbours are swapped, so a selected block keeps its relative
                // order.
                if (swapItem != null && !Items.SelectedItems.Contains(swapItem))
                {
                    // The displaced item takes the slot on the opposite side of the moved item.
                    int d = bUp ? 1 : -1;
                    swapItem.Priority = posNew + d;
                    item.Priority = posNew;
                }
            }
            Items.Refresh();
        }

        /// <summary>
        /// Activate/inactivate an item.
        /// </summary>
        protected virtual void OnItemActivateChanged(Object sender, EventArgs e)
        {
            if (SelfChange)
                return;

            SimpleItemVM si = (SimpleItemVM)sender;

            // Update target list.
            if (TargetList != null && TargetList.Items != null)
            {
                // Copy mode: an activated item is cloned into the target, then reset so the source
                // item stays available.
                if (CopyActivatedItem)
                {
                    if (si.IsActive)
                    {
                        // Add a clone to target list and deactive this instance.
                        SimpleItemVM newItem = CopyFunc?.Invoke(si) ?? (SimpleItemVM)si.Clone();
                        AddToTargetList(newItem);

                        if (ItemStateChanged != null)
                            ItemStateChanged(newItem, EventArgs.Empty); // In this case the event comes from the new item

                        SelfChange = true;
                        si.IsActive = false;
                        SelfChange = false;
                        // Returns early so ItemStateChanged is not raised a second time for the
                        // source item.
                        return;
                    }
                    // If the item is not active then do not execute code below.
                }
                else
                {
                    // Refreshes the source so the item's visibility follows its new active state.
                    if (Items != null)
                        Items.Refresh();

                    // An activated item goes to the end of the target; a deactivated item is reset
                    // to 0.
                    si.Priority = si.IsActive ? TargetList.Items.Count : 0;
                    TargetList.Items.Refresh();
                    // Renumbering after removal closes gaps left by the deactivated item.
                    if (!si.IsActive)
                        TargetList.CheckPriorityConsistency();
                }
            }

            if (ItemStateChanged != null)
                ItemStateChanged(sender, EventArgs.Empty);

            if (si.IsActive && ToggleActivatedItem)
            {
                SelfChange = true;
                si.IsActive = false;
                SelfChange = false;
            }
        }

        /// <summary>
        /// Update the item status in source list when an item is deactivated in the target list.
        /// </summary>
        protected virtual void OnTargetListItemActivateChanged(object sender, EventArgs e)
        {
            SimpleItemVM si = (SimpleItemVM)sender;
            // Only deactivation is handled here; activation in the target is ignored.
            if (si.IsActive)
                return;
            Int32 posRem = si.Priority;
            RemoveTargetListItem(si);

            // Adjust sort keys
            foreach (SimpleItemVM item in TargetList.Items)
            {
                int pos = item.Priority;
                // Shifts later items up by one, e.g. removing priority 2 from 0..4 leaves 0..3.
                if (pos > posRem)
                    item.Priority = pos - 1;
            }
            TargetList.Items.Refresh();

            if (ItemStateChanged != null)
                ItemStateChanged(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Refresh binding attached to different item status flags.
        /// </summary>
        private void OnSourceCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            // New items are subscribed only for Add and Replace.
            if (e.NewItems != null)
            {
                if (e.Action == NotifyCollectionChangedAction.Add
                    || e.Action == NotifyCollectionChangedAction.Replace)
                {
                    foreach (SimpleItemVM si in e.NewItems)
                    {
                        if (si != null)
                            si.ActiveStateChanged += OnItemActivateChanged;
                    }
                }
            }
            if (e.OldItems != null)
            {
                // Old items are unsubscribed for Remove, Replace and Reset when the event provides
                // them.
                if (e.Action == NotifyCollectionChangedAction.Remove
                    || e.Action == NotifyCollectionChangedAction.Replace
                    || e.Action == NotifyCollectionChangedAction.Reset)
                {
                    foreach (SimpleItemVM si in e.OldItems)
                    {
                        if (si != null)
                            si.ActiveStateChanged -= OnItemActivateChanged;
                    }
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // On Reset the event usually has no item lists, so every current item is
                // resubscribed.
                if (Items?.SourceCollection?.Cast<SimpleItemVM>().Count() > 0)
                {
                    foreach (SimpleItemVM si in Items.SourceCollection)
                    {
                        if (si != null)
                        {
                            // Unsubscribing first prevents a second handler on items that were
                            // already subscribed.
                            si.ActiveStateChanged -= OnItemActivateChanged;
                            si.ActiveStateChanged += OnItemActivateChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the breakdown of item filter.
        /// </summary>
        /// <param name="obj">item to filter.</param>
        /// <returns>Whether the item shpuld be visible in this collection.</returns>
        private Boolean SourceListItemVisible(object obj)
        {
            // The visibility flag is checked unless IgnoreItemVisibility is set.
            if (!IgnoreItemVisibility && !SimpleItemVM.IsItemVisible(obj))
                return false;
            // Hides items already shown in the target, unless FilterActiveItemsInSource is false.
            if (FilterActiveItemsInSource && SimpleItemVM.IsItemActive(obj))
                return false;
            if (SourceFilter != null && !SourceFilter(obj as SimpleItemVM))
                return false;
            return true;
        }

        /// <summary>
        /// Get the breakdown of item filter.
        /// </summary>
        /// <param name="obj">item to filter.</param>
        /// <returns>Whether the item shpuld be visible in this collection.</returns>
        private Boolean TargetListItemVisible(Object obj)
        {
            return SimpleItemVM.IsItemActive(obj);
        }

        /// <summary>
        /// Execute when item state toggle is requested.
        /// </summary>
        private void ExecuteToggleItem(Object item)
        {
            SimpleItemVM si = (SimpleItemVM)item;
            // Editable items run their edit command instead of toggling their active flag.
            IRevEditableItemVM ei = si as IRevEditableItemVM;
            if (ei == null)
            {
                si.IsActive = !si.IsActive;
            }
            else if (ei.EditCommand.CanExecute(null))
            {
                ei.EditCommand.Execute(null);
            }
        }

        /// <summary>
        /// Whether an item can be toggled.
        /// </summary>
        private Boolean CanExecuteToggleItem(Object item)
        {
            if (!AllowItemToggle)
                return false;
            if (item == null)
                return false;
            SimpleItemVM si = item as SimpleItemVM;
            if (si == null)
                return false;
            return true;
        }

        /// <summary>
        /// Check item priority list consistency in case of items with empty priority exist.
        /// </summary>
        private void CheckPriorityConsistency()
        {
            if (Items == null)
                return;
            SortDescription sd = new SortDescription("Priority", ListSortDirection.Ascending);
            // Renumbering only happens when the view is sorted ascending by Priority; otherwise
            // priorities are left as they are.
            if (Items.SortDescriptions.IndexOf(sd) == -1)
                return;

            int pos = 0;
            int step = 1;
            // The description is always built ascending, so this descending branch never runs.
            if (sd.Direction == ListSortDirection.Descending)
            {
                pos = Items.Count;
                step = -1;
            }

            // Assigns consecutive priorities 0, 1, 2... in the current view order, removing gaps
            // and duplicates.
            foreach (Object obj in Items)
            {
                SimpleItemVM si = obj as SimpleItemVM;
                if (si.Priority != pos)
                    si.Priority = pos;
                pos = pos + step;
            }
        }
        #endregion Methods
    }
}
