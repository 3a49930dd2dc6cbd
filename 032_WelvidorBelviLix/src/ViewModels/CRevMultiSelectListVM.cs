/*
 * Presents a list of SimpleItemVM entries in a modal dialog through a multi-selection collection
 * view with text filtering. Setting FilterCondition passes the text to every source item and then
 * refreshes the view. The view's filter asks SimpleItemVM.IsItemVisible about each item. Both
 * close buttons start visible.
 */
using System.Collections.Generic;

using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevMultiSelectListVM : ModalDlgVM, IRevMultiSelectionListVM, IFilterableVM<string>
    {
        public CRevMultiSelectListVM(string title, List<SimpleItemVM> items)
        {
            Items = new CRevMultiSelListCollectionView<SimpleItemVM>(items);
            var selectedItems = SelectedItems;
            Tittle = title;
            // The filter keeps no text of its own; each item's visibility comes from the state
            // that ApplyFilter left on that item.
            Items.Filter = item => SimpleItemVM.IsItemVisible(item);
            // set the buttons
            CloseOKVisibility = true;
            CloseVisibility = true;
        }

        public CRevMultiSelListCollectionView<SimpleItemVM> Items
        {
            get { return PropertyValue(() => Items); }
            private set { SetPropertyValue(() => Items, value); }
        }

        /// <summary>
        /// Each read returns a fresh copy, so changing the returned list does not change the
        /// selection in the view.
        /// </summary>
        public List<SimpleItemVM> SelectedItems => new List<SimpleItemVM>(Items.SelectedItems);
        public virtual string FilterCondition
        {
            get => PropertyValue(() => FilterCondition);
            set
            {
                SetPropertyValue(() => FilterCondition, value);
                foreach (var item in Items.SourceCollection)
                {
                    if (item is SimpleItemVM simpleItem)
                    {
                        simpleItem.ApplyFilter(value);
                    }
                }
                // Refresh has to follow the loop: the loop only changes state on the items, and
                // the view runs its filter again only when it is refreshed.
                Items.Refresh();
            }
        }

        public bool CloseOKVisibility
        {
            get { return PropertyValue(() => CloseOKVisibility); }
            set { SetPropertyValue(() => CloseOKVisibility, value); }
        }

        public bool CloseVisibility
        {
            get { return PropertyValue(() => CloseVisibility); }
            set { SetPropertyValue(() => CloseVisibility, value); }
        }
    }
}
