/*
 * Keeps the inputs for calculating one SH instance's values against its pipe data. The constructor
 * stores the instance, the pipe data list, the root plane map, the insertion point and the
 * auxiliary plane. It leaves the coordinate system and the name-to-value output map unset.
 */
using BrabeRex;
using System.Collections.Generic;

namespace RenroTix
{
    public partial class SHCalculate
    {
        BrabeRex.SHInstance m_SHSingle;
        BrabeRex.MEPDataList m_pipeDatas;
        BrabeRex.InsertPoint m_insertPt;
        BrabeRex.Plane m_secPlane; //辅助平面，usually x-y plane
        BrabeRex.CoordSystem m_coordSystem; //坐标系,whose z axis should be same with pipe normal

        Dictionary<string, double> m_nameToValues;

        public SHCalculate(BrabeRex.SHInstance SHSingle, BrabeRex.MEPDataList pipeDatas, Dictionary<BrabeRex.RootPoint, BrabeRex.PlaneReference> rootPlanes, BrabeRex.InsertPoint insertPt, BrabeRex.Plane secPlane)
        {
            m_SHSingle = SHSingle;
            m_pipeDatas = pipeDatas;
            m_rootPlanes = rootPlanes;
            m_insertPt = insertPt;
            m_secPlane = secPlane;
        }
    }
}
