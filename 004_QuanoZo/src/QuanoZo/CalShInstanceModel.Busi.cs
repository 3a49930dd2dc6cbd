using System.Collections.Generic;
using BrabeRex;

namespace QuanoZo
{
    public partial class CalShInstanceModel
    {
        public CalShInstanceModel(SHInstance sh)
        {
            m_sh = sh;
        }

        /// <summary>
        /// One calculation element per member of the support's family model (its 3D model buffer,
        /// read by the geometry kernel), placed at the support's insertion point: its axis from
        /// start to end, the part number, the steel of the part (the section of the part's
        /// specification in its steel family's catalogue), and each end that stands on a root
        /// point of the model fixed (a rod's end run on to the support's root). False when the
        /// model holds no member.
        /// </summary>
        public unsafe bool GetBusiModel(ref List<ElementData> eles)
        {
            if (!ZalveZo.Module1.LoadFamilyModel(m_cQmodelRfa, m_sh.FamilyData.QmodelBufferfor3D))
                return false;
            int count = ZalveZo.Module1.QmodelRfaMemberCount(m_cQmodelRfa);
            if (count <= 0)
                return false;
            Point3D at = m_sh.InstancePlacement.Location;
            double* start = stackalloc double[3];
            double* end = stackalloc double[3];
            double* dir = stackalloc double[3];
            m_allRootPts.Clear();
            var rodEnds = new List<Vector3D>();
            for (int i = 0, n = ZalveZo.Module1.QmodelRfaRootCount(m_cQmodelRfa); i < n; i++)
            {
                ZalveZo.Module1.QmodelRfaRoot(m_cQmodelRfa, i, start, dir);
                m_allRootPts.Add(new RootPoint(new Point3D(at.X + start[0], at.Y + start[1], at.Z + start[2]), new Vector3D(dir[0], dir[1], dir[2]), true));
                // the rod runs on past the model's root point by the support's LT (RT) to its root
                double rod, l = System.Math.Sqrt(dir[0] * dir[0] + dir[1] * dir[1] + dir[2] * dir[2]);
                string side = ZalveZo.SHInstallLogic.SideOf(i.ToString());
                if (side == null || l == 0 || !m_sh.InstanceData.InstanceParameters.TryGetValue(side, out rod))
                    rod = 0;
                rodEnds.Add(new Vector3D(dir[0] * rod / l, dir[1] * rod / l, dir[2] * rod / l));
            }
            for (int i = 0; i < count; i++)
            {
                int partNo = ZalveZo.Module1.QmodelRfaMember(m_cQmodelRfa, i, start, end);
                Point3D s = new Point3D(at.X + start[0], at.Y + start[1], at.Z + start[2]);
                Point3D e = new Point3D(at.X + end[0], at.Y + end[1], at.Z + end[2]);
                var ele = new ElementData
                {
                    StartNode = new NodeData(RodEnd(s, e, rodEnds), IsRootPoint(s), null),
                    EndNode = new NodeData(RodEnd(e, s, rodEnds), IsRootPoint(e), null),
                    HostSH = m_sh,
                };
                ele.PartNoList.Add(partNo);
                ele.SteelData = GetPartSteel(partNo);
                eles.Add(ele);
            }
            return true;
        }

        /// <summary>A member end on a root point, moved on by the rod's length past it where the member runs along the root's direction (a rod).</summary>
        private Point3D RodEnd(Point3D pt, Point3D other, List<Vector3D> rodEnds)
        {
            for (int i = 0; i < m_allRootPts.Count; i++)
            {
                Point3D r = m_allRootPts[i].Basepoint;
                Vector3D d = m_allRootPts[i].Direction, m = new Vector3D(pt.X - other.X, pt.Y - other.Y, pt.Z - other.Z);
                double dx = r.X - pt.X, dy = r.Y - pt.Y, dz = r.Z - pt.Z;
                double cx = m.Y * d.Z - m.Z * d.Y, cy = m.Z * d.X - m.X * d.Z, cz = m.X * d.Y - m.Y * d.X;
                if (dx * dx + dy * dy + dz * dz <= 25.0 && cx * cx + cy * cy + cz * cz <= 1e-6 * (m.X * m.X + m.Y * m.Y + m.Z * m.Z) * (d.X * d.X + d.Y * d.Y + d.Z * d.Z))
                    return new Point3D(pt.X + rodEnds[i].X, pt.Y + rodEnds[i].Y, pt.Z + rodEnds[i].Z);
            }
            return pt;
        }

        /// <summary>Whether a member end lies on a root point of the model (within 5 mm, as the calculation model joins nodes).</summary>
        private bool IsRootPoint(Point3D pt)
        {
            foreach (RootPoint root in m_allRootPts)
            {
                Point3D r = root.Basepoint;
                double dx = r.X - pt.X, dy = r.Y - pt.Y, dz = r.Z - pt.Z;
                if (dx * dx + dy * dy + dz * dz <= 25.0)
                    return true;
            }
            return false;
        }

        /// <summary>The steel of a part: its specification's section in the catalogue of the part's steel family; null when the catalogue has none.</summary>
        private SHSteel GetPartSteel(int partNo)
        {
            SHSubPartProperty part = m_sh.GetSubPartPP(partNo);
            SubPartSpecProperty spec = m_sh.GetSubPartSpecPP(partNo);
            if (part == null || spec == null || spec.Specification == null)
                return null;
            SHSteel steel;
            if (!m_ShSteelList.TryGetValue(spec.Specification, out steel))
            {
                SHSteelFamily family = null;
                if (ZalveZo.SHCommonLogic.getSteelSectionDatas(part.PartManufacturerCode, part.PartFamily, ref family) && family != null)
                    foreach (SHSteelSymbolProperty symbol in family.SymbolDataList.Values)
                        if (symbol.Specification == spec.Specification)
                            steel = new SHSteel { FamilyData = family.FamilyData, SymbolData = symbol };
                m_ShSteelList[spec.Specification] = steel;
            }
            if (steel != null)
            {
                if (!m_ShSteelCodeToPartNo.ContainsKey(steel.FamilyData.Code ?? ""))
                    m_ShSteelCodeToPartNo[steel.FamilyData.Code ?? ""] = new List<int>();
                if (!m_ShSteelCodeToPartNo[steel.FamilyData.Code ?? ""].Contains(partNo))
                    m_ShSteelCodeToPartNo[steel.FamilyData.Code ?? ""].Add(partNo);
            }
            return steel;
        }
    }
}
