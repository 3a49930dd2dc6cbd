/*
 * Holds one MEP load: a rigid-load position, a horizontal range and direction, and per-type dead
 * and live load masses. GetLoadValue turns the stored mass for a load type into a force and picks
 * its unit from the range. A load type with no entry yields zero, and seismic types are always
 * treated as concentrated loads.
 */
using System.Collections.Generic;

namespace BrabeRex
{
    public class MEPLoad
    {
        public Point3D LoadPos;		                                // 刚体载荷位置
        public double LoadRange;                                    // 荷载水平作用范围
        public Vector3D LoadRangeLineDir;			                // 刚体载荷的作用长度
        public MEPModelData MepModelData;                           // MEP模型数据
        /// <summary>
        /// Keyed by the MepLoadType value cast to int, which is how GetLoadValue looks entries up.
        /// </summary>
        public Dictionary<int, MEPBasicLoad> m_loadList;            // 恒活载荷信息列表
        public LoadUnitMass loadUnitMass;                           // 设备检修质量
        public MEPLoad()
        {
            m_loadList = new Dictionary<int, MEPBasicLoad>();
        }

        public bool GetLoadValue(MepLoadType eLoadType, ref double loadVal, ref string loadUnit)
        {
            double realLoadRange = this.LoadRange;
            if (eLoadType == MepLoadType.LongiSeismic || eLoadType == MepLoadType.TransSeismic)
            {
                // Seismic types ignore LoadRange, so they are never spread and always come out in
                // N.
                realLoadRange = -1;
            }

            //还没有添加对应的恒活荷载
            if (m_loadList.ContainsKey((int)eLoadType) == false)
            {
                // A missing entry is not an error: the method still returns true, with zero and
                // the unit the range would imply.
                loadVal = 0.0;
                loadUnit = "N";
                if (realLoadRange > 0)
                {
                    loadUnit = "N/m";
                }

                return true;
            }

            // Stored mass times the gravity constant gives the force in N.
            double nLoadValue = m_loadList[(int)eLoadType].LoadMass * SHStressCommanData.gValue;             // 数值
            double nRealLoadValue = nLoadValue;
            loadVal = nRealLoadValue;
            loadUnit = "N";
            if (realLoadRange > 0)                                                                      // 荷载考虑分布
            {
                // Example: with nLoadValue 500 and LoadRange 250, 500 / 250 = 2, and the scale by
                // 1000 reports 2000 N/m.
                nRealLoadValue = nLoadValue / realLoadRange;
                loadVal = nRealLoadValue* 1000.0;
                loadUnit = "N/m";
            }

            return true;
        }
    }
}
