/*
 * Sets up root part selection for a support. RootInfoForPick holds the picked root point, the
 * reference point and the insertion normal, along with per-root-type pick conditions and plane
 * references. SHRootOp gathers an SH instance, the candidate roots, the pipe data and the pipe
 * point and direction. Both SHRootOp constructors run the same setup steps in the same order.
 */
using BrabeRex;
using AlveVia;
using System.Collections.Generic;

namespace ZalveZo
{
    partial class RootInfoForPick
    {
        public RootPoint m_rootPoint;
        public Point3D m_refPoint;
        public Vector3D m_insertNormal;
        public bool m_bInSwap = false;
        public RootPartType m_optimalRoot; //在根部件自动时，最优的根部件
        public Point3D m_UserDefinedRefPoint; //记录用户决定的参考点
        /// <summary>
        /// The optimal root starts as UnknownRootType, and both per-type lookups start empty.
        /// </summary>
        public RootInfoForPick()
        {
            m_typeToPickCondition = new Dictionary<RootPartType, PickRootCondition>();
            m_bInSwap = false;
            m_typeToPlaneRef = new Dictionary<RootPartType, PlaneReference>();
            m_optimalRoot = RootPartType.UnknownRootType;
        }
    }

    public partial class SHRootOp
    {
        private SHInstance m_shInstance;
        private List<string> m_avRootSHIds;
        private List<SHInstance> m_avRootSHs;
        private List<RootPartType> m_avRootPartTyps;
        MEPDataList m_pipeDatas;
        private Point3D m_pipePt;
        private Vector3D m_insertNormal;

        private List<RootPoint> m_rootPointList;
        private Dictionary<RootPoint, bool> m_dicRootPartToIsSteelBeam;
        private InsertPoint m_insertPoint;

        private List<JointPoint> m_jointPointList;
        private List<ConnectOrientType> m_ConnetTypes;

        private Point3D m_ptLT;
        private Point3D m_ptRT;
        private double m_pBValue;
        private double m_pHValue;
        private bool m_bGetValidRoot;

        /// <summary>
        /// Takes the candidate roots as SH instances and leaves m_avRootSHIds null. The other
        /// constructor takes IDs and leaves m_avRootSHs null, so later code works from whichever
        /// list was supplied.
        /// </summary>
        public SHRootOp(SHInstance shInstance, List<SHInstance> avRootSHs, List<RootPartType> avRootPartTyps, MEPDataList pipeDatas, Point3D pipePt, Vector3D pipeDir)
        {
            m_shInstance = shInstance;
            m_avRootSHs = avRootSHs;
            m_avRootPartTyps = avRootPartTyps;
            m_pipeDatas = pipeDatas;
            m_pipePt = pipePt;
            m_insertNormal = pipeDir;

            // Hanging non-pipe supports keep the pipe point as given, while every other mode has
            // it reset first. Connect points are then found, and root part information is gathered
            // last.
            if (m_shInstance.FamilyData.InstallMode != SHInstallMode.HangNon_Pipe)
            {
                ResetPipePoint();
            }
            GetConnectPoints();
            GetRootPartInfo();
        }

        public SHRootOp(SHInstance shInstance, List<string> avRootSHIds, List<RootPartType> avRootPartTyps, MEPDataList pipeDatas, Point3D pipePt, Vector3D pipeDir)
        {
            m_shInstance = shInstance;
            m_avRootSHIds = avRootSHIds;
            m_avRootPartTyps = avRootPartTyps;
            m_pipeDatas = pipeDatas;
            m_pipePt = pipePt;
            m_insertNormal = pipeDir;
            if (m_shInstance.FamilyData.InstallMode != SHInstallMode.HangNon_Pipe)
            {
                ResetPipePoint();
            }
            GetConnectPoints();
            GetRootPartInfo();
        }

    }
}
