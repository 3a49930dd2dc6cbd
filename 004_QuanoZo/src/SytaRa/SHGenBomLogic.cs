/*
 * Comparers used to order BOM values. Strings are compared either case-insensitively in the chosen
 * direction or by length first. Doubles are compared with a 0.001 tolerance in the chosen
 * direction.
 */
using BrabeRex;
using System;
using System.Collections.Generic;

namespace SytaRa
{
    /// <summary>
    ///    /*精确比较*/
    /// </summary>
    internal class StrSortComparer : IComparer<string>
    {
        private SortOP m_op;
        public StrSortComparer(SortOP op)
        {
            m_op = op;
        }
        /// <summary>
        /// Uses a case-insensitive culture compare. For Up, "abc" against "ABD" is negative, so
        /// "abc" sorts first; any other op negates the result and reverses that order.
        /// </summary>
        public virtual int Compare(string x, string y)
        {
            int n;
            var result = string.Compare(x, y, true);
            if (m_op == SortOP.Up)
            {
                n = result;
            }
            else
            {
                n = 0 - result;
            }
            return n;
        }

    }
    internal class DoubleSortComparer : IComparer<double>
    {
        private SortOP m_op;
        private double m_tol;
        public DoubleSortComparer(SortOP op)
        {
            m_op = op;
            m_tol = 0.001;
        }

        /// <summary>
        /// Values within 0.001 of each other compare equal, so 1.0004 and 1.0 give 0. For Up, 2.0
        /// against 3.0 returns 1, so 2.0 sorts after 3.0; the other op gives -1 for the same pair.
        /// </summary>
        public virtual int Compare(double x, double y)
        {
            int n;
            if (m_op == SortOP.Up)
            {
                if (Math.Abs(x - y) < m_tol)//几乎相等
                    n = 0;
                else if (x < y)
                    n = 1;
                else
                    n = -1;
            }
            else
            {
                if (Math.Abs(x - y) < m_tol)
                    n = 0;
                else if (x > y)
                    n = 1;
                else
                    n = -1;

            }
            return n;
        }
    }
    /// <summary>
    /// 长度排序和字符串排序
    /// </summary>
    internal class StrSortByLengthComparer : IComparer<string>
    {
        /// <summary>
        /// The shorter string comes first, and strings of equal length fall back to a
        /// case-insensitive compare. For example, "B9" sorts before "B10" because it is shorter,
        /// while "b10" and "B11" are ordered by the compare.
        /// </summary>
        public virtual int Compare(string x, string y)
        {
            int n;
            if (x.Length < y.Length)
                n = -1;
            else if (x.Length > y.Length)
                n = 1;
            else//如果长度相等，则根据字符串排序
            {
                n = String.Compare(x, y, true);
            }
            return n;
        }
    }

    public partial class SHGenBOMLogic
    {
    }
}
