/*
 * Holds MEP routing data. MEPConnector pairs a Revit connector with the transform of the link it
 * came from, so its origin can be reported after that transform. MEPRoute describes one pipe or
 * duct element with its system data, its branch segments and an optional next continuing branch
 * route, and totals its segment lengths.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;

namespace DrareRex
{
    public class MEPConnector
    {
        /// <summary>
        /// 管道连接件
        /// </summary>
        public Connector m_Connector;

        /// <summary>
        /// 转换
        /// </summary>
        public Transform m_linkTransform;

        public MEPConnector(Connector connector, Transform linkTransform)
        {
            m_Connector = connector;
            m_linkTransform = linkTransform;
        }

        /// <summary>
        /// 得到连接件的原点坐标
        /// </summary>
        /// <returns></returns>
        public XYZ GetConnectorOrigin()
        {
            if (m_Connector == null)
                return null;

            // An identity transform is skipped since it would not move the point; a null transform
            // also returns the origin unchanged.
            if (m_linkTransform != null && !m_linkTransform.IsIdentity)
            {
                return m_linkTransform.OfPoint(m_Connector.Origin);
            }

            return m_Connector.Origin;
        }
    }

    internal class MEPRoute
    {
        public ElementId EleID;//管道构件的Element Id
        public BrabeRex.ElementIdentify UniqueID;//管道构件的Unique Id
        public BrabeRex.MEPSystem SystemType;//管系类别
        public BrabeRex.MEPSystemShape SystemShape;//系统形状
        public MEPLineType MepLineType;
        public Int32 NumConn;//关联连接件数目
        public List<MEPSegment> AvMEPSegmentList;//支干管段集合
        public MEPRoute NextMEP;//下一非主干管-连续性分支管

        /// <summary>
        /// 构造函数
        /// </summary>
        public MEPRoute()
        {
            NextMEP = null;
            // The list starts empty, so GetWholeAvLength returns 0 until segments are added.
            AvMEPSegmentList = new List<MEPSegment>();
        }

        /// <summary>
        /// 获得支干管总长
        /// </summary>
        public double GetWholeAvLength()
        {
            // Only this route's own segments are summed, not routes reached through NextMEP, e.g.
            // segments of 1.5 and 2.0 give 3.5.
            double wholeLength = 0;
            foreach(MEPSegment AvMEPSegment in AvMEPSegmentList)
                wholeLength += AvMEPSegment.AvLength;
            return wholeLength;
        }
    }
}
