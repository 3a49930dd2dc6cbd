/*
 * One placed edge built from a single line, copying its pipe data, end points, side and floor set,
 * and adding an order, rod type, offsets and family and symbol names. IsVertical, MaxFloor and
 * MinFloor read the copied points and floors the same way the single line does.
 */
using System;
using System.Collections.Generic;

namespace BrabeRex
{
    public class SHSingleEdgeInstance
    {
        public int m_order = 0;//左右顺序
        public MEPDataList m_mepData = null;//管道信息
        public SHSingleSHRodType m_shRodType;//吊杆
        public bool m_normal;
        public HashSet<int> m_floorNum = null;
        public SHSingleLineSide m_lineSide;
        public double m_LTRTValue = 0.0;
        public double m_VTValue = 0.0;
        public Point3D m_oriStartPt;
        public Point3D m_oriEndPt;
        public double m_ED = 0.0;
        public bool m_isRealPosition = false;
        public string m_familyName = null;
        public string m_symbolName = null;

        public SHSingleEdgeInstance(int order, SHSingleLine shSingleLine)
        {
            m_order = order;
            // m_mepData and m_floorNum are reference assignments, so they share the line's list
            // and set, and later changes through either object show in both.
            m_mepData = shSingleLine.m_pipeDatas;
            m_oriStartPt = shSingleLine.m_startPt;
            m_oriEndPt = shSingleLine.m_endPt;
            // Only a Middle-side line is taken to be at its real position.
            m_isRealPosition = (shSingleLine.m_lineSide == SHSingleLineSide.Middle) ? true : false;
            m_lineSide = shSingleLine.m_lineSide;

            m_floorNum = new HashSet<int>();
            m_floorNum = shSingleLine.m_floorNum;
            m_normal = true;
            m_ED = 0.0;
        }
        public SHSingleEdgeInstance()
        {
            m_floorNum = new HashSet<int>();
            m_ED = 0.0;
        }

        public bool IsVertical
        {
            get
            {
                // A tolerance of 0.0001 on X counts near-equal X as vertical; Y and Z are not
                // checked.
                if (Math.Abs(m_oriStartPt.X - m_oriEndPt.X) < 0.0001)
                {
                    return true;
                }

                return false;
            }
        }
        public int MaxFloor
        {
            get
            {
                // Starts at -1, so an empty floor set yields -1.
                int result = -1;
                foreach (int item in m_floorNum)
                {
                    result = item > result ? item : result;
                }
                return result;
            }
        }
        public int MinFloor
        {
            get
            {
                // Starts at 100, so an empty set yields 100 and floors above 100 are never
                // returned; for example, {120} gives 100.
                int result = 100;
                foreach (int item in m_floorNum)
                {
                    result = item < result ? item : result;
                }
                return result;
            }
        }
    }
}
