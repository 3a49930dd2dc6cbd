using System;

namespace QuanoZo
{
    public partial class SHMemberCheck
    {
        /// <summary>The element's length: the distance between its two nodes.</summary>
        private void InitElementLength()
        {
            var ele = m_calModel.m_calElements[m_eleNo];
            BrabeRex.Point3D s = m_calModel.m_nodeList[ele.StartNode].NodePos, e = m_calModel.m_nodeList[ele.EndNode].NodePos;
            m_fEleLength = Math.Sqrt((e.X - s.X) * (e.X - s.X) + (e.Y - s.Y) * (e.Y - s.Y) + (e.Z - s.Z) * (e.Z - s.Z));
        }
    }
}
