/*
 * Builds a window model around a CRevMultiSelectListVM. listHeader serves as both the list's title
 * and its message, and entries are sorted with CRevSimpleItemByText1Comparer.
 */
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevMultiSelectionWindowVM : WindowVM
    {
        public CRevMultiSelectionWindowVM(string title, string listHeader, List<SimpleItemVM> items)
        {
            if (items == null) throw new ArgumentNullException(nameof(items));
            Title = title;
            ItemList = new CRevMultiSelectListVM(listHeader, items);
            ItemList.Message = listHeader;
            ItemList.Items.CustomSort = new CRevSimpleItemByText1Comparer();
            // set the buttons
            ItemList.CloseOKVisibility = false;
            ItemList.CloseVisibility = false;
        }

        public string Title
        {
            get { return PropertyValue(() => Title); }
            private set { SetPropertyValue(() => Title, value); }
        }

        public CRevMultiSelectListVM ItemList
        {
            get { return PropertyValue(() => ItemList); }
            private set { SetPropertyValue(() => ItemList, value); }
        }
    }
}
