/*
 * Comparers and an equality comparer for sorting and deduplicating single lines and lists of them.
 * SHSingleLineSortComparer puts Middle lines first, then higher top floor, then smaller side
 * value. The left-bottom comparer puts vertical lines before horizontal ones and orders them by
 * start X, then start Z. The solution comparer ranks lists by truncated total length, then segment
 * count. SHSingleLineDistinct sorts a list with the left-bottom comparer before hashing it.
 */
using System;
using System.Collections.Generic;

namespace BrabeRex
{
    public class SHSingleLineSortComparer : IComparer<SHSingleLine>
    {
        public virtual int Compare(SHSingleLine line1, SHSingleLine line2)
        {
            if (line1 == null || line2 == null) return 0;

            // When both lines are Middle they compare as equal.
            if (line1.m_lineSide == SHSingleLineSide.Middle)
            {
                return line2.m_lineSide == SHSingleLineSide.Middle ? 0 : -1;
            }

            if (line2.m_lineSide == SHSingleLineSide.Middle)
            {
                return 1;
            }

            // MaxFloor is -1 for a line with no floors, so such lines sort after any line with a
            // floor of 0 or more.
            if (line1.MaxFloor > line2.MaxFloor)
            {
                return -1;
            }
            else if (line1.MaxFloor < line2.MaxFloor)
            {
                return 1;
            }

            // Compares the numeric values of SHSingleLineSide, so the smaller value sorts first.
            if (line1.m_lineSide < line2.m_lineSide)
            {
                return -1;
            }
            else if (line1.m_lineSide > line2.m_lineSide)
            {
                return 1;
            }

            return 0;
        }
    }

    public class SHSingleLineLeftBottomg2RightTopSortComparer : IComparer<SHSingleLine>
    {
        public virtual int Compare(SHSingleLine line1, SHSingleLine line2)
        {
            if (line1 == null || line2 == null) return 0;

            if (line1.IsVertical != line2.IsVertical)
            {
                // For a mixed pair this gives -1 when line1 is vertical, flipped to 1 when it is
                // horizontal, so vertical lines come first.
                int result = -1;
                if (!line1.IsVertical)
                {
                    result = -result;
                }
                return result;
            }

            // Vertical lines are ordered by start X; equal start X values compare as equal.
            if (line1.IsVertical)
            {
                if (line1.m_startPt.X < line2.m_startPt.X)
                {
                    return -1;
                }
                else if (line1.m_startPt.X == line2.m_startPt.X)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }

            if (!line1.IsVertical)
            {
                // Uses exact double equality, not IsVertical's tolerance, so start X values of 1.0
                // and 1.00001 are ordered by X, not by Z.
                if (line1.m_startPt.X < line2.m_startPt.X)
                {
                    return -1;
                }
                else if (line1.m_startPt.X == line2.m_startPt.X)
                {
                    if (line1.m_startPt.Z < line2.m_startPt.Z)
                    {
                        return -1;
                    }
                    else if (line1.m_startPt.Z == line2.m_startPt.Z)
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }

            return 0;
        }
    }

    public class SHSingleLineSolutionSortComparer : IComparer<List<SHSingleLine>>
    {
        public virtual int Compare(List<SHSingleLine> solution1, List<SHSingleLine> solution2)
        {
            if (solution1 == null || solution2 == null) return 0;

            int length1 = 0, length2 = 0, segmentNum1 = 0, segmentNum2 = 0;

            foreach (SHSingleLine item in solution1)
            {
                // The running sum is truncated after each segment, so lengths of 1.6 and 1.6 give
                // 1, then (int)2.6 = 2, not 3.
                length1 = (int)(item.Length + length1);
                segmentNum1++;
            }

            foreach (SHSingleLine item in solution2)
            {
                length2 = (int)(item.Length + length2);
                segmentNum2++;
            }

            if (length1 < length2)
            {
                return -1;
            }
            else if (length1 > length2)
            {
                return 1;
            }
            else
            {
                // Equal truncated totals fall back to fewer segments first.
                if (segmentNum1 < segmentNum2)
                {
                    return -1;
                }
                else if (segmentNum1 > segmentNum2)
                {
                    return 1;
                }
            }

            return 0;
        }
    }

    public class SHSingleLineDistinct : IEqualityComparer<List<SHSingleLine>>
    {
        public virtual bool Equals(List<SHSingleLine> solution1, List<SHSingleLine> solution2)
        {
            // Every pair counts as equal here, so which lists Distinct treats as duplicates rests
            // on their hash codes.
            return true;
        }

        public virtual int GetHashCode(List<SHSingleLine> solution)
        {
            // Sorts the caller's list in place, so hashing also reorders it.
            solution.Sort(new SHSingleLineLeftBottomg2RightTopSortComparer());
            string str = "";
            foreach (SHSingleLine item in solution)
            {
                // The key is each line's pipe data count in sorted order, concatenated: counts 1,
                // 12 and 2 give "1122", the same as counts 11, 2 and 2.
                int prdEid = item.m_pipeDatas.Count;
                str = str + prdEid.ToString();
            }
            return str.GetHashCode();
        }
    }
}
