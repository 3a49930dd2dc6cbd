/*
 * Keeps the state for working out root install info for one SH instance. The constructor stores
 * only the instance. The root point lists and maps, the insert point and the editability and
 * part-number maps are not initialised by it.
 */
using BrabeRex;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BeldeNia
{
    public partial class SHCalculateRootInstallInfo
    {
        public SHCalculateRootInstallInfo(BrabeRex.SHInstance SHSingle)
        {
            m_SHSingle = SHSingle;
        }

        BrabeRex.SHInstance m_SHSingle;
        List<BrabeRex.RootPoint> m_allRootPts;

        Dictionary<string, BrabeRex.RootPoint> m_avRootPointList;
        BrabeRex.InsertPoint m_insertPt;

        Dictionary<string, BrabeRex.RootPoint> m_dicLocalRootSubPartPos; //目前的根附件局部子部件的坐标位置信息

        Dictionary<string, bool> m_dicRootToIsEditable; //保存该附件能否编辑连接方式属性
        Dictionary<string, int> m_dicRootCodeToPartNo; //根附件号与题头顺序号的关系
    }
}
