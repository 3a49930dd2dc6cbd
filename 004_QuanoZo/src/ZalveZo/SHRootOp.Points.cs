using System.Collections.Generic;
using AlveVia;
using BrabeRex;

namespace ZalveZo
{
    partial class RootInfoForPick
    {
        /// <summary>Per root part type: how the host picks it, and the plane picked.</summary>
        public Dictionary<RootPartType, PickRootCondition> m_typeToPickCondition;
        public Dictionary<RootPartType, PlaneReference> m_typeToPlaneRef;
    }

    public partial class SHRootOp
    {
        /// <summary>Moves the pipe point onto the axis of the first service it carries.</summary>
        private void ResetPipePoint()
        {
            Point3D onAxis = m_pipePt;
            if (m_pipeDatas != null && m_pipeDatas.Count > 0 && RenroTix.SHModelUitl.GetPipeIntersectPt(m_pipeDatas[0], m_pipePt, ref onAxis))
                m_pipePt = onAxis;
            m_insertPoint = new InsertPoint(m_pipePt, m_insertNormal, true);
        }

        /// <summary>
        /// The root (connect) points of the support's family model, read by the geometry kernel
        /// from the family's 3D model buffer, placed at the pipe point; a joint point at each.
        /// </summary>
        private unsafe void GetConnectPoints()
        {
            m_rootPointList = new List<RootPoint>();
            m_jointPointList = new List<JointPoint>();
            m_ConnetTypes = new List<ConnectOrientType>();
            CQmodelRfa* model = Module1.NewQmodelRfa();
            try
            {
                if (!Module1.LoadFamilyModel(model, m_shInstance.FamilyData.QmodelBufferfor3D))
                    return;
                double* pt = stackalloc double[3];
                double* dir = stackalloc double[3];
                for (int i = 0, n = Module1.QmodelRfaRootCount(model); i < n; i++)
                {
                    Module1.QmodelRfaRoot(model, i, pt, dir);
                    var at = new Point3D(m_pipePt.X + pt[0], m_pipePt.Y + pt[1], m_pipePt.Z + pt[2]);
                    var toward = new Vector3D(dir[0], dir[1], dir[2]);
                    m_rootPointList.Add(new RootPoint(at, toward, true));
                    m_jointPointList.Add(new JointPoint(at, toward));
                }
            }
            finally
            {
                Module1.DeleteQmodelRfa(model, 1);
            }
        }

        /// <summary>
        /// Which root points stand on a steel beam (by the root plane the support keeps under the
        /// point's index); the support has a valid root when it has any root point.
        /// </summary>
        private void GetRootPartInfo()
        {
            m_dicRootPartToIsSteelBeam = new Dictionary<RootPoint, bool>();
            for (int i = 0; i < m_rootPointList.Count; i++)
            {
                PlaneReference plane;
                bool onBeam = m_shInstance.InstanceData.RootPlanes != null
                    && m_shInstance.InstanceData.RootPlanes.TryGetValue(i.ToString(), out plane) && plane.RootType == RootPartType.SteelBeam;
                m_dicRootPartToIsSteelBeam.Add(m_rootPointList[i], onBeam);
            }
            m_bGetValidRoot = m_rootPointList.Count > 0;
        }
    }
}
