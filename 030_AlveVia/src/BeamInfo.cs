/*
 * Holds the parameters for searching for beams along a direction: the search vector and its
 * required relation to a reference pipe, start point, search depth, and a horizontal angle
 * baseline with tolerance in degrees. Sequential layout keeps the fields in declared order when
 * marshaled to native code.
 */
using System.Runtime.InteropServices;
using BrabeRex;

namespace AlveVia
{
    // 沿线方向搜寻时查找的条件
    [StructLayout(LayoutKind.Sequential)]
    public struct BeamCondition
    {
        // 搜索方向
        public Vector3D m_searchVec;    
        // 搜索方向与参考管线之间的条件
        public DirectionWithPipeRel m_searchVecWithRefVecRel;
        // trueL建筑LT或者RT;false建筑LB或者RB
        public bool m_isModifyLTOrRT;
        // 基准管线在的2dView点
        public Point3D m_cornerPoint;
        // 搜寻起点
        public Point3D m_startPoint;
        // 搜寻深度
        public double m_searchDeep;
        // 水平夹角的基准 单位degree
        public double m_standardAngle;
        // 夹角误差范围 单位degree
        public double m_angleTol;
        // 水平梁是否在根部
        public bool m_isHorBottom;
    };

    // 搜索方向与参考管线之间的条件
    public enum DirectionWithPipeRel
    {
        ParallelToPipe = 0, // 平行于参考管线方向
        NotParallelToPipe = 1, // 不平行于参考管线方向
        PerpendicularToPipe = 2, // 垂直于参考管线方向
        NotPerpendicularToPipe = 3, // 不垂直于参考管线方向
        SameDirToPipe = 4, // 搜索方向与参考管线方向相同
        OppisiteDirToPipe = 5, // 搜索方向与参考管线方向相反
        /// <summary>
        /// Covers any relation not listed above; the values are numbered explicitly and stored as
        /// an int within the struct.
        /// </summary>
        Other = 6,
    }
}
