/*
 * Keeps the inputs and working maps for the anti-seismic calculation of one SH instance. It stores
 * the instance, its reference point, the root SH instances and the root-to-plane-reference map.
 */
using BrabeRex;
using System.Collections.Generic;

namespace RenroTix
{
    public partial class SHCalculateAntiSeismic
    {
        public SHCalculateAntiSeismic(BrabeRex.SHInstance SHSingle, BrabeRex.Point3D refPt, List<BrabeRex.SHInstance> avRootSHs, Dictionary<BrabeRex.RootPoint, BrabeRex.PlaneReference> rootPlanes)
        {
            m_SHSingle = SHSingle;
            m_rootPlanes = rootPlanes;
            m_avRootSHs = avRootSHs;
            m_refPt = refPt;
            // Both name-to-value maps are created empty here, so values can be added to them
            // straight away. The auxiliary plane, joint point, joint vector, host instance and
            // coordinate system are left at their defaults by the constructor.
            m_nameToValues = new Dictionary<string, double>();
            m_qmdValues = new Dictionary<string, double>();
        }

        BrabeRex.SHInstance m_SHSingle;
        List<BrabeRex.SHInstance> m_avRootSHs;
        BrabeRex.Point3D m_refPt; //参照点，SH原点
        Dictionary<string, double> m_qmdValues; //保存计算过程需要的中间值

        BrabeRex.Plane m_secPlane; //辅助平面，用于做几何转换
        BrabeRex.Point3D m_minJointPt; //加固节点
        BrabeRex.Vector3D m_minJointVec; //加固方向矢量
        BrabeRex.SHInstance m_hostSH; //该支架所属的直管支架
        BrabeRex.CoordSystem m_coordSystem; //坐标系
        //保存输出
        Dictionary<string, double> m_nameToValues;

    }
}
