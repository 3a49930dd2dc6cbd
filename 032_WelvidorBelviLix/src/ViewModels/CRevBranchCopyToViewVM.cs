/*
 * Keeps a filtered copy of a list of views for a window. ShowViews holds clones of the entries in
 * Views whose Text2 matches the selected view type's Id and whose Text1 contains the search text,
 * ignoring case. The setters of SearchKey and SelectedViewTypeItem each rebuild ShowViews from
 * scratch, using the other property's current value. The constructor must set Views and ShowViews
 * before it picks the first view type, because that setter reads both.
 */
using System;
using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevBranchCopyToViewVM : WindowVM
    {
        public List<SimpleItemVM> Views { get; set; }
        public List<SimpleItemVM> ShowViews
        {
            get => PropertyValue(() => ShowViews);
            set => SetPropertyValue(() => ShowViews, value);
        }

        public string SearchKey
        {
            get => PropertyValue(() => SearchKey);
            set
            {
                SetPropertyValue(() => SearchKey, value);

                // Empties the list that is currently assigned before a new list is built and
                // assigned below.
                ShowViews.Clear();

                List<SimpleItemVM> showViews = new List<SimpleItemVM>();
                foreach (var item in Views)
                {
                    // Text2 holds the view-type id as a string, so entries of any other type are
                    // skipped.
                    if (item.Text2 != SelectedViewTypeItem.Id.ToString()) continue;

                    if (item.Text1.IndexOf(SearchKey, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        showViews.Add(item.Clone() as SimpleItemVM);
                    }
                }

                ShowViews = showViews;
            }
        }

        public List<SimpleItemVM> ViewTypes { get; set; }
        public SimpleItemVM SelectedViewTypeItem
        {
            get => PropertyValue(() => SelectedViewTypeItem);
            set
            {
                SetPropertyValue(() => SelectedViewTypeItem, value);

                // Null or empty search text lets every entry of the selected type through. For
                // example, with SearchKey "" and type Id 3, every item whose Text2 is "3" is
                // cloned into ShowViews.
                bool searchKeyIsNullOrEmpty = string.IsNullOrEmpty(SearchKey);
                ShowViews.Clear();

                List<SimpleItemVM> showViews = new List<SimpleItemVM>();
                foreach (var item in Views)
                {
                    if (item.Text2 != SelectedViewTypeItem.Id.ToString()) continue;

                    if (searchKeyIsNullOrEmpty || item.Text1.IndexOf(SearchKey, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        showViews.Add(item.Clone() as SimpleItemVM);
                    }
                }

                ShowViews = showViews;
            }
        }

        public CRevBranchCopyToViewVM(List<SimpleItemVM> views, List<SimpleItemVM> viewTypes)
        {
            Views = views;
            ShowViews = new List<SimpleItemVM>();
            ViewTypes = viewTypes;
            // ViewTypes must hold at least one entry, and this assignment runs the filter in the
            // setter.
            SelectedViewTypeItem = ViewTypes[0];
        }
    }
}
