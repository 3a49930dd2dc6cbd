/*
 * Represents two angles, rounded to one decimal place, as a list item whose two text columns show
 * the values. Equality and hashing compare those texts, so pairs that round to the same values
 * count as equal. Ordering is descending by the first angle, then by the second. Each pair can
 * carry further pairs, which Clone copies deeply.
 */
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.ViewModels
{

    /// <summary>
    /// View model for AnglePairItemVM
    /// </summary>
    public class AnglePairItemVM : SimpleItemVM, IEquatable<AnglePairItemVM>, IComparable<AnglePairItemVM>
    {
        /// <summary>
        /// Constructor for AnglePairItemVM
        /// </summary>
        /// <param name="angle1"></param>
        /// <param name="angle2"></param>
        /// <param name="index"></param>
        /// <param name="isVisible"></param>
        public AnglePairItemVM(double angle1, double angle2, int index, bool isVisible)
        {
            // Math.Round's default midpoint mode rounds to even, so 12.25 becomes 12.2. Every
            // comparison below uses these rounded values.
            Angle1 = Math.Round(angle1,1);
            Angle2 = Math.Round(angle2,1);

            // ToString uses the current culture, so the texts, and with them Equals and
            // GetHashCode, depend on its decimal separator.
            Text1 = Angle1.ToString();
            Text2 = Angle2.ToString();
            RouteIndex = index;

            SecondaryAngleList = new List<AnglePairItemVM>();
            IsVisible = isVisible;
        }

        /// <summary>
        /// Index
        /// </summary>
        public int RouteIndex { get; private set; }

        /// <summary>
        /// Primary angle
        /// </summary>
        public double Angle1 { get; private set; }

        /// <summary>
        /// Secondary angle
        /// </summary>
        public double Angle2 { get; private set; }

        /// <summary>
        /// List of secondary angles
        /// </summary>
        public List<AnglePairItemVM> SecondaryAngleList { get; private set; }

        /// <summary>
        /// CompareTo
        /// </summary>
        /// <param name="pair"></param>
        /// <returns></returns>
        public virtual int CompareTo(AnglePairItemVM pair)
        {
            // Equal texts give 0 before any angle is compared.
            if (this.Equals(pair))
            {
                return 0;
            }
            else if (Angle1 == pair.Angle1)
            {
                // On the same first angle, the larger second angle sorts first, so (10,7) precedes
                // (10,5).
                if (Angle2 < pair.Angle2)
                {
                    return 1;
                }
                return -1;
            }
            else if (Angle1 < pair.Angle1)
            {
                // The larger first angle sorts first: comparing (10,5) with (20,5) returns 1,
                // which places (20,5) ahead.
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="pair"></param>
        /// <returns></returns>
        public override bool Equals(object pair)
        {
            AnglePairItemVM itm = pair as AnglePairItemVM;
            // Null or any non-pair argument yields false.
            return itm != null && this.Equals(itm);
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Built from the same texts that Equals compares, so equal pairs hash alike.
            string st = this.Text1 + this.Text2;
            return st.GetHashCode();
        }

        /// <summary>
        /// Equals impl
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Equals(AnglePairItemVM item)
        {
            if (item == null)
            {
                return false;
            }
            if (Text1 == item.Text1 && Text2 == item.Text2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            AnglePairItemVM itm = new AnglePairItemVM(this.Angle1, this.Angle2, this.RouteIndex, this.IsVisible);
            // Each secondary pair is cloned recursively, so the copy shares neither the list nor
            // its items with this one.
            itm.SecondaryAngleList = new List<AnglePairItemVM>(this.SecondaryAngleList.Select(c => (AnglePairItemVM)c.Clone()).ToList());
            this.CloneTo(itm);
            return itm;
        }
    }
}
