/*
 * Holds the worksets shown in a combo box and two filters, one for open worksets and one for the
 * user's own. The public constructor chains to the private one for defaults. It then disables the
 * combo box when the list is null or empty, stores the items and the user name, and decides which
 * filter controls are enabled. Setting either filter at once re-marks every item's IsVisible.
 * Openness is judged by an item's IsActive, and ownership by comparing its Text2 with the stored
 * user name.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevWorksetListVM : VMBase
    {
        public CRevWorksetListVM(List<SimpleItemVM> items, string userName) : this()
        {
            if (items == null || items.Count == 0)
            {
                // A null or empty list disables the combo box, but the list is still stored.
                IsEnabled = false;
            }
            WorkSetItems = items;
            // The user name is stored before the enabled states are computed, because the
            // own-count compares against it.
            this.userName = userName;
            SetFilterEnabledStates();
        }

        private CRevWorksetListVM()
        {
            IsEnabled = true;
            // Setting the filters here runs OnFiltersChanged, which returns at once because
            // WorkSetItems is still null.
            OnlyOpenWorksets = false;
            OnlyOwnWorksets = false;
            OpenFilterEnabled = true;
            OwnerFilterEnabled = true;
        }

        /// <summary>
        /// Should ComboBox that contains items should be enabled
        /// </summary>
        public bool IsEnabled
        {
            get { return PropertyValue(() => IsEnabled); }
            set { SetPropertyValue(() => IsEnabled, value); }
        }

        /// <summary>
        /// List of available works sets in Revit
        /// </summary>
        public List<SimpleItemVM> WorkSetItems
        {
            get { return PropertyValue(() => WorkSetItems); }
            set { SetPropertyValue(() => WorkSetItems, value); }
        }

        /// <summary>
        /// Selected Workset id
        /// </summary>
        public long SelectedWsId
        {
            get { return PropertyValue(() => SelectedWsId); }
            set { SetPropertyValue(() => SelectedWsId, value); }
        }

        /// <summary>
        /// Should list be filtered to show only own worksets.
        /// </summary>
        [RestorableProperty]
        public bool OnlyOwnWorksets
        {
            get { return PropertyValue(() => OnlyOwnWorksets); }
            set
            {
                SetPropertyValue(() => OnlyOwnWorksets, value);
                OnFiltersChanged();
            }
        }

        /// <summary>
        /// Should list be filtered to show only open worksets.
        /// </summary>
        [RestorableProperty]
        public bool OnlyOpenWorksets
        {
            get { return PropertyValue(() => OnlyOpenWorksets); }
            set
            {
                SetPropertyValue(() => OnlyOpenWorksets, value);
                OnFiltersChanged();
            }
        }

        /// <summary>
        /// Should own worksets filter be visible.
        /// </summary>
        public bool OwnerFilterEnabled
        {
            get { return PropertyValue(() => OwnerFilterEnabled); }
            set { SetPropertyValue(() => OwnerFilterEnabled, value); }
        }

        /// <summary>
        /// Should open worksets filter be visible.
        /// </summary>
        public bool OpenFilterEnabled
        {
            get { return PropertyValue(() => OpenFilterEnabled); }
            set { SetPropertyValue(() => OpenFilterEnabled, value); }
        }

        /// <summary>
        /// Text3 holds the display text: "name (owner)", or just the name when the owner is null or
        /// empty. For example, "Shared" with owner "u1" gives "Shared (u1)".
        /// </summary>
        public static SimpleItemVM CreateWorksetItem(string name, string owner, int id, bool isOpen)
        {
            SimpleItemVM item = new SimpleItemVM(name, owner, id);
            item.Text3 = (String.IsNullOrEmpty(owner) ? name : String.Format("{0} ({1})", name, owner));
            // Openness is stored in IsActive, which both filters read.
            item.IsActive = isOpen;
            return item;
        }

        /// <summary>
        /// Sets filter controls visibility states based on the work sets list contents.
        /// </summary>
        private void SetFilterEnabledStates()
        {
            // Without a list, both filter controls are disabled.
            if (WorkSetItems == null)
            {
                OpenFilterEnabled = false;
                OwnerFilterEnabled = false;
                return;
            }
            short openCount = 0;
            short ownCount = 0;
            foreach (SimpleItemVM item in WorkSetItems)
            {
                // openCount counts items that are not active.
                if (!item.IsActive)
                {
                    openCount++;
                }
                if (String.Equals(userName, item.Text2))
                {
                    ownCount++;
                }
            }
            // A filter is enabled only when its count is neither zero nor the whole list. For
            // example, 5 items with 2 counted enable it, while 0 or 5 counted disable it.
            OpenFilterEnabled = (openCount > 0 && openCount != WorkSetItems.Count) ? true : false;
            OwnerFilterEnabled = false;
            // Without a user name, the owner filter stays disabled whatever the counts.
            if (!String.IsNullOrEmpty(userName))
            {
                OwnerFilterEnabled = (ownCount > 0 && ownCount != WorkSetItems.Count) ? true : false;
            }
        }

        /// <summary>
        /// Marks work sets as visible / hidden based on current filter selections.
        /// </summary>
        private void OnFiltersChanged()
        {
            if (WorkSetItems == null)
            {
                return;
            }

            foreach (SimpleItemVM item in WorkSetItems)
            {
                // An item stays visible only if it passes every active filter. With both filters
                // on, an inactive item is hidden without checking its owner, and an active item is
                // hidden when its Text2 differs from the user name.
                bool visible = true;
                if (OnlyOpenWorksets && !item.IsActive)
                {
                    visible = false;
                }
                else if (OnlyOwnWorksets && !String.Equals(userName, item.Text2))
                {
                    visible = false;
                }
                item.IsVisible = visible;
            }
        }

        /// <summary>
        /// Set once by the public constructor and compared with each item's Text2.
        /// </summary>
        private string userName;
    }
}
