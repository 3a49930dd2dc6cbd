/*
 * Moves the root planes of an SHInstance onto the TOP root type. One overload shifts each related
 * plane by a given offset against its normal. The other recalculates root install info and shifts
 * one plane by how far the first changed basepoint moved. When sh is m_selectedSH, the edits go to
 * the matching m_selRootInfos entries. Otherwise they go to sh.InstanceData.RootPlanes, where the
 * plane's ID and LinkInstanceID are also cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalveZo;
using RenroTix;
using BeldeNia;
using BrabeRex;
namespace BelviLix.Plugins.SH.UI.ViewModels
{
    partial class InstallAndModifyVM : CBaseViewModel
    {
        /// <summary>
        /// Shifts every root plane tied to strFH by dOffset, moving opposite to each plane's
        /// current normal.
        /// </summary>
        private void resetOffsetByChangeFH(SHInstance sh, string strFH, double dOffset)
        {
            // The dictionary is seeded with strFH so that FindRelationParasAndRootPt fills in that
            // key's list of root codes, and so the lookup after the call finds the key.
            Dictionary<string, List<string>> dicCode = new Dictionary<string, List<string>>();
            if (!dicCode.ContainsKey(strFH))
            {
                dicCode.Add(strFH, new List<string>());
            }
            SHInstallLogic.FindRelationParasAndRootPt(ref dicCode, sh, m_pipeDatas[0].bVertical);
            List<string> lstCode = dicCode[strFH];               //存储实际安装点的约束标记
            if (lstCode == null || lstCode.Count < 1)
            {
                return;
            }
            foreach (string strRpCode in lstCode)
            {
                // For the selected instance, only the cached m_selRootInfos are edited, and
                // continue skips the RootPlanes path for this code.
                if (sh == m_selectedSH)
                {
                    foreach (var item in m_selRootInfos)
                    {
                        if (item.RootPt.Code == strRpCode)
                        {
                            Vector3D vecNormalDelete = item.AvRootPlanes[item.CurRootType].GetNormal();
                            var oriPt = item.AvRootPlanes[item.CurRootType].GetOrginalPt();
                            // The normal and point are read from the old root type before it is
                            // switched, so the TOP plane gets the old plane's point moved along
                            // the old plane's normal.
                            item.CurRootType = RootPartType.TOP;

                            // Negating the normal makes the move go into the plane. For example, a
                            // normal of (0,0,1) with dOffset 10 lowers Z by 10.
                            Point3D newPt = SHGeometryUitl.MovePoint(oriPt, new Vector3D(-vecNormalDelete.X, -vecNormalDelete.Y, -vecNormalDelete.Z), dOffset);
                            item.AvRootPlanes[RootPartType.TOP].SetOrginalPt(newPt);
                        }
                    }
                    continue;
                }
                PlaneReference rp = null;
                if (sh.InstanceData.RootPlanes.TryGetValue(strRpCode, out rp))
                {
                    rp.RootType = RootPartType.TOP;
                    // Clearing ID and LinkInstanceID detaches the plane from whatever it was
                    // linked to.
                    rp.ID = null;
                    rp.LinkInstanceID = null;
                    Point3D oriPt = rp.GetOrginalPt();
                    Vector3D vecNormalDelete = rp.GetNormal();
                    Point3D newPt = SHGeometryUitl.MovePoint(oriPt, new Vector3D(-vecNormalDelete.X, -vecNormalDelete.Y, -vecNormalDelete.Z), dOffset);
                    rp.SetOrginalPt(newPt);
                }
            }
        }
        /// <summary>
        /// Compares the basepoints from before and after a recalculation. Only the first root whose
        /// basepoint changed gets its plane moved.
        /// </summary>
        private void resetOffsetByChangeFH(SHInstance sh, List<ShRootInstallInfo> lstRootOri)
        {
            if (lstRootOri == null || lstRootOri.Count < 1)
            {
                return;
            }
            double dOffset = 0;

            List<Point3D> lstBasepointOri = new List<Point3D>();
            foreach (var ri in lstRootOri)
            {
                lstBasepointOri.Add(ri.Basepoint);
            }
            List<Point3D> lstBasepointNew = new List<Point3D>();
            SHCalculateRootInstallInfo calInfo = new SHCalculateRootInstallInfo(sh);
            List<ShRootInstallInfo> lstRootNew = null;
            if (calInfo.CalRootInstallInfo())
            {
                lstRootNew = sh.ShRootInstallInfoList;
                foreach (var ri in lstRootNew)
                {
                    lstBasepointNew.Add(ri.Basepoint);
                }
            }
            // If CalRootInstallInfo fails, lstBasepointNew stays empty and the counts differ, so
            // this return runs before the null lstRootNew is ever indexed.
            if (lstBasepointOri.Count < 1 || lstBasepointOri.Count != lstBasepointNew.Count)
            {
                return;
            }
            int i = 0;
            foreach (var bpOldP in lstBasepointOri)
            {
                if (!JudgeTwoPointRepeat(bpOldP, lstBasepointNew[i]))
                {
                    break;
                }
                i++;
            }
            // i reaching the count means every basepoint matched, so nothing moved.
            if (i == lstBasepointNew.Count)
            {
                return;
            }
            // The offset is the distance between the two basepoints, and vecInstall points from
            // old to new. For example, (0,0,0) to (0,0,5) gives dOffset 5 along +Z.
            dOffset = SHGeometryUitl.Distance(lstBasepointNew[i], lstBasepointOri[i]);
            string rpCode = lstRootNew[i].RootCode;
            Vector3D vecInstall = new Vector3D(lstBasepointNew[i].X - lstBasepointOri[i].X, lstBasepointNew[i].Y - lstBasepointOri[i].Y, lstBasepointNew[i].Z - lstBasepointOri[i].Z);
            if (sh == m_selectedSH)
            {
                SHRootInfo infoSel = null;
                foreach (var item in m_selRootInfos)
                {
                    if (item.RootPt.Code == rpCode)
                    {
                        infoSel = item;
                        break;
                    }
                }
                if (infoSel != null)
                {
                    Vector3D vecNormal = infoSel.AvRootPlanes[infoSel.CurRootType].GetNormal();
                    Point3D pt = infoSel.AvRootPlanes[infoSel.CurRootType].GetOrginalPt();
                    // The type is set to TOP before the perpendicular check, so an early return
                    // still leaves TOP selected with its point unchanged.
                    infoSel.CurRootType = RootPartType.TOP;
                    double precision = 1E-2;
                    // A plane normal perpendicular to the move, within 1e-2, means the move slides
                    // along the plane rather than off it, so the point is not shifted.
                    if (SHGeometryUitl.IsPerpendicular(vecNormal, vecInstall, precision))
                    {
                        return;
                    }

                    Point3D ptNew = SHGeometryUitl.MovePoint(pt, vecInstall, dOffset);
                    infoSel.AvRootPlanes[RootPartType.TOP].SetOrginalPt(ptNew);
                }
            }
            else
            {
                PlaneReference rp = null;
                if (sh.InstanceData.RootPlanes.TryGetValue(rpCode, out rp))
                {
                    rp.RootType = RootPartType.TOP;
                    rp.ID = null;
                    rp.LinkInstanceID = null;
                    Point3D pt = rp.GetOrginalPt();
                    Point3D ptNew = SHGeometryUitl.MovePoint(pt, vecInstall, dOffset);
                    rp.SetOrginalPt(ptNew);
                }
            }
        }
    }
}
