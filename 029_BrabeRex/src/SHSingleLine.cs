/*
 * A segment between two 3D points that records its floors, its side and the pipe data it carries.
 * Length and IsVertical read the points, while MaxFloor and MinFloor read the floor set. Callers
 * feed data through one of three SetSingleLineExtraData overloads: each adds a floor and
 * overwrites the side. Each then appends pipe data given directly, given as a list, or picked from
 * a side-keyed dictionary by the side just set. Since every call adds to the floor set and pipe
 * list, repeated calls accumulate rather than replace.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrabeRex
{
    public class SHSingleLine
    {
        public Point3D m_startPt;
        public Point3D m_endPt;
        public HashSet<int> m_floorNum = null;
        public SHSingleLineSide m_lineSide;
        public MEPDataList m_pipeDatas = null;
        public bool m_twoRoot = false;
        public bool m_isHanger = false;

        /// <summary>
        /// Creates an empty floor set and pipe list here, so the Set methods can add to them
        /// without null checks.
        /// </summary>
        public SHSingleLine(Point3D startPt, Point3D endPt,bool isHanger)
        {
            m_startPt = startPt;
            m_endPt = endPt;
            m_isHanger = isHanger;
            m_floorNum = new HashSet<int>();
            m_pipeDatas = new MEPDataList();
            m_twoRoot = false;
        }
        public bool IsVertical
        {
            get
            {
                // Uses the same 0.0001 X tolerance as the edge instance; a line whose ends differ
                // only in Y or Z is vertical.
                if (Math.Abs(m_startPt.X - m_endPt.X) < 0.0001)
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
                // The start value of 100 caps the result: an empty set gives 100, as does a set
                // holding only floors above 100.
                int result = 100;
                foreach (int item in m_floorNum)
                {
                    result = item < result ? item : result;
                }
                return result;
            }
        }

        public double Length
        {
            get
            {
                // Only one axis is measured: a vertical line from Z 2 to Z 5 gives 3, a horizontal
                // one from X 4 to X 1 gives 3, and any change in Y is ignored.
                if (IsVertical)
                {
                    return Math.Abs(m_endPt.Z - m_startPt.Z);
                }
                else
                {
                    return Math.Abs(m_endPt.X - m_startPt.X);
                }
            }
        }

        public void SetSingleLineExtraData(int floorNum, SHSingleLineSide lineSide, MEPModelData pipeData)
        {
            // Adding an existing floor has no effect, but the side is replaced on every call, so
            // the last call wins.
            m_floorNum.Add(floorNum);
            m_lineSide = lineSide;
            //自动防止null数据
            if (pipeData != null)
            {
                m_pipeDatas.Add(pipeData);
            }
        }
        public void SetSingleLineExtraData(int floorNum, SHSingleLineSide lineSide, MEPDataList pipeDatas)
        {
            m_floorNum.Add(floorNum);
            m_lineSide = lineSide;
            //自动防止null数据
            if (pipeDatas != null)
            {
                m_pipeDatas.AddRange(pipeDatas);
            }
        }
        public void SetSingleLineExtraData(int floorNum, SHSingleLineSide lineSide,
            Dictionary<SHSingleLineSide, MEPDataList> shLineSide2MepData)
        {
            m_floorNum.Add(floorNum);
            // m_lineSide must be assigned before the dictionary is read, because
            // SetMepDataListToSingleLine picks entries by that side.
            m_lineSide = lineSide;
            //自动防止null数据
            if (shLineSide2MepData != null)
            {
                SetMepDataListToSingleLine(shLineSide2MepData);
            }
        }

        /// <summary>
        /// Left and Right sides take only their own entry; Bottom takes Left, Right and Middle;
        /// Middle, Top and Undefined take nothing. A missing key adds nothing.
        /// </summary>
        private void SetMepDataListToSingleLine(Dictionary<SHSingleLineSide, MEPDataList> shLineSide2MepData)
        {
            switch (m_lineSide)
            {
                case SHSingleLineSide.Left:
                    {
                        if (shLineSide2MepData.ContainsKey(SHSingleLineSide.Left))
                        {
                            m_pipeDatas.AddRange(shLineSide2MepData[SHSingleLineSide.Left]);
                        }
                        break;
                    }
                case SHSingleLineSide.Right:
                    {
                        if (shLineSide2MepData.ContainsKey(SHSingleLineSide.Right))
                        {
                            m_pipeDatas.AddRange(shLineSide2MepData[SHSingleLineSide.Right]);
                        }
                        break;
                    }
                case SHSingleLineSide.Bottom:
                    {
                        // The Left list is appended whole, without checking for items already
                        // present.
                        if (shLineSide2MepData.ContainsKey(SHSingleLineSide.Left))
                        {
                            m_pipeDatas.AddRange(shLineSide2MepData[SHSingleLineSide.Left]);
                        }
                        if (shLineSide2MepData.ContainsKey(SHSingleLineSide.Right))
                        {
                            // Right and Middle items are skipped when m_pipeDatas already contains
                            // them, so an item listed under both Left and Right is not added a
                            // second time.
                            foreach (MEPModelData item in shLineSide2MepData[SHSingleLineSide.Right])
                            {
                                if (!m_pipeDatas.Contains(item))
                                {
                                    m_pipeDatas.Add(item);
                                }
                            }
                        }
                        if (shLineSide2MepData.ContainsKey(SHSingleLineSide.Middle))
                        {
                            foreach (MEPModelData item in shLineSide2MepData[SHSingleLineSide.Middle])
                            {
                                if (!m_pipeDatas.Contains(item))
                                {
                                    m_pipeDatas.Add(item);
                                }
                            }
                        }
                        break;
                    }
                case SHSingleLineSide.Undefined:
                case SHSingleLineSide.Middle:
                case SHSingleLineSide.Top:
                    break;
                default:
                    break;
            }
        }
    }
}
