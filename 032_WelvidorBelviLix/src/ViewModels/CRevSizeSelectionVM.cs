/*
 * Offers a size choice either as one list of items, such as diameters, or as a width list plus a
 * height list, and reports the pick through SizeSelected or DimensionSelected. Each list setter
 * hooks the view's CurrentChanged. When built from parallel width and height strings, the height
 * view is filtered to heights sharing a row with the current width. A width change refreshes that
 * filter and re-picks a height, and a height change raises DimensionSelected with both values.
 * SetSelectedSize and ResetSelections move the same views from code, so they raise the same
 * events.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevSizeSelectionVM : VMBase
    {
        public CRevSizeSelectionVM()
            : base()
        {
            ShowWidthsAndHeights = false;
            WidthIsLength = false;
        }

        public CRevSizeSelectionVM(ListCollectionView sizeList)
            : this()
        {
            if (sizeList == null)
            {
                throw new ArgumentNullException("sizeList");
            }
            SizeList = sizeList;
        }

        public CRevSizeSelectionVM(ListCollectionView widths, ListCollectionView heights)
        {
            if (widths == null)
            {
                throw new ArgumentNullException("widths");
            }
            else if (heights == null)
            {
                throw new ArgumentNullException("heights");
            }
            ShowWidthsAndHeights = true;
            WidthList = widths;
            HeightList = heights;
        }

        /// <summary>
        /// The two lists are read as parallel rows, widths[i] paired with heights[i]; duplicates
        /// are collapsed only in the displayed views, not in widthItems and heightItems, which the
        /// height filter searches.
        /// </summary>
        public CRevSizeSelectionVM(List<string> widths, List<string> heights)
        {
            if (widths == null)
            {
                throw new ArgumentNullException("widths");
            }
            else if (heights == null)
            {
                throw new ArgumentNullException("heights");
            }
            // The raw lists are stored before HeightList is assigned, because assigning it
            // installs the filter, which needs ExclusiveDimensions to be true; WidthList is
            // assigned before HeightList so the filter can read the current width.
            heightItems = heights;
            widthItems = widths;
            ShowWidthsAndHeights = true;
            WidthList = new ListCollectionView(new List<string>(widths.Distinct()));
            HeightList = new ListCollectionView(new List<string>(heights.Distinct()));
            // Only the width view gets natural ordering; heights keep first-appearance order from
            // Distinct.
            WidthList.CustomSort = new NaturalStringOrderComparer();
        }

        public CRevSizeSelectionVM(List<string> diameters)
            : this()
        {
            if (diameters == null)
            {
                throw new ArgumentNullException("diameters");
            }
            // Each diameter is wrapped as a SimpleItemVM with the string in Text1, the field
            // SetSelectedSize matches on.
            var diameterItems = diameters.Select(d => new SimpleItemVM() { Text1 = d }).ToList();
            SizeList = new ListCollectionView(diameterItems);
        }

        public event Action<SimpleItemVM> SizeSelected;
        public event Action<string, string> DimensionSelected;


        #region Properties

        public ListCollectionView HeightList
        {
            get { return PropertyValue<ListCollectionView>(); }
            // The old view's handler is detached before the new one is attached, so a replaced
            // view raises nothing here; value must not be null. The filter runs again on every
            // Refresh.
            set
            {
                if (HeightList != null)
                {
                    HeightList.CurrentChanged -= HeightListCurrentChanged;
                }
                value.CurrentChanged += HeightListCurrentChanged;
                value.Filter = (o) => { return HeightListItemVisible(o); };
                SetPropertyValue(value);
            }
        }

        public ListCollectionView SizeList
        {
            get { return PropertyValue<ListCollectionView>(); }
            set
            {
                if (SizeList != null)
                {
                    SizeList.CurrentChanged -= SizeListCurrentChanged;
                }
                value.CurrentChanged += SizeListCurrentChanged;
                SetPropertyValue(value);
            }
        }

        public ListCollectionView WidthList
        {
            get { return PropertyValue<ListCollectionView>(); }
            set
            {
                if (WidthList != null)
                {
                    WidthList.CurrentChanged -= WidthListCurrentChanged;
                }
                value.CurrentChanged += WidthListCurrentChanged;
                SetPropertyValue(value);
            }
        }

        public bool ShowWidthsAndHeights
        {
            get { return PropertyValue<bool>(); }
            set
            {
                SetPropertyValue(value);
            }
        }

        public bool WidthIsLength
        {
            get { return PropertyValue<bool>(); }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// True only after the two-string-list constructor; otherwise every non-null height passes
        /// the filter.
        /// </summary>
        private bool ExclusiveDimensions
        {
            get
            {
                if (widthItems == null || heightItems == null)
                {
                    return false;
                }
                return true;
            }
        }
        private List<string> widthItems;
        private List<string> heightItems;

        #endregion

        /// <summary>
        /// If the item passed to MoveCurrentTo isn't in the view, the position leaves the first
        /// entry, so MoveCurrentToFirst raises CurrentChanged even when the first entry was already
        /// current.
        /// </summary>
        public void ResetSelections()
        {
            if (SizeList != null)
            {
                SizeList.MoveCurrentTo(new SimpleItemVM());
                SizeList.MoveCurrentToFirst();
            }
            if (WidthList != null)
            {
                WidthList.MoveCurrentTo(string.Empty);
                WidthList.MoveCurrentToFirst();
            }
            if (HeightList != null)
            {
                HeightList.MoveCurrentTo(string.Empty);
                HeightList.MoveCurrentToFirst();
            }
        }

        /// <summary>
        /// With no second dimension, dimension1 is matched on Text1 in SizeList, and no match
        /// passes null to MoveCurrentTo. With two, an unmatched value keeps the current item, or
        /// the first item if none is current. A width change refreshes the height filter before the
        /// height lookup runs.
        /// </summary>
        public void SetSelectedSize(string dimension1, string dimension2)
        {
            if (string.IsNullOrEmpty(dimension1))
            {
                throw new ArgumentException("null/empty value", "dimension1");
            }
            if (string.IsNullOrEmpty(dimension2))
            {
                // Single dimension -> SizeList must be active.
                if (SizeList != null)
                {
                    var selectItem = SizeList.Cast<SimpleItemVM>().
                        Where(si => si.Text1 == dimension1).
                        FirstOrDefault();
                    SizeList.MoveCurrentTo(selectItem);
                }
                return;
            }
            // Two dimensions -> WidthList and HeightList must be active.
            if (WidthList != null && HeightList != null)
            {
                var widthItem = WidthList.Cast<string>().Where(w => w == dimension1).FirstOrDefault();
                WidthList.MoveCurrentTo(widthItem ?? WidthList.CurrentItem ?? WidthList.GetItemAt(0));

                var heightItem = HeightList.Cast<string>().Where(h => h == dimension2).FirstOrDefault();
                HeightList.MoveCurrentTo(heightItem ?? HeightList.CurrentItem ?? HeightList.GetItemAt(0));
            }
        }

        #region Events

        /// <summary>
        /// Example: widthItems ["10","10","20"], heightItems ["5","8","5"], width "10" current.
        /// IndexOf gives 0 and heightItems[0] is "5", so "5" passes. For "8" the search continues
        /// at index 1, where it matches. With width "20" only "5" passes.
        /// </summary>
        private bool HeightListItemVisible(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            else if (!ExclusiveDimensions)
            {
                return true;
            }
            if (WidthList == null || WidthList.CurrentItem == null)
            {
                return false;
            }
            // Search for the possible indices to support multiple rows.
            int index1 = widthItems.IndexOf(WidthList.CurrentItem.ToString());
            while (index1 >= 0)
            {
                if (string.Equals(heightItems[index1], obj.ToString()))
                {
                    return true;
                }
                index1 = widthItems.IndexOf(WidthList.CurrentItem.ToString(), index1 + 1);
            }
            return false;
        }

        /// <summary>
        /// Items must be SimpleItemVM for the cast; a move to no item raises nothing.
        /// </summary>
        private void SizeListCurrentChanged(object sender, EventArgs e)
        {
            if (SizeSelected != null && SizeList.CurrentItem != null)
            {
                SizeSelected((SimpleItemVM)SizeList.CurrentItem);
            }
        }

        /// <summary>
        /// Refresh re-runs HeightListItemVisible for the new width. The old height stays if still
        /// allowed; otherwise the first visible height is taken, and that move reaches
        /// HeightListCurrentChanged.
        /// </summary>
        private void WidthListCurrentChanged(object sender, EventArgs e)
        {
            if (HeightList == null)
            {
                return;
            }
            var prevSelection = HeightList.CurrentItem;
            HeightList.Refresh();
            if (prevSelection != null && HeightList.PassesFilter(prevSelection))
            {
                HeightList.MoveCurrentTo(prevSelection);
            }
            else
            {
                HeightList.MoveCurrentToFirst();
            }
        }

        private void HeightListCurrentChanged(object sender, EventArgs e)
        {
            OnDimensionsChanged();
        }

        /// <summary>
        /// DimensionSelected gets width first, then height, only when both lists have a current
        /// item.
        /// </summary>
        private void OnDimensionsChanged()
        {
            if (HeightList == null || WidthList == null)
            {
                return;
            }
            if (DimensionSelected != null && HeightList.CurrentItem != null && WidthList.CurrentItem != null)
            {
                DimensionSelected(WidthList.CurrentItem.ToString(), HeightList.CurrentItem.ToString());
            }
        }

        #endregion
    }
}
