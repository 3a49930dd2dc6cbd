/*
 * Keeps the inputs for calculating the root parts of one SH instance. The constructor stores the
 * instance, the root-to-plane-reference map and the auxiliary plane. It does not set the
 * string-keyed output map, the root position map or either coordinate system.
 */
using BrabeRex;
using System.Collections.Generic;
namespace RenroTix
{
    public partial class RootPartCalculate
    {
        public RootPartCalculate(BrabeRex.SHInstance SHSingle, Dictionary<BrabeRex.RootPoint, BrabeRex.PlaneReference> rootPlanes, BrabeRex.Plane secPlane)
        {
            m_SHSingle = SHSingle;
            // The map is stored by reference, so any later change the caller makes to it is seen
            // here as well.
            m_rootPlanes = rootPlanes;
            m_secPlane = secPlane;
        }

        //保存输入
        BrabeRex.SHInstance m_SHSingle;
        //保存输出
        Dictionary<string, BrabeRex.RootPoint> m_dicRootPoint;
        //保存根的位置信息
        Dictionary<BrabeRex.RootPoint, BrabeRex.Point3D> m_dicRootPointPos;
        //保存根的辅助信息
        BrabeRex.Plane m_secPlane;
        BrabeRex.CoordSystem m_coordSystem; //支架坐标系
        BrabeRex.CoordSystem m_parentCoordSystem; //支架部件坐标系
    }
}
