namespace Welvidor.BelviLix.GeneralGraphicsExport
{
    /// <summary>
    /// 对话框专属（文档类用）边框类
    /// </summary>
    class BorderForGraphics
    {
        /// <summary>
        /// 左侧边框颜色
        /// </summary>
        public int[] BorderColorLeft;
        /// <summary>
        /// 右侧边框颜色
        /// </summary>
        public int[] BorderColorRight;
        /// <summary>
        /// 上侧边框颜色
        /// </summary>
        public int[] BorderColorTop;
        /// <summary>
        /// 下侧边框颜色
        /// </summary>
        public int[] BorderColorBottom;
        /// <summary>
        /// 是否开启左侧边框绘制
        /// </summary>
        public bool BEnableBorderLeft;
        /// <summary>
        /// 是否开启右侧边框绘制
        /// </summary>
        public bool BEnableBorderRight;
        /// <summary>
        /// 是否开启上侧边框绘制
        /// </summary>
        public bool BEnableBorderTop;
        /// <summary>
        /// 是否开启下侧边框绘制
        /// </summary>
        public bool BEnableBorderBottom;

        /// <summary>
        /// 构造函数
        /// </summary>
        public BorderForGraphics()
        {
            // Null colours fall back to the shared black pen in DrawBorder, and every side starts
            // disabled, so a new instance draws no border until a flag is set.
            BorderColorLeft = null;
            BorderColorRight = null;
            BorderColorTop = null;
            BorderColorBottom = null;
            BEnableBorderLeft = false;
            BEnableBorderRight = false;
            BEnableBorderTop = false;
            BEnableBorderBottom = false;
        }
    }
}
