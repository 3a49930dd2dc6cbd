/*
 * Orders merged lines by the Z of their line's start point, highest first; equal Z, or either
 * argument null, compares as equal.
 */
using System.Collections.Generic;

namespace BrabeRex
{
    public class SHMergedSingleLineSortComparer : IComparer<SHMergedSingleLine>
    {
        public virtual int Compare(SHMergedSingleLine line1, SHMergedSingleLine line2)
        {
            if (line1 == null || line2 == null) return 0;

            // Returning -1 for the larger Z is what makes the order descending.
            if (line1.m_shLine.m_startPt.Z > line2.m_shLine.m_startPt.Z)
            {
                return -1;
            }
            else if (line1.m_shLine.m_startPt.Z < line2.m_shLine.m_startPt.Z)
            {
                return 1;
            }

            return 0;
        }
    }
}
