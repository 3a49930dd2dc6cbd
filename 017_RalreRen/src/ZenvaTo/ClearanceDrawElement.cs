/*
 * Holds a clearance height together with the pairs of element ids between which a distance line is
 * drawn.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace ZenvaTo
{
    /// <summary>
    /// 显示两个元素距离的连接线
    /// </summary>
    public class ClearanceDrawElement
    {
        /// <summary>
        /// 标高
        /// </summary>
        public double m_clearanceHeight;
        /// <summary>
        /// 绘制元素
        /// </summary>
        public List<KeyValuePair<ElementId, ElementId>> m_drawElements;

        public ClearanceDrawElement()
        {
            // The height starts at -1 and the pair list starts empty, not null, until a caller
            // fills them.
            m_clearanceHeight = -1;
            m_drawElements = new List<KeyValuePair<ElementId,ElementId>>();
        }
    }
}
