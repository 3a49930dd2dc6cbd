/*
 * Presents a list of SimpleItemVM checkboxes through a ListCollectionView and can check or uncheck
 * all of them. A clone gets its own list but holds the same item objects.
 */
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevMultipleCheckBoxesVM : VMBase, ICloneable
    {
        public ListCollectionView ItemsView { get; set; }

        public CRevMultipleCheckBoxesVM(List<SimpleItemVM> itemList)
        {
            // Create ItemsView.
            ItemsView = new ListCollectionView(itemList);
        }

        public void CheckAll(bool checkOrUncheck)
        {
            // Iterates the view rather than the source list, so items come out in the view's
            // order.
            foreach (SimpleItemVM item in ItemsView)
            {
                item.IsSelected = checkOrUncheck;
            }
        }

        /// <summary>
        /// Creates a copy that shares the same items.
        /// </summary>
        public virtual object Clone()
        {
            // The new list holds the same item instances, so a selection change in either copy
            // shows in both.
            CRevMultipleCheckBoxesVM clone = new CRevMultipleCheckBoxesVM(ItemsView.Cast<SimpleItemVM>().ToList());
            return clone;
        }
    }
}
