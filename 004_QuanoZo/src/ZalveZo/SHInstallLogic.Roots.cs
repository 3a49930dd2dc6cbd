using System;
using System.Collections.Generic;
using System.Linq;
using AlveVia;
using BrabeRex;

namespace ZalveZo
{
    public partial class SHRootOp
    {
        /// <summary>The family's root points, placed at the pipe point; a point's code is its index.</summary>
        internal List<RootPoint> RootPoints
        {
            get
            {
                for (int i = 0; i < m_rootPointList.Count; i++)
                    if (m_rootPointList[i].Code == null)
                        m_rootPointList[i].Code = i.ToString();
                return m_rootPointList;
            }
        }
    }

    /// <summary>The roots a support stands on, found by the host around its root points, and the support sized to them.</summary>
    public partial class SHInstallLogic
    {
        delegate bool PickPlanes(List<Point3D> refPoints, List<PickRootCondition> conditions, ref Dictionary<int, PlaneReference> planes);

        /// <summary>The host's search for each kind of root face.</summary>
        static PickPlanes PickerOf(RootPartType type)
        {
            switch (type)
            {
                case RootPartType.Ceiling: return Host.PickMutiCeilingAuto;
                case RootPartType.SteelBeam:
                case RootPartType.eBeam: return Host.PickMutiBeamBottomFaceAuto;
                case RootPartType.ROOTTYPE_FLOOR: return Host.PickMutiFloorTopAuto;
                case RootPartType.ROOTTYPE_WALL: return Host.PickMutiWallAuto;
                case RootPartType.ROOTTYPE_COLUMN: return Host.PickMutiColumnSideFaceAuto;
                case RootPartType.ROOTTYPE_ROOF: return Host.PickMutiRoofBottomAuto;
                default: return null;
            }
        }

        /// <summary>
        /// For each root point, the faces of each allowed kind that the host finds in the point's
        /// outward direction, searched from the pipe point's level; the nearest kind becomes the current one. The second plane is the
        /// plane through the pipe point across the first service.
        /// </summary>
        static bool PickRoots(SHRootOp op, MEPDataList meps, List<RootPartType> types, Point3D pipePt, ref List<SHRootInfo> rootInfos, ref Plane secPlane)
        {
            Vector3D normal = meps[0].GetMEPNormal();
            secPlane = new Plane(ref pipePt, ref normal);
            rootInfos = rootInfos ?? new List<SHRootInfo>();
            rootInfos.Clear();
            var points = op.RootPoints;
            if (points == null || points.Count == 0)
                return false;
            var kinds = (types != null && types.Count > 0) ? types
                : new List<RootPartType> { RootPartType.Ceiling, RootPartType.eBeam, RootPartType.ROOTTYPE_FLOOR, RootPartType.ROOTTYPE_WALL };
            var refPoints = points.Select(p => SearchStart(p, pipePt)).ToList();
            var conditions = points.Select(p => new PickRootCondition
            {
                m_refVec = normal,
                m_bUsesearchVec = true,
                m_searchVec = p.Direction,
                m_pickDiameter = p.PickDiameter,
            }).ToList();
            foreach (var p in points)
                rootInfos.Add(new SHRootInfo(p) { RefPoint = p.Basepoint, PipeDatas = meps, AvRootPlanes = new Dictionary<RootPartType, PlaneReference>() });
            foreach (var kind in kinds)
            {
                var pick = PickerOf(kind);
                if (pick == null)
                    continue;
                var planes = new Dictionary<int, PlaneReference>();
                if (!pick(refPoints, conditions, ref planes) || planes == null)
                    continue;
                foreach (var kv in planes)
                    if (kv.Key >= 0 && kv.Key < rootInfos.Count && kv.Value != null && !rootInfos[kv.Key].AvRootPlanes.ContainsKey(kind))
                    {
                        // the rod's length (LT or RT) to this plane, for a support modified without recalculation
                        kv.Value.CalRTOrLT = RodToPlane(points[kv.Key], kv.Value.GeometryPlane);
                        rootInfos[kv.Key].AvRootPlanes.Add(kind, kv.Value);
                    }
            }
            bool all = true;
            foreach (var info in rootInfos)
            {
                if (info.AvRootPlanes.Count == 0)
                {
                    all = false;
                    continue;
                }
                info.CurRootType = info.AvRootPlanes.OrderBy(kv => DistanceToPlane(info.RefPoint, kv.Value.GeometryPlane)).First().Key;
                // every root offers a beam (the dialog's root planes read it): where none is found, one the user lays on the nearest face
                if (!info.AvRootPlanes.ContainsKey(RootPartType.eBeam))
                {
                    Plane face = info.AvRootPlanes[info.CurRootType].GeometryPlane;
                    info.AvRootPlanes.Add(RootPartType.eBeam, new PlaneReference { GeometryPlane = new Plane(face.OrginalPt, face.Normal), RootType = RootPartType.eBeam, CalRTOrLT = info.AvRootPlanes[info.CurRootType].CalRTOrLT });
                }
            }
            return all;
        }

        /// <summary>How far the rod runs on from the root point along its direction to the plane; less than nought where the plane is short of the point.</summary>
        static double RodToPlane(RootPoint p, Plane pl)
        {
            double along = Dot(p.Direction, pl.Normal);
            return Math.Abs(along) < 1e-9 ? DistanceToPlane(p.Basepoint, pl)
                : Dot(Minus(pl.OrginalPt, p.Basepoint), pl.Normal) / along * Math.Sqrt(Dot(p.Direction, p.Direction));
        }

        /// <summary>Where the search for a root point's face starts: back along its direction, level with the pipe point (the root point may already lie inside the structure).</summary>
        static Point3D SearchStart(RootPoint p, Point3D pipePt)
        {
            Vector3D d = p.Direction;
            double dd = Dot(d, d), t = dd == 0 ? 0 : Dot(Minus(p.Basepoint, pipePt), d) / dd;
            return new Point3D(p.Basepoint.X - d.X * t, p.Basepoint.Y - d.Y * t, p.Basepoint.Z - d.Z * t);
        }

        static double Dot(Vector3D a, Vector3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        static Vector3D Minus(Point3D a, Point3D b) => new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        static double DistanceToPlane(Point3D p, Plane pl)
        {
            Vector3D n = pl.Normal;
            double l = Math.Sqrt(n.X * n.X + n.Y * n.Y + n.Z * n.Z);
            return l == 0 ? double.MaxValue : Math.Abs((p.X - pl.OrginalPt.X) * n.X + (p.Y - pl.OrginalPt.Y) * n.Y + (p.Z - pl.OrginalPt.Z) * n.Z) / l;
        }

        public static bool AutoPickRootAndSecPlane(MEPDataList meps, SHInstance sh, List<string> avRootSHIds, List<RootPartType> types, Point3D pipePt, ref List<SHRootInfo> rootInfos, ref Plane secPlane)
            => PickRoots(new SHRootOp(sh, avRootSHIds, types, meps, pipePt, meps[0].GetMEPNormal()), meps, types, pipePt, ref rootInfos, ref secPlane);

        public static bool AutoPickRootAndSecPlane(MEPDataList meps, SHInstance sh, List<SHInstance> avRootSHs, List<RootPartType> types, Point3D pipePt, ref List<SHRootInfo> rootInfos, ref Plane secPlane)
            => PickRoots(new SHRootOp(sh, avRootSHs, types, meps, pipePt, meps[0].GetMEPNormal()), meps, types, pipePt, ref rootInfos, ref secPlane);

        /// <summary>As AutoPickRootAndSecPlane, the support facing the service's direction (bToRight) or against it.</summary>
        public static bool AutoPickRootAndSecPlaneByDir(MEPDataList meps, SHInstance sh, bool bToRight, List<string> avRootSHIds, List<RootPartType> types, Point3D pipePt, ref List<SHRootInfo> rootInfos, ref Plane secPlane)
        {
            Vector3D dir = Toward(meps[0].GetMEPNormal(), bToRight);
            bool ok = PickRoots(new SHRootOp(sh, avRootSHIds, types, meps, pipePt, dir), meps, types, pipePt, ref rootInfos, ref secPlane);
            secPlane.Normal = dir;
            return ok;
        }

        public static bool AutoPickRootAndSecPlaneByDir(MEPDataList meps, SHInstance sh, bool bToRight, List<SHInstance> avRootSHs, List<RootPartType> types, Point3D pipePt, ref List<SHRootInfo> rootInfos, ref Plane secPlane)
        {
            Vector3D dir = Toward(meps[0].GetMEPNormal(), bToRight);
            bool ok = PickRoots(new SHRootOp(sh, avRootSHs, types, meps, pipePt, dir), meps, types, pipePt, ref rootInfos, ref secPlane);
            secPlane.Normal = dir;
            return ok;
        }

        static Vector3D Toward(Vector3D v, bool forward) => forward ? v : new Vector3D(-v.X, -v.Y, -v.Z);

        /// <summary>The roots of an anti-seismic brace: the faces around the point on its host support.</summary>
        public static bool AutoPickRootOfAntiSeismic(MEPDataList meps, SHInstance sh, List<string> avRootSHIds, List<RootPartType> types, Point3D shPt, ref List<SHRootInfo> rootInfos, ref Plane secPlane)
            => PickRoots(new SHRootOp(sh, avRootSHIds, types, meps, shPt, meps[0].GetMEPNormal()), meps, types, shPt, ref rootInfos, ref secPlane);

        /// <summary>
        /// The support sized to its roots: placed at the pipe point, across the services, its
        /// roots' planes kept by root code, and the left and right (LT, RT) the distance from each
        /// root point to its plane.
        /// </summary>
        public static bool CalculateSH(MEPDataList meps, Dictionary<RootPoint, PlaneReference> rootPlanes, Plane secPlane, bool bCanReverse, SHInstance sh, SHInstance assemblyRootSH = null)
        {
            if (sh == null || meps == null || meps.Count == 0)
                return false;
            Placement plc = sh.InstancePlacement;
            Point3D at = secPlane != null ? secPlane.OrginalPt : Mid(meps[0]);
            plc.Location = at;
            Vector3D z = secPlane != null ? secPlane.Normal : meps[0].GetMEPNormal();
            if (bCanReverse && plc.AxisX.X * z.X + plc.AxisX.Y * z.Y + plc.AxisX.Z * z.Z < 0)
                z = new Vector3D(-z.X, -z.Y, -z.Z);
            // X along the service, Y across it about the support's own Z (up while it has none)
            Vector3D up = SHEditLogic.Unit(SHEditLogic.Cross(plc.AxisX, plc.AxisY)) ?? new Vector3D(0, 0, 1);
            Vector3D? x = SHEditLogic.Unit(z), y = x == null ? null : SHEditLogic.Unit(SHEditLogic.Cross(up, x.Value));
            plc.AxisX = x ?? z;
            if (y != null)
                plc.AxisY = y.Value;
            sh.InstancePlacement = plc;
            if (sh.InstanceData.RootPlanes == null)
                sh.InstanceData.RootPlanes = new Dictionary<string, PlaneReference>();
            foreach (var kv in rootPlanes ?? new Dictionary<RootPoint, PlaneReference>())
            {
                if (kv.Key?.Code == null || kv.Value == null)
                    continue;
                kv.Value.CalRTOrLT = RodToPlane(kv.Key, kv.Value.GeometryPlane);
                sh.InstanceData.RootPlanes[kv.Key.Code] = kv.Value;
                string side = SideOf(kv.Key.Code);
                if (side == null)
                    continue;
                sh.RemoveParameter(side);
                sh.AddInstanceParameter(side, kv.Value.CalRTOrLT);
            }
            sh.MEPPipeNoList = GetMEPPipeLayersBySH(sh, meps);
            if (assemblyRootSH != null && assemblyRootSH != sh)
                sh.RootSHID = assemblyRootSH.InstanceID;
            return true;
        }

        /// <summary>The host support of a nested or anti-seismic part sized as CalculateSH does.</summary>
        public static bool CalculateSHForParent(MEPDataList meps, Dictionary<RootPoint, PlaneReference> rootPlanes, Plane secPlane, bool bCanReverse, SHInstance sh, SHInstance parent)
            => CalculateSH(meps, rootPlanes, secPlane, bCanReverse, sh, parent);

        /// <summary>Each sub part of the support sized to the same roots.</summary>
        public static bool CalculateSubpart(MEPDataList meps, Dictionary<RootPoint, PlaneReference> rootPlanes, Plane secPlane, SHInstance sh, SHInstance assemblyRootSH)
        {
            bool ok = true;
            foreach (var part in sh.PartToSHInstanceList?.Values ?? Enumerable.Empty<SHInstance>())
                ok &= CalculateSH(meps, rootPlanes, secPlane, false, part, assemblyRootSH ?? sh);
            return ok;
        }

        /// <summary>An anti-seismic brace placed at the point on its host supports, its roots the planes given.</summary>
        public static bool CalculateSHAntiSeismic(SHInstance sh, Point3D refPt, List<string> avRootSHIds, Dictionary<RootPoint, PlaneReference> rootPlanes, SHInstance assemblyRootSH)
        {
            var plane = new Plane();
            plane.OrginalPt = refPt;
            plane.Normal = sh.InstancePlacement.AxisX;
            var meps = new MEPDataList();
            foreach (string id in avRootSHIds ?? new List<string>())
            {
                SHInstance host = null;
                if (Host.getSHInstance(id, ref host, false) && host != null)
                {
                    sh.AntiSeisParentSHID = id;
                    meps.AddRange(Host.getMepDatasBySH(host) ?? new MEPDataList());
                    break;
                }
            }
            if (meps.Count == 0)
                return false;
            return CalculateSH(meps, rootPlanes, plane, false, sh, assemblyRootSH);
        }

        /// <summary>The services numbered by layer (as GetMEPPipeLayersBySH), for the roots chosen.</summary>
        public static Dictionary<int, MEPModelData> GetExistingMEPPipeLayers(SHInstance sh, MEPDataList meps, Dictionary<RootPoint, PlaneReference> rootPlanes, Plane secPlane, bool bCheckRange)
        {
            try
            {
                return GetMEPPipeLayersBySH(sh, meps);
            }
            catch (SHOutOfRangeException)
            {
                if (bCheckRange)
                    throw;
                return new Dictionary<int, MEPModelData>();
            }
        }

        /// <summary>
        /// The clamps for the services the support carries, one per service whose system has a
        /// clamp in the clamp settings of the support's manufacturer; installMEPs gets those services.
        /// </summary>
        public static Dictionary<SHInstance, MEPModelData> GetInstallClampInstances(SHInstance sh, MEPDataList meps, MEPDataList installMEPs)
        {
            var result = new Dictionary<SHInstance, MEPModelData>();
            var config = XMLClampConfig.Deserialize(XMLClampConfig.GetHistoryConfigFile());
            var manu = config?.GetXMLManufacturer(sh.FamilyData.ManufacturerCode);
            if (manu == null || meps == null)
                return result;
            string qpd = SHCommonSettings.GetQPDNameByManufacturer(sh.FamilyData.ManufacturerCode);
            var families = new SHFamilyList();
            if (qpd == null || !GetAllSHFamilyFromQPD(SHCommonSettings.SHQPDFullName(qpd), SHCommonSettings.SHQSHFullName(qpd), null, ref families))
                return result;
            foreach (var mep in meps)
            {
                string clampId = manu.GetClampIdByClassification(Host.GetPipeSystemClassification(mep))
                                 ?? manu.GetClampIdByType(Host.GetMEPSystemTypeStr(mep.Id));
                var family = clampId == null ? null : families.FirstOrDefault(f => f.FamilyData.ID == clampId);
                if (family == null)
                    continue;
                var clamp = GenerateSHInstance(family, family.SymbolDataList?.Keys.FirstOrDefault());
                Placement plc = sh.InstancePlacement;
                plc.Location = SHEditLogic.GetClosePoint(mep.StartPoint, mep.EndPoint, sh.InstancePlacement.Location);
                clamp.InstancePlacement = plc;
                result.Add(clamp, mep);
                installMEPs?.Add(mep);
            }
            return result;
        }

        /// <summary>On a double clamp cross arm, the clamp on the positive side is the clamp turned to face along the arm.</summary>
        public static void ModifyPositiveClampForDoubleCrossArm(SHInstance crossArm, MEPDataList meps, SHInstance clamp, ref SHInstance newClamp)
        {
            newClamp = clamp;
            if (!JudgeIsDoubleClampCrossArm(crossArm.FamilyData))
                return;
            Placement plc = clamp.InstancePlacement;
            Vector3D x = crossArm.InstancePlacement.AxisX;
            if (plc.AxisX.X * x.X + plc.AxisX.Y * x.Y + plc.AxisX.Z * x.Z < 0)
            {
                plc.AxisX = new Vector3D(-plc.AxisX.X, -plc.AxisX.Y, -plc.AxisX.Z);
                clamp.InstancePlacement = plc;
                clamp.InstanceData.IsPossitive = true;
            }
        }

        /// <summary>The supports of one family replaced by their detailed (high degree) form in the host.</summary>
        public static bool ReplaceHighDegreeSHs(string familyId, List<SHInstance> shs) => Host.ReplaceHighDegreeSHs(familyId, shs);

        /// <summary>The document saved before the detail update, under its own name.</summary>
        public static bool SaveAsProject() => Host.SaveCurDocument();
    }
}
