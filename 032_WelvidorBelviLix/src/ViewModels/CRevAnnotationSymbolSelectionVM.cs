using Welvidor.WPFAPI.ViewModels;

using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Welvidor.BelviLix.ViewModels
{

    /// <summary>
    /// ViewModel for ModalDlgBase contained dialog with simple items
    /// </summary>
    public class CRevAnnotationSymbolSelectionVM : ModalDlgVM
    {
        /// <summary>
        /// Constructs dialgo containing simple items. <see cref="SimpleItemVM"/>
        /// </summary>
        /// <param name="title">Title of dialog</param>
        /// <param name="items">Items to view</param>
        /// <param name="activeChangedAction">Action to be targeted after item selectio changed</param>
        public CRevAnnotationSymbolSelectionVM(string title, List<SimpleItemVM> items, Action<SimpleItemVM> activeChangedAction)
        {
            this.Tittle = title;
            // The container wraps the given list; the callback fires when its active item changes.
            this.Items = new CRevSimpleItemContainerVM(items, activeChangedAction);
            // Sorting by Text1 has to come first, so that item 0 below is the alphabetically first
            // symbol and not the first in the list.
            this.Items.ItemsView.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));
            // With an empty list there is nothing to preselect, and SelectedItem stays unset.
            if(Items.ItemsView.Count != 0)
            { 
                SimpleItemVM item = Items.ItemsView.GetItemAt(0) as SimpleItemVM;
                this.SelectedItem = item;
            } 
        }

        /// <summary>
        ///The value of Items. <see cref="CRevSimpleItemContainerVM"/>
        /// </summary>
        public CRevSimpleItemContainerVM Items
        {
            get { return PropertyValue(() => Items); }
            set { SetPropertyValue(() => Items, value); }
        }

        /// <summary>
        /// The value of SelectedItem. <see cref="SimpleItemVM"/>
        /// </summary>
        public SimpleItemVM SelectedItem
        {
            get { return PropertyValue(() => SelectedItem); }
            set { SetPropertyValue(() => SelectedItem, value); }
        }

    }
}
