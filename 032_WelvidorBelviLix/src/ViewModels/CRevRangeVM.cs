/*
 * Holds a dialog's range choice as a RangeType, kept in step with an integer copy. It also keeps
 * visibility and enable flags for each range and optional item lists per range. SetItemsForRange
 * merges clones of every registered list into one sorted view, tagging each clone with its range.
 * The view's filter shows only the current range's clones. Changing the range raises RangeChanged,
 * enables the list only for Views and Levels, and refreshes the view.
 */
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevRangeVM : VMBase
    {
        /// <summary>
        /// Source lists keyed by range; the bound view is rebuilt from clones of these lists, never
        /// from the lists themselves.
        /// </summary>
        private Dictionary<RangeType, List<SimpleItemVM>> rangeListItems;

        public CRevRangeVM(RangeType ranges)
        {
            rangeListItems = new Dictionary<RangeType, List<SimpleItemVM>>();
            HasRangeListItems = false;
            RangeVisibilities = new Dictionary<RangeType, bool>();
            RangeEnables = new Dictionary<RangeType, bool>();
            Range = RangeType.None;
            // Every defined RangeType value gets an entry, so either dictionary can be indexed by
            // any single value. Visibility follows the flags in ranges, and every range starts
            // enabled.
            foreach (RangeType rt in Enum.GetValues(typeof(RangeType)))
            {
                RangeVisibilities[rt] = ranges.HasFlag(rt);
                RangeEnables[rt] = true;
            }
        }

        [RestorableProperty]
        public RangeType Range
        {
            get { return PropertyValue(() => Range); }
            set
            {
                // Each setter writes the other's value through SetPropertyValue rather than
                // through its setter, so one change raises RangeChanged only once.
                if (Range != value)
                {
                    SetPropertyValue(() => Range, value);
                    SetPropertyValue(() => RangeInt, (int)value);
                    RangeChanged?.Invoke(this, EventArgs.Empty);
                }
                // Runs even when the value is unchanged, so assigning the same range again still
                // refreshes the list view.
                CheckRangeListState();
            }
        }

        public int RangeInt
        {
            get { return PropertyValue(() => RangeInt); }
            set
            {
                // Only integers that a RangeType member defines are accepted; any other integer is
                // ignored, although the list state is still rechecked.
                if (RangeInt != value && Enum.IsDefined(typeof(RangeType), value))
                {
                    SetPropertyValue(() => RangeInt, value);
                    SetPropertyValue(() => Range, (RangeType)value);
                    RangeChanged?.Invoke(this, EventArgs.Empty);
                }
                CheckRangeListState();
            }
        }

        public CRevMultiSelListCollectionView<SimpleItemVM> RangeListItems
        {
            get { return PropertyValue(() => RangeListItems); }
            private set { SetPropertyValue(() => RangeListItems, value); }
        }

        public bool HasRangeListItems
        {
            get { return PropertyValue(() => HasRangeListItems); }
            private set { SetPropertyValue(() => HasRangeListItems, value); }
        }

        public bool RangeListEnabled
        {
            get { return PropertyValue(() => RangeListEnabled); }
            private set { SetPropertyValue(() => RangeListEnabled, value); }
        }

        public Dictionary<RangeType, bool> RangeVisibilities { get; private set; }
        public Dictionary<RangeType, bool> RangeEnables { get; private set; }

        public event EventHandler RangeChanged;

        public void SetVisibleRanges(RangeType ranges)
        {
            foreach (RangeType rt in Enum.GetValues(typeof(RangeType)))
            {
                RangeVisibilities[rt] = ranges.HasFlag(rt);
            }
        }

        /// <summary>
        /// Only the flags present in ranges change; every other entry keeps its previous enable
        /// state.
        /// </summary>
        public void SetEnableStateOfRanges(RangeType ranges, bool enabled)
        {
            foreach (RangeType rt in Enum.GetValues(typeof(RangeType)))
            {
                if (ranges.HasFlag(rt))
                {
                    RangeEnables[rt] = enabled;
                }
            }
        }

        public void SetItemsForRange(RangeType rt, IList<SimpleItemVM> itemList)
        {
            // A null or empty list unregisters the range, so its items disappear from the merged
            // view.
            if (itemList == null || !itemList.Any())
            {
                rangeListItems.Remove(rt);
            }
            else
            {
                List<SimpleItemVM> convertedItemList = itemList.ToList();
                rangeListItems[rt] = convertedItemList;
            }
            //just cloning items & adding roletype (which is need to filter listview)
            List<SimpleItemVM> overallList = new List<SimpleItemVM>();
            foreach (var kvp in rangeListItems)
            {
                kvp.Value.ForEach(
                 si =>
                 {
                     SimpleItemVM clonedItem = si.Clone() as SimpleItemVM;
                     clonedItem.Role = (int)kvp.Key;
                     overallList.Add(clonedItem);
                 });
            }
            RangeListItems = new CRevMultiSelListCollectionView<SimpleItemVM>(overallList);
            RangeListItems.SortDescriptions.Add(new System.ComponentModel.SortDescription("Text1", System.ComponentModel.ListSortDirection.Ascending));

            // The filter reads RangeInt every time it runs, so a range change needs only a
            // Refresh. Example: if Views holds a and b and Levels holds c, the view holds three
            // clones, and while Range is Views it shows only a and b.
            RangeListItems.Filter = o => ((SimpleItemVM)o).Role == RangeInt;
            // True when any range has items, not only the current range.
            HasRangeListItems = overallList.Any();
        }

        private void CheckRangeListState()
        {
            switch (Range)
            {
                case RangeType.Views:
                case RangeType.Levels:
                    RangeListEnabled = true;
                    break;

                default:
                    RangeListEnabled = false;
                    break;
            }
            RangeListItems?.Refresh();
        }
    }
}
