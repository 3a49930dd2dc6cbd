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
        /// from the family's 3D model buffer, placed at the pipe point in the support's own axes
        /// (as SHInstallLogic.CalculateSH turns it: X along the pipe, Y across it about its Z, up
        /// while it has none; unturned where it gets no Y); a joint point at each.
        /// </summary>
        private unsafe void GetConnectPoints()
        {
            m_rootPointList = new List<RootPoint>();
            m_jointPointList = new List<JointPoint>();
            m_ConnetTypes = new List<ConnectOrientType>();
            Placement plc = m_shInstance.InstancePlacement;
            Vector3D up = SHEditLogic.Unit(SHEditLogic.Cross(plc.AxisX, plc.AxisY)) ?? new Vector3D(0, 0, 1);
            Vector3D x = SHEditLogic.Unit(m_insertNormal) ?? m_insertNormal;
            Vector3D y = SHEditLogic.Unit(SHEditLogic.Cross(up, x)) ?? SHEditLogic.Unit(plc.AxisY) ?? plc.AxisY;
            Vector3D? z = SHEditLogic.Unit(SHEditLogic.Cross(x, y));
            if (z == null)
            {
                x = new Vector3D(1, 0, 0);
                y = new Vector3D(0, 1, 0);
                z = new Vector3D(0, 0, 1);
            }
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
                    Vector3D off = InFrame(pt, x, y, z.Value);
                    var at = new Point3D(m_pipePt.X + off.X, m_pipePt.Y + off.Y, m_pipePt.Z + off.Z);
                    var toward = InFrame(dir, x, y, z.Value);
                    m_rootPointList.Add(new RootPoint(at, toward, true));
                    m_jointPointList.Add(new JointPoint(at, toward));
                }
            }
            finally
            {
                Module1.DeleteQmodelRfa(model, 1);
            }
        }

        /// <summary>The vector v of the axes x, y, z in world axes.</summary>
        private static unsafe Vector3D InFrame(double* v, Vector3D x, Vector3D y, Vector3D z)
            => new Vector3D(v[0] * x.X + v[1] * y.X + v[2] * z.X, v[0] * x.Y + v[1] * y.Y + v[2] * z.Y, v[0] * x.Z + v[1] * y.Z + v[2] * z.Z);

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
