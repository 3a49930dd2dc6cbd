/*
 * Record for one single line taking part in a merge, with its region number, a highest support Z,
 * and merged, multi-level and can-merge flags; every constructor starts it unmerged and mergeable.
 */
namespace BrabeRex
{
    public class SHMergedSingleLine
    {
        public SHSingleLine m_shLine = null;
        public int m_regionNum = 0;
        public double m_supportHighestZ = 0.0;
        public bool m_isMerged = false;
        public bool m_hasMultipleLevel = false;
        public bool m_canMerged = true;

        public SHMergedSingleLine(SHSingleLine shLine, int regionNum, bool hasMultipleLevel)
        {
            m_shLine = shLine;
            m_regionNum = regionNum;
            m_isMerged = false;
            m_hasMultipleLevel = hasMultipleLevel;
            m_canMerged = true;
        }

        /// <summary>
        /// Leaves the line null and the region number 0; m_supportHighestZ stays 0.0 under either
        /// constructor.
        /// </summary>
        public SHMergedSingleLine()
        {
            m_isMerged = false;
            m_hasMultipleLevel = false;
            m_canMerged = true;
        }
    }
}
