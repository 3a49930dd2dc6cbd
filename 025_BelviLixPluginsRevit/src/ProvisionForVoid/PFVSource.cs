/*
 * Holds two sets of non-empty element strings, kept sorted and free of duplicates by SortedSet,
 * and compares two such holders. The storage settings build one from stored comma lists and join
 * its two collections back into text.
 */
using System;
using System.Collections.Generic;

namespace BelviLix.Plugins.Revit.ProvisionForVoid
{
    public class PFVSource
    {
        public PFVSource()
        {
            strElems = new SortedSet<string>();
            mepElems = new SortedSet<string>();
        }

        /// <summary>
        /// Throws ArgumentException on any null or empty entry; duplicates are dropped, so
        /// ["b","a","b"] becomes {a,b}.
        /// </summary>
        public PFVSource(IEnumerable<string> strElems, IEnumerable<string> mepElems)
        {
            this.strElems = new SortedSet<string>();
            this.mepElems = new SortedSet<string>();

            foreach (string str in strElems)
            {
                if (string.IsNullOrEmpty(str))
                {
                    throw new ArgumentException("Null or empty object in strElems");
                }

                this.strElems.Add(str);
            }

            foreach (string str in mepElems)
            {
                if (string.IsNullOrEmpty(str))
                {
                    throw new ArgumentException("Null or empty object in mepElems");
                }

                this.mepElems.Add(str);
            }
        }

        private SortedSet<string> strElems;
        /// <summary>
        /// Exposes the live set rather than a copy, so additions through this property stay sorted
        /// and deduplicated.
        /// </summary>
        public ICollection<string> StrElems => strElems;

        private SortedSet<string> mepElems;
        public ICollection<string> MepElems => mepElems;

        /// <summary>
        /// Throws ArgumentException when either argument is null instead of treating null as
        /// unequal.
        /// </summary>
        public static bool AreSame(PFVSource o1, PFVSource o2)
        {
            if (o1 == null)
            {
                throw new ArgumentException("o1 is null");
            }

            if (o2 == null)
            {
                throw new ArgumentException("o2 is null");
            }

            if (o1.StrElems.Count != o2.StrElems.Count)
            {
                return false;
            }

            if (o1.MepElems.Count != o2.MepElems.Count)
            {
                return false;
            }

            // Differing counts return false before any copying; otherwise both sets are copied in
            // sorted order and compared position by position, ignoring case, so {A,b} and {a,B}
            // match.
            var strElems1 = new List<string>(o1.StrElems);
            var strElems2 = new List<string>(o2.StrElems);

            for (int index = 0; index < strElems1.Count; index++)
            {
                if (string.Compare(strElems1[index], strElems2[index],
                        System.StringComparison.OrdinalIgnoreCase) != 0)
                {
                    return false;
                }
            }

            var mepElems1 = new List<string>(o1.MepElems);
            var mepElems2 = new List<string>(o2.MepElems);

            for (int index = 0; index < mepElems1.Count; index++)
            {
                if (string.Compare(mepElems1[index], mepElems2[index],
                        System.StringComparison.OrdinalIgnoreCase) != 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
