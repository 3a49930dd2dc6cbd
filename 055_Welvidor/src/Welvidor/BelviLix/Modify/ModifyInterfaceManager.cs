/*
 * Holds one process-wide pair of modify helpers, a segment-connect helper and a vertical-offset
 * helper, behind a lazily created singleton. Both start as null and stay null until a caller
 * assigns them through the properties, so readers must handle null before setup.
 */
namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// 修改管理接口类
    /// </summary>
    public class ModifyInterfaceManager
    {
        /// <summary>
        /// 分段连接接口
        /// </summary>
        private SegmentConnectInterfaceUtils segmentConnectInterfaceUtils = null;
        /// <summary>
        /// 垂直偏移接口
        /// </summary>
        private OffsetInterfaceUtils verticalOffsetInterfaceUtils = null;

        /// <summary>
        /// 获取单例
        /// </summary>
        /// <returns></returns>
        public static ModifyInterfaceManager GetInstance()
        {
            // The private constructor leaves GetInstance as the only way to get an instance; the
            // first call creates it and later calls return the same one.
            if (m_instance == null)
            {
                m_instance = new ModifyInterfaceManager();
            }
            return m_instance;
        }

        /// <summary>
        /// 分段连接接口
        /// </summary>
        public SegmentConnectInterfaceUtils SegmentConnect
        {
            get { return segmentConnectInterfaceUtils; }
            set { segmentConnectInterfaceUtils = value; }
        }

        /// <summary>
        /// 垂直偏移接口
        /// </summary>
        public OffsetInterfaceUtils VerticalOffset
        {
            get { return verticalOffsetInterfaceUtils; }
            set { verticalOffsetInterfaceUtils = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        private ModifyInterfaceManager()
        {
        }

        /// <summary>
        /// 实例
        /// </summary>
        private static ModifyInterfaceManager m_instance = null;
    }
}
