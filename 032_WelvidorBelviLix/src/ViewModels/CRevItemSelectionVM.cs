/*
 * Shows a filterable item list in a modal dialog and lets the user pick one. Assigning Items
 * attaches a filter that checks the item text against FilterCondition and then AdditionalFilter.
 * Changing FilterCondition refreshes the view, and loading the window clears it, so Items must be
 * set before either happens.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevItemSelectionVM :
        ModalDlgVM, IFilterableVM<string>
    {
        #region Properties
        public Predicate<Object> AdditionalFilter
        { get; set; }

        public ListCollectionView AvailCategoryList
        {
            get => PropertyValue(() => AvailCategoryList);
            set => SetPropertyValue(() => AvailCategoryList, value);
        }

        public Boolean CloseOKVisibility
        {
            get => PropertyValue(() => CloseOKVisibility);
            set => SetPropertyValue(() => CloseOKVisibility, value);
        }

        public Boolean CloseVisibility
        {
            get => PropertyValue(() => CloseVisibility);
            set => SetPropertyValue(() => CloseVisibility, value);
        }

        public ListCollectionView Items
        {
            get => PropertyValue(() => Items);
            set
            {
                SetPropertyValue(() => Items, value);
                // The closure reads FilterCondition and AdditionalFilter each time it runs, so
                // later changes to them apply on the next Refresh.
                value.Filter = (obj) =>
                {
                    if (obj == null)
                        return false;
                    Boolean ret = true;
                    // Some filter defined?
                    if (!String.IsNullOrEmpty(FilterCondition))
                    {
                        var si = obj as SimpleItemVM;
                        // The match ignores case and checks both texts: with condition "ab", Text1
                        // "xAB" or Text2 "Abc" is enough.
                        ret = si.Text1.ToLower().Contains(FilterCondition.ToLower());
                        ret |= si.Text2.ToLower().Contains(FilterCondition.ToLower());
                    }
                    // AdditionalFilter is consulted only for items that already passed the text
                    // match.
                    if (ret && AdditionalFilter != null) // Additional filter?
                        ret = AdditionalFilter(obj);
                    return ret;
                };
            }
        }

        public virtual String FilterCondition
        {
            get => PropertyValue(() => FilterCondition);
            set
            {
                SetPropertyValue(() => FilterCondition, value);
                // Refresh re-runs the filter over the view.
                Items.Refresh();
            }
        }
        #endregion Properties

        public override void OnWindowLoaded()
        {
            // An empty condition skips the text test, so only AdditionalFilter limits the items.
            FilterCondition = String.Empty;
            base.OnWindowLoaded();
        }

        protected override bool CanExecuteOKCloseCOmmand()
        {
            // OK stays disabled for a missing or empty view, and otherwise needs a current item.
            if (Items == null || Items.Count == 0)
                return false;
            return (Items.CurrentItem != null);
        }
    }
}
