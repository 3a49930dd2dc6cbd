/*
 * Keeps a tri-state "select all" checkbox in step with a list of SimpleItemVM selections.
 * CheckBoxChangedCommand recomputes the header from the items: true when all are checked, false
 * when all are unchecked, null when they differ. AllCheckBoxChangedCommand pushes a definite
 * header value down to every item. Every constructor first runs Init, which supplies the list and
 * both commands. Clone copies each item, so the copy's selections change independently of the
 * original's.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevCheckBoxSelectAllVM : VMBase, ICloneable
    {
        /// <summary>
        /// Backing value of CheckAllBoxes; null stands for the mixed or undetermined state.
        /// </summary>
        private bool? checkAllCB;

        public bool? CheckAllBoxes
        {
            get
            {
                return checkAllCB;
            }
            set
            {
                checkAllCB = value;
                NotifyPropertyChanged("CheckAllBoxes");
            }
        }

        public List<SimpleItemVM> ItemList
        {
            get; set;
        }

        public ICommand CheckBoxChangedCommand { get; set; }

        public ICommand AllCheckBoxChangedCommand { get; set; }

        /// <summary>
        /// With an empty list the header is left at null, because UpdateAllCheckedBox is not
        /// called.
        /// </summary>
        public CRevCheckBoxSelectAllVM()
        {
            List<SimpleItemVM> list = new List<SimpleItemVM>();

            Init(list);
        }

        public CRevCheckBoxSelectAllVM(List<SimpleItemVM> itemList)
        {
            Init(itemList);

            // Derives the header from the items' current selections instead of changing them.
            UpdateAllCheckedBox();
        }

        public CRevCheckBoxSelectAllVM(List<SimpleItemVM> itemList, bool checkOrUncheck)
        {

            Init(itemList);

            // Forces the header and every item to the given state, overriding the items' incoming
            // selections.
            CheckAllItems(checkOrUncheck);
        }

        /// <summary>
        /// Sets all items and the select-all box to the given state.
        /// </summary>
        /// <param name="isChecked">Whether items are checked.</param>
        public void CheckAllItems(bool isChecked)
        {
            CheckAllBoxes = isChecked;

            foreach (var item in ItemList)
            {
                item.IsSelected = isChecked;
            }
        }

        /// <summary>
        /// Creates a copy with cloned items.
        /// </summary>
        public virtual object Clone()
        {
            // The parameterless constructor makes Init create a fresh empty list, so the clone
            // does not share the original's list.
            CRevCheckBoxSelectAllVM clone = new CRevCheckBoxSelectAllVM();

            foreach (var item in ItemList)
            {
                clone.ItemList.Add(item.Clone() as SimpleItemVM);

            }
            // Recomputed from the copied items rather than copied, so the header matches them.
            clone.UpdateAllCheckedBox();

            return clone;
        }

        /// <summary>
        /// Updates the select-all box from the item states (null when mixed).
        /// </summary>
        public void UpdateAllCheckedBox()
        {
            // Seeded from the first item; later items only check for disagreement. Example: [true,
            // true, false] gives true, stays true, then hits false and sets null. For an empty
            // list the header ends as null.
            bool? allChecked = null;
            foreach (SimpleItemVM item in ItemList)
            {
                if (allChecked == null)
                {
                    allChecked = item.IsSelected;
                }
                else
                {
                    if (allChecked.Value == true && item.IsSelected == false)
                    {
                        CheckAllBoxes = null;
                        return;
                    }

                    if (allChecked.Value == false && item.IsSelected == true)
                    {
                        CheckAllBoxes = null;
                        return;
                    }
                }
            }
            // Reached only when no item disagreed with the first.
            CheckAllBoxes = allChecked;
        }

        private void Init(List<SimpleItemVM> itemList)
        {

            // A null list is replaced by an empty one, so the loops in this class need no null
            // checks.
            if(itemList == null)
            {
                /// List of all element details.
                ItemList = new List<SimpleItemVM>();

            }
            else
            {
                /// List of all element details.
                ItemList = itemList;
            }

            // Both commands ignore their parameter.
            CheckBoxChangedCommand = new RelayCommand(p => UpdateAllCheckedBox());
            AllCheckBoxChangedCommand = new RelayCommand(p => CheckAllItemsChanged());
        }


        /// <summary>
        /// Applies the select-all box state to all items.
        /// </summary>
        private void CheckAllItemsChanged()
        {
            // In the mixed state nothing is applied to the items.
            if (CheckAllBoxes.HasValue)
                CheckAllItems(CheckAllBoxes.Value);
        }
    }
}
