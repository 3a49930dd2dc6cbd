/*
 * Describes a support source entry with its source type, VIP level and supported features.
 * CompareTo sorts entries by SourceType in ascending order, and within one source type by VIPLevel
 * in descending order.
 */
using System;

namespace BrabeRex
{
    public class SHManufacturer : IComparable
    {
        public string CodeGUID;
        public string FileName;
        public SHSourceType SourceType;
        public int VIPLevel;
        public string Account;
        public string Password;
        public bool IsSupportCal;
        public bool IsSupportCheck;

        /// <summary>
        /// Calculation and checking support both default to true.
        /// </summary>
        public SHManufacturer()
        {
            IsSupportCal = true;
            IsSupportCheck = true;
        }

        /// <summary>
        /// A null argument or an object of another type compares as 1, so this instance sorts after
        /// it. For equal source types the VIP comparison is reversed: this=3 and other=1 give
        /// 1.CompareTo(3) = -1, so the higher level sorts first.
        /// </summary>
        public virtual int CompareTo(Object obj)
        {
            if (obj == null)
                return 1;
            SHManufacturer otherSHManufacturer = obj as SHManufacturer;
            if (otherSHManufacturer != null)
            {
                if (otherSHManufacturer.SourceType == SourceType)
                {
                    return otherSHManufacturer.VIPLevel.CompareTo(VIPLevel);
                }
                else
                {
                    return SourceType.CompareTo(otherSHManufacturer.SourceType);
                }
            }
            else
            {
                return 1;
            }
        }
    }
}
