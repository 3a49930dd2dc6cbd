using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrabeRex;

namespace ZalveZo
{
    /// <summary>What the install and modify dialogs (031) ask of the support logic: families, roots, sizes, places.</summary>
    public partial class SHInstallLogic
    {
        #region families

        /// <summary>The families of a product library (.qsh beside the .qpd, which holds their sizes) that meet every condition given.</summary>
        public static bool GetAllSHFamilyFromQPD(string qpdFullName, string qshFullName, Dictionary<string, ConditionMatch> conditions, ref SHFamilyList result)
        {
            result = new SHFamilyList();
            List<SHFamilyProperty> families = ProductLibrary.ReadFamilies(qshFullName);
            if (families == null)
                return false;
            List<SHFamily> sizes = ProductLibrary.ReadSizes(qpdFullName);
            foreach (SHFamilyProperty fp in families)
            {
                var family = ProductLibrary.ToFamily(fp, sizes);
                if (conditions == null || conditions.All(c => c.Value == null || ProductLibrary.Matches(fp, c.Key, c.Value)))
                    result.Add(family);
            }
            return true;
        }

        /// <summary>The families of the manufacturer's library that fit the services and conditions.</summary>
        public static bool ChooseSHData(string manufacturerCode, MEPDataList meps, Dictionary<string, ConditionMatch> conditions, ref SHFamilyList families)
        {
            string qpd = SHCommonSettings.GetQPDNameByManufacturer(manufacturerCode);
            if (qpd == null)
            {
                families = new SHFamilyList();
                return false;
            }
            if (!GetAllSHFamilyFromQPD(SHCommonSettings.SHQPDFullName(qpd), SHCommonSettings.SHQSHFullName(qpd), conditions, ref families))
                return false;
            int count = meps == null ? 0 : meps.Count;
            families.RemoveAll(f => f.FamilyData.MEPCount > 0 && count > f.FamilyData.MEPCount);
            // each family with only the sizes whose conditions (DN...) every service meets
            for (int i = families.Count - 1; i >= 0 && count > 0; i--)
            {
                SHFamily fitting = families[i];
                foreach (MEPModelData mep in meps)
                    if (fitting != null && mep != null && !SHCommonLogic.filterPartSpecByMepPipe(fitting, mep, out fitting))
                        fitting = null;
                if (fitting == null)
                    families.RemoveAt(i);
                else
                    families[i] = fitting;
            }
            families.Sort();
            return families.Count > 0;
        }

        /// <summary>The preview picture kept beside the manufacturer's library: &lt;library folder&gt;/&lt;qpd&gt;/&lt;family id&gt;.png.</summary>
        public static bool GetFamilyPreviewFromQSH(string qpdName, string familyId, ref List<byte> image)
        {
            if (qpdName == null || familyId == null)
                return false;
            string file = Path.Combine(SHCommonSettings.SHDataProductPath ?? "", qpdName, familyId + ".png");
            if (!File.Exists(file))
                return false;
            image = new List<byte>(File.ReadAllBytes(file));
            return true;
        }

        /// <summary>A new support of the family with the symbol given, its parameters from the symbol.</summary>
        public static SHInstance GenerateSHInstance(SHFamily family, string symbolId)
        {
            var sh = new SHInstance();
            sh.FamilyData = family.FamilyData;
            SHSymbolProperty symbol;
            if (symbolId != null && family.SymbolDataList != null && family.SymbolDataList.TryGetValue(symbolId, out symbol))
                sh.SymbolData = new SHSymbolProperty(symbol);
            SHInstanceProperty ip;
            if (symbolId != null && family.InstanceDataList != null && family.InstanceDataList.TryGetValue(symbolId, out ip))
                sh.InstanceData = new SHInstanceProperty(ip);
            sh.InstanceID = Guid.NewGuid().ToString();
            return sh;
        }

        /// <summary>Anti-seismic families whose joint can take one of the available roots; all when no root support is given.</summary>
        public static SHFamilyList FilterAntiSeismicByJointType(List<string> avRootSHIds, SHFamilyList families)
        {
            if (avRootSHIds == null || avRootSHIds.Count == 0 || families == null)
                return families;
            var result = new SHFamilyList();
            foreach (SHFamily f in families)
                if (f.FamilyData.UsageFlag != SHUsageFlag.AntiSeismic || f.FamilyData.InstallConnMode != InstallConnectionMode.NOTSUPPORT)
                    result.Add(f);
            return result;
        }

        /// <summary>A copy of the steel symbol, parameters and properties with it.</summary>
        public static bool CreateSteelSymbol(SHSteelSymbolProperty source, ref SHSteelSymbolProperty target)
        {
            if (source == null)
                return false;
            target = new SHSteelSymbolProperty
            {
                ID = source.ID,
                Specification = source.Specification,
                UnitWeight = source.UnitWeight,
                ParaValues = new Dictionary<string, double>(source.ParaValues ?? new Dictionary<string, double>()),
                SectionData = source.SectionData,
                MechanicalData = source.MechanicalData,
            };
            return true;
        }

        #endregion

        #region kinds of support

        /// <summary>A clamp: used to install clamps, or an anchor clamp.</summary>
        public static bool JudgeSHInstanceIsClamp(SHFamilyProperty family)
            => family != null && (family.UsageFlag == SHUsageFlag.InstallClamp || family.UsageFlag == SHUsageFlag.SH_CLAMP_ANCHOR);

        /// <summary>A cross arm carrying clamps on both sides: a clamp family with two rods.</summary>
        public static bool JudgeIsDoubleClampCrossArm(SHFamilyProperty family)
            => family != null && family.ConnectType == SHConnectType.SpecialAndClampingBracket && family.RodNum == 2;

        /// <summary>An anti-seismic bracket: its family is used as one.</summary>
        public static bool IsAntiSeismicBracket(SHInstance sh) => sh != null && sh.FamilyData.UsageFlag == SHUsageFlag.AntiSeismic;

        /// <summary>A product that takes seismic bracing (the family supports it).</summary>
        public static bool JudgeDraritraProduct(SHInstance sh) => sh != null && sh.FamilyData.SupportSeismic == 1;

        /// <summary>A sub part that is the root part of a braced product.</summary>
        public static bool JudgeIsDraritraRootPart(SHInstance part)
            => part != null && part.IsAssemblyRootPart();

        /// <summary>How far a braced product's root part moves off the beam edge (mm).</summary>
        public static double GetMoveLengthForDraritraRootPart() => 50.0;

        /// <summary>Whether one of the support's root points may face any direction.</summary>
        public static bool IsRootPointsAnyDirection(SHInstance sh)
        {
            foreach (var kv in sh.FamilyData.SubPartList ?? new Dictionary<int, SHSubPartProperty>())
                if (kv.Value != null && kv.Value.ParametersMap != null && kv.Value.ParametersMap.ContainsKey("AnyDirection"))
                    return true;
            return sh.FamilyData.InstallMode == SHInstallMode.eBalustradeMode;
        }

        #endregion

        #region parameters

        /// <summary>The instance parameters shown to the user, and the symbol's hidden ones.</summary>
        public static void GetInstancePropertyParameters(SHInstance sh, ref List<string> instanceParams, ref List<string> symbolHiddenParams)
        {
            instanceParams = new List<string>(sh.InstanceData.InstanceParameters?.Keys ?? Enumerable.Empty<string>());
            symbolHiddenParams = new List<string>();
            foreach (string name in sh.SymbolData.TypeParameters?.Keys ?? Enumerable.Empty<string>())
                if (!instanceParams.Contains(name))
                    symbolHiddenParams.Add(name);
        }

        /// <summary>
        /// The parts' parameters derived again from the support's ("name_partNo" on the support is
        /// "name" on part partNo), down the parts; the model changes only when the dialog's choice
        /// is applied.
        /// </summary>
        public static void ModifySHParameters(SHInstance sh)
        {
            if (sh == null || sh.PartToSHInstanceList == null)
                return;
            Dictionary<string, double> all = sh.GetAllParameters();
            foreach (var kv in sh.PartToSHInstanceList)
            {
                if (kv.Value == null)
                    continue;
                foreach (string name in kv.Value.InstanceData.InstanceParameters.Keys.ToList())
                    if (all.ContainsKey(name + "_" + kv.Key))
                        kv.Value.InstanceData.InstanceParameters[name] = all[name + "_" + kv.Key];
                ModifySHParameters(kv.Value);
            }
        }

        /// <summary>The sub part's parameters (from a new steel or part symbol) set on the support as "name_partNo".</summary>
        public static void ModifySHFromSubPartParas(SHInstance sh, int partNo, Dictionary<string, double> parameters)
        {
            if (sh == null || parameters == null)
                return;
            foreach (var kv in parameters)
            {
                sh.RemoveParameter(kv.Key + "_" + partNo);
                sh.AddInstanceParameter(kv.Key + "_" + partNo, kv.Value);
            }
            SHInstance part;
            if (sh.PartToSHInstanceList != null && sh.PartToSHInstanceList.TryGetValue(partNo, out part) && part != null)
                foreach (var kv in parameters)
                {
                    part.RemoveParameter(kv.Key);
                    part.AddInstanceParameter(kv.Key, kv.Value);
                }
        }

        /// <summary>
        /// When a parameter changed from its old value, the install points follow the symbol's:
        /// the support's entries for roots the symbol has no more go, the symbol's new ones come in.
        /// </summary>
        public static void UpdataInstallParaInfo(SHInstance sh, Dictionary<string, double> oldParams)
        {
            if (sh == null || oldParams == null || sh.SymbolData.InstallPointsList == null)
                return;
            var now = sh.GetAllParameters();
            if (!oldParams.Any(kv => !now.ContainsKey(kv.Key) || now[kv.Key] != kv.Value))
                return;
            var mine = sh.InstanceData.InstallPointsList ?? (sh.InstanceData.InstallPointsList = new Dictionary<string, RootInstallInfo>());
            foreach (string gone in mine.Keys.Where(k => !sh.SymbolData.InstallPointsList.ContainsKey(k)).ToList())
                mine.Remove(gone);
            foreach (var kv in sh.SymbolData.InstallPointsList)
                if (!mine.ContainsKey(kv.Key))
                    mine.Add(kv.Key, kv.Value);
        }

        /// <summary>For each parameter, the root points (by code) it relates to: those whose sub code names it.</summary>
        public static void FindRelationParasAndRootPt(ref Dictionary<string, List<string>> paraToRootCodes, SHInstance sh, bool bVertical)
        {
            if (paraToRootCodes == null)
                paraToRootCodes = new Dictionary<string, List<string>>();
            foreach (var spec in sh.FamilyData.SubPartList ?? new Dictionary<int, SHSubPartProperty>())
            {
                if (spec.Value?.ParametersMap == null)
                    continue;
                foreach (var map in spec.Value.ParametersMap)
                {
                    if (!(map.Key.StartsWith("LT") || map.Key.StartsWith("RT") || (bVertical && map.Key.StartsWith("H"))))
                        continue;
                    List<string> codes;
                    if (!paraToRootCodes.TryGetValue(map.Value, out codes))
                        paraToRootCodes[map.Value] = codes = new List<string>();
                    if (!codes.Contains(map.Key))
                        codes.Add(map.Key);
                }
            }
        }

        #endregion

        #region places along the service

        /// <summary>The length of the service's axis.</summary>
        public static double calculateMEPLength(MEPModelData mep) => Distance(mep.StartPoint, mep.EndPoint);

        /// <summary>The distance from the service's start to the point, along its axis.</summary>
        public static double calulateDistanceMepAndSH(MEPModelData mep, Point3D pt)
        {
            Point3D onAxis = SHEditLogic.GetClosePoint(mep.StartPoint, mep.EndPoint, pt);
            return Distance(mep.StartPoint, onAxis);
        }

        /// <summary>
        /// The point moved along the service to the distance given from its start; false when that
        /// falls outside the service and bLimit is set.
        /// </summary>
        public static bool setNewSHLocation(MEPModelData mep, ref Point3D pt, double distanceFromStart, bool bLimit)
        {
            double len = calculateMEPLength(mep);
            if (len == 0 || (bLimit && (distanceFromStart < 0 || distanceFromStart > len)))
                return false;
            double t = distanceFromStart / len;
            Point3D s = mep.StartPoint, e = mep.EndPoint;
            pt = new Point3D(s.X + (e.X - s.X) * t, s.Y + (e.Y - s.Y) * t, s.Z + (e.Z - s.Z) * t);
            return true;
        }

        /// <summary>The distance from the bottom of the service (its axis less half its height) to the root plane.</summary>
        public static double DisBetweenMEPBotAndRoot(MEPModelData mep, PlaneReference root)
        {
            Plane pl = root.GeometryPlane;
            Point3D c = Mid(mep);
            double d = Math.Abs((c.X - pl.OrginalPt.X) * pl.Normal.X + (c.Y - pl.OrginalPt.Y) * pl.Normal.Y + (c.Z - pl.OrginalPt.Z) * pl.Normal.Z)
                       / Math.Max(1e-12, Math.Sqrt(pl.Normal.X * pl.Normal.X + pl.Normal.Y * pl.Normal.Y + pl.Normal.Z * pl.Normal.Z));
            return d - HalfHeight(mep);
        }

        static double HalfHeight(MEPModelData mep)
        {
            var p = mep as PipeData;
            return (p != null ? p.OutDiameter / 2 : 0) + (mep.HasInsualthick() ? mep.Insualthickness : 0);
        }

        /// <summary>
        /// The beam face's width across the direction given, with its centre line point; 0 when
        /// the face has fewer than two bound points.
        /// </summary>
        public static double GetBeamPlaneWidth(PlaneReference beamPlane, Vector3D along, ref Point3D center)
        {
            var pts = beamPlane?.GeometryPlane?.BoundPts;
            if (pts == null || pts.Count < 2)
                return 0;
            // Across = normal x along
            Vector3D n = beamPlane.GeometryPlane.Normal;
            var across = new Vector3D(n.Y * along.Z - n.Z * along.Y, n.Z * along.X - n.X * along.Z, n.X * along.Y - n.Y * along.X);
            double min = double.MaxValue, max = double.MinValue;
            Point3D o = pts[0];
            foreach (var p in pts)
            {
                double v = (p.X - o.X) * across.X + (p.Y - o.Y) * across.Y + (p.Z - o.Z) * across.Z;
                min = Math.Min(min, v);
                max = Math.Max(max, v);
            }
            double l = Math.Sqrt(across.X * across.X + across.Y * across.Y + across.Z * across.Z);
            if (l == 0)
                return 0;
            double m = (min + max) / 2 / (l * l);
            center = new Point3D(o.X + across.X * m, o.Y + across.Y * m, o.Z + across.Z * m);
            return (max - min) / l;
        }

        static double Distance(Point3D a, Point3D b)
            => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y) + (a.Z - b.Z) * (a.Z - b.Z));

        #endregion

        #region roots

        /// <summary>
        /// The side parameter a root point sets: the first root (code 0) is the left (LT), the
        /// second (code 1) the right (RT); a code already naming a side keeps it.
        /// </summary>
        internal static string SideOf(string code)
        {
            if (code == null) return null;
            if (code.StartsWith("LT") || code == "0") return "LT";
            if (code.StartsWith("RT") || code == "1") return "RT";
            return null;
        }

        /// <summary>Whether the left and right root planes (LT, RT) stand on a beam.</summary>
        public static void GetLtRtPlaneIsBeam(SHInstance sh, ref bool bLtIsBeam, ref bool bRtIsBeam, Dictionary<RootPoint, PlaneReference> rootPlanes, MEPDataList meps)
        {
            bLtIsBeam = bRtIsBeam = false;
            if (rootPlanes == null)
                return;
            foreach (var kv in rootPlanes)
            {
                bool beam = kv.Value != null && (kv.Value.RootType == RootPartType.SteelBeam || kv.Value.RootType == RootPartType.eBeam);
                string side = SideOf(kv.Key.Code);
                if (side == "LT") bLtIsBeam |= beam;
                if (side == "RT") bRtIsBeam |= beam;
            }
        }

        /// <summary>The roots chosen, kept on the support: each root point's current plane under its code.</summary>
        public static void saveRootToSHInstance(ref SHInstance sh, List<SHRootInfo> rootInfos)
        {
            if (sh.InstanceData.RootPlanes == null)
                sh.InstanceData.RootPlanes = new Dictionary<string, PlaneReference>();
            foreach (var info in rootInfos ?? new List<SHRootInfo>())
            {
                PlaneReference pl;
                if (info.RootPt?.Code != null && info.AvRootPlanes != null && info.AvRootPlanes.TryGetValue(info.CurRootType, out pl))
                    sh.InstanceData.RootPlanes[info.RootPt.Code] = pl;
            }
        }

        /// <summary>Left and right (LT, RT) come from the roots chosen: the distance of each root point to its plane.</summary>
        public static void UpdataLtOrRt(SHInstance sh, List<SHRootInfo> rootInfos)
        {
            foreach (var info in rootInfos ?? new List<SHRootInfo>())
            {
                PlaneReference pl;
                if (info.RootPt?.Code == null || info.AvRootPlanes == null || !info.AvRootPlanes.TryGetValue(info.CurRootType, out pl) || pl == null)
                    continue;
                string side = SideOf(info.RootPt.Code);
                if (side == null)
                    continue;
                sh.RemoveParameter(side);
                sh.AddInstanceParameter(side, pl.CalRTOrLT);
            }
            sh.LtOrRtIsFromCalcuate = true;
        }

        #endregion
    }
}
