/*
 * Describes one view as a grid row: ids, level and elevation, name, type, template, scale, detail
 * level and whether it is on a sheet. Its checked state reports every change through a single
 * callback. Instances order by SortPriority and then Name. A static comparison orders by level
 * elevation first and falls back to that order.
 */
using Welvidor.WPFAPI.ViewModels;
using System;

namespace Welvidor.BelviLix.ViewModels
{
    public class ViewDataVM : SimpleItemVM, IComparable
    {
        #region Constructors

        public ViewDataVM(long id, string uId, bool isChecked, string associatedLevel, int levelElevation, string name, string type,
                          string template, string viewScale, string detailLevel, bool isViewOnSheet)
            : base(name, id)
        {
            UId = uId;
            IsChecked = isChecked;
            AssociatedLevel = associatedLevel;
            LevelElevation = levelElevation;
            // The name goes to the base constructor and is also kept in this class's own Name
            // property, which filtering and sorting read.
            Name = name;
            Type = type;
            Template = template;
            ViewScale = viewScale;
            DetailLevel = detailLevel;
            IsViewOnSheet = isViewOnSheet;
        }

        #endregion

        #region Properties

        public int SortPriority { get; set; }

        public string UId { get; set; }

        public string AssociatedLevel { get; set; }

        public int LevelElevation { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string Template { get; set; }

        public string ViewScale { get; set; }

        public string DetailLevel { get; set; }

        public bool IsViewOnSheet { get; set; }


        public bool IsChecked
        {
            get { return this.PropertyValue(() => this.IsChecked); }
            set 
            { 
                // The callback runs on every assignment, whatever the old value. During
                // construction it is still null, so the initial value is not reported.
                this.SetPropertyValue(() => this.IsChecked, value);
                
                if (IsCheckedChanged != null)
                    IsCheckedChanged(this);
            }
        }

        /// <summary>
        /// Holds one delegate. Subscribers combine with += and -= through this get/set pair.
        /// </summary>
        public Action<ViewDataVM> IsCheckedChanged
        {
            get;
            set;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A reference to the same object returns 0 and null sorts first. Otherwise only the sign
        /// of the priority difference is used, for example priorities 2 and 5 give -1, and equal
        /// priorities fall back to comparing Name.
        /// </summary>
        public int CompareTo(ViewDataVM other)
        {
            if (this == other)
                return 0;

            if (other == null)
                return 1;

            int prioritiesDiff = SortPriority - other.SortPriority;
            if (prioritiesDiff != 0)
            {
                if (prioritiesDiff > 0)
                    return 1;
                else
                    return -1;
            }

            return Name.CompareTo(other.Name);
        }

        /// <summary>
        /// Lower elevation sorts first, for example 0 before 3000. Equal elevations are ordered by
        /// CompareTo, which means priority and then name.
        /// </summary>
        public static int CompareByLevelElevation(ViewDataVM item1, ViewDataVM item2)
        {
            if (item1.LevelElevation < item2.LevelElevation)
                return -1;

            if (item1.LevelElevation > item2.LevelElevation)
                return 1;

            return item1.CompareTo(item2);
        }

        #endregion
    }
}
