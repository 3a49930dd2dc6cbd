/*
 * Shows a list of view rows through a ListCollectionView that filters by a case-insensitive name
 * substring and, optionally, by whether the view is on a sheet. All rows are kept in allItems,
 * which the collection view wraps. Changing either filter input refreshes the view and then sets
 * IsShowFilterError when some checked rows are hidden. Checking or unchecking one row copies that
 * state to every visible, selected row. Dispose removes the row callbacks that the constructor
 * attached.
 */
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    public class BendSymbolGridVM : VMBase, IFilterableVM<string>
    {
        List<ViewDataVM> allItems;
        bool selfChange;

        public BendSymbolGridVM(bool isShowOnlyViewsOnSheets, List<ViewDataVM> items)
        {
            allItems = new List<ViewDataVM>();
            // Items is stored before IsShowOnlyViewsOnSheets is set, because that setter calls
            // Items.Refresh and would otherwise meet a null view.
            this.SetPropertyValue(() => this.Items, this.CreateViewLists(items));
            // Going through the setter also runs the first filter pass and sets the initial
            // filter-error flag.
            this.IsShowOnlyViewsOnSheets = isShowOnlyViewsOnSheets;
        }

        #region Properties

        public bool IsShowOnlyViewsOnSheets
        {
            get { return this.PropertyValue(() => this.IsShowOnlyViewsOnSheets); }
            set
            {
                this.SetPropertyValue(() => this.IsShowOnlyViewsOnSheets, value);
                this.Items.Refresh();
                FilterCondition_Changed();
            }
        }

        public bool IsShowFilterError
        {
            get { return this.PropertyValue(() => IsShowFilterError); }
            set { SetPropertyValue(() => IsShowFilterError, value); }
        }

        public ListCollectionView Items
        {
            get { return this.PropertyValue(() => this.Items); }
            private set { this.SetPropertyValue(() => this.Items, value); }
        }

        public virtual string FilterCondition
        {
            get { return this.PropertyValue(() => this.FilterCondition); }
            set
            {
                this.SetPropertyValue(() => this.FilterCondition, value);
                this.Items.Refresh();
                FilterCondition_Changed();
            }
        }

        #endregion

        public IList<ViewDataVM> GetSelectedViews()
        {
            // Reads allItems, not Items, so checked rows that the filter hides are included.
            return allItems.Cast<ViewDataVM>().Where(v => v.IsChecked).ToList();
        }

        public void Dispose()
        {
            if (allItems == null)
                return;

            foreach (ViewDataVM item in allItems)
            {
                item.IsCheckedChanged -= Item_IsCheckedChanged;
            }
        }

        #region Private methods

        ListCollectionView CreateViewLists(List<ViewDataVM> items)
        {
            // A null list yields an empty view with no filter, and allItems stays empty.
            if (items == null)
                return new ListCollectionView(new List<ViewDataVM>());

            if (items.Count > 0)
            {
                foreach (ViewDataVM item in items)
                {
                    item.IsCheckedChanged += Item_IsCheckedChanged;
                    allItems.Add(item);
                }
            }

            // The view wraps allItems itself, so allItems and Items share one underlying list.
            ListCollectionView lst = new ListCollectionView(allItems);
            lst.Filter = new Predicate<object>(Filter);
            return lst;
        }

        bool Filter(object item)
        {
            bool showView = true;
            ViewDataVM viewDataVM = (ViewDataVM)item;
            // With an empty condition only the on-sheet switch applies. Otherwise the name must
            // contain the condition ignoring case, for example "plan" matches "Level 1 Plan", and
            // the on-sheet rule is added when it is switched on.
            if (string.IsNullOrEmpty(this.FilterCondition))
            {
                if (IsShowOnlyViewsOnSheets)
                    showView = viewDataVM.IsViewOnSheet;
                else
                    showView = true;
            }
            else
            {
                bool nameMatch = viewDataVM.Name.IndexOf(this.FilterCondition, StringComparison.OrdinalIgnoreCase) >= 0;

                if (IsShowOnlyViewsOnSheets)
                    showView = nameMatch && viewDataVM.IsViewOnSheet;
                else
                    showView = nameMatch;
            }

            return showView;
        }

        void FilterCondition_Changed()
        {
            // For example, 3 checked rows in total but only 2 visible after filtering sets
            // IsShowFilterError to true.
            int sizeOfAll = allItems.Cast<ViewDataVM>().Where(v => v.IsChecked).Count();
            int sizeOfVisible = Items.Cast<ViewDataVM>().Where(v => v.IsChecked).Count();

            IsShowFilterError = !(sizeOfAll == sizeOfVisible);
        }

        void Item_IsCheckedChanged(ViewDataVM item)
        {
            if (!InUse) return;

            // Setting IsChecked on another row raises that row's callback, which re-enters here.
            // The selfChange flag stops that recursion. Only rows that pass the filter and are
            // selected are updated.
            if (!selfChange)
            {
                selfChange = true;
                foreach (ViewDataVM itemToReCheck in Items)
                {
                    if (itemToReCheck.IsSelected)
                    {
                        itemToReCheck.IsChecked = item.IsChecked;
                    }
                }
                selfChange = false;
            }
        }

        #endregion
    }
}
