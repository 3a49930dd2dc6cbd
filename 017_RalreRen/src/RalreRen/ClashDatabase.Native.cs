using ZenvaTo;

namespace RalreRen
{
    public partial class ClashDatabase
    {
        /// <summary>
        /// Frees the native containers with the sizes they were allocated with, pairs before the elements
        /// they point at.
        /// </summary>
        private unsafe void ReleaseNativeResources()
        {
            if (m_broadphaseInterface != null)
            {
                Module1.delete(m_broadphaseInterface, 152ul);
                m_broadphaseInterface = null;
            }
            if (m_clashPairList != null)
            {
                Module1.DestroyClashPairContainer(m_clashPairList);
                Module1.delete(m_clashPairList, 24ul);
                m_clashPairList = null;
            }
            if (m_clashElementList != null)
            {
                Module1.DestroyElementContainer(m_clashElementList);
                Module1.delete(m_clashElementList, 24ul);
                m_clashElementList = null;
            }
        }
    }
}
