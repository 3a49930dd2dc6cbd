using System;
using System.Collections.Generic;
using System.Linq;
using AlveVia;
using BrabeRex;

namespace ZalveZo
{
    /// <summary>Copy, array, reset, delete and family change of placed supports, through the host.</summary>
    public partial class SHEditLogic
    {
        static ISHInteraction Host => SHInteractionManager.GetInstance().SHInteraction;

        #region copy and array

        /// <summary>Arrays need a document to place in.</summary>
        public static bool checkArraySHIsAvailable() => Host != null && !string.IsNullOrEmpty(Host.GetCurDocumentTitle());

        /// <summary>The support copied onto services the user picks, at each point picked, until the user cancels.</summary>
        public static bool copySHToPipe(SHInstance sh, List<string> copiedSHIds)
        {
            if (sh == null)
                return false;
            var pt = new Point3D();
            MEPModelData mep = null;
            while (SHInstallLogic.PickPipe(ref mep, ref pt))
            {
                var dir = new Vector3D();
                copySHToPipeList(sh, pt, new List<ElementIdentify> { new ElementIdentify(mep.Id, mep.LinkInstanceID) }, copiedSHIds, ref dir, true, null);
            }
            return copiedSHIds.Count > 0;
        }

        /// <summary>
        /// The support copied by the host to the point (moved by the difference from its own
        /// place), laid there on the first service as an install lays one and related to it (its
        /// size follows the service in updateSHFamilySymbol); the copy's id goes into copiedSHIds
        /// and pipeDir gets the service's direction. A support that cannot be copied is listed in
        /// failedIds.
        /// </summary>
        public static bool copySHToPipeList(SHInstance sh, Point3D pickPt, List<ElementIdentify> mepIds, List<string> copiedSHIds, ref Vector3D pipeDir,
            bool bPicked, List<string> failedIds)
        {
            Point3D from = sh.InstancePlacement.Location;
            var move = new Vector3D(pickPt.X - from.X, pickPt.Y - from.Y, pickPt.Z - from.Z);
            MEPModelData mep = null;
            if (mepIds != null && mepIds.Count > 0)
            {
                Point3D at = pickPt;
                mep = Host.getMEPModelData(mepIds[0], ref at);
                if (mep != null)
                    pipeDir = mep.GetMEPNormal();
            }
            // a picked copy runs in the copy command's open transaction; an arrayed one in its own (the array's)
            string id = null;
            if (bPicked)
                TurnToService(id = Host.copySHInstance(sh.InstanceID, move), mep);
            else
                Host.copySHInstanceInTransaction(sh.InstanceID, move, copied => { TurnToService(id = copied, mep); return true; });
            if (string.IsNullOrEmpty(id))
            {
                failedIds?.Add(sh.InstanceID);
                return false;
            }
            copiedSHIds.Add(id);
            return true;
        }

        /// <summary>The copy laid at its place on the service (LayOnService), and related to the service alone.</summary>
        static void TurnToService(string id, MEPModelData mep)
        {
            SHInstance copy = null;
            if (string.IsNullOrEmpty(id) || mep == null || !Host.getSHInstance(id, ref copy, true) || copy == null)
                return;
            LayOnService(copy, mep);
            Host.transformInstanceLocation(id, copy, true);
            Host.UpdateRelationSHAndMEP(copy, new MEPDataList { mep });
            Host.modifyInstanceParameters(id, copy, true);
        }

        /// <summary>
        /// The support laid at its place as an install there lays one: run along the service,
        /// sized to the roots found above it and fixed to them, its distance along the service its
        /// own.
        /// </summary>
        static void LayOnService(SHInstance sh, MEPModelData mep)
        {
            var meps = new MEPDataList { mep };
            Point3D at = sh.InstancePlacement.Location;
            var rootInfos = new List<SHRootInfo>();
            var secPlane = new Plane();
            SHInstallLogic.AutoPickRootAndSecPlane(meps, sh, new List<SHInstance>(), null, at, ref rootInfos, ref secPlane);
            SHInstallLogic.CalculateSH(meps, rootInfos.Where(r => r.AvRootPlanes.ContainsKey(r.CurRootType)).ToDictionary(r => r.RootPt, r => r.AvRootPlanes[r.CurRootType]), secPlane, false, sh);
            sh.InstanceData.DistanceToMepHead = SHInstallLogic.calulateDistanceMepAndSH(mep, at);
            Host.resetInstanceRootRelation(ref sh, false);
        }

        internal static Vector3D Cross(Vector3D a, Vector3D b) => new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        /// <summary>The vector of length 1 along v; null for a zero one.</summary>
        internal static Vector3D? Unit(Vector3D v)
        {
            double l = Math.Sqrt(v.X * v.X + v.Y * v.Y + v.Z * v.Z);
            return l < 1e-9 ? (Vector3D?)null : new Vector3D(v.X / l, v.Y / l, v.Z / l);
        }

        /// <summary>Where the array of the support falls: the host counts places along its services.</summary>
        public static bool getArraySHPosition(string shId, SHArrayData arrayData, Dictionary<Point3D, List<ElementIdentify>> positions)
        {
            SHInstance sh = null;
            if (!Host.getSHInstance(shId, ref sh, false) || sh == null)
                return false;
            var mepIds = (Host.getMepDatasBySH(sh) ?? new MEPDataList()).Select(m => new ElementIdentify(m.Id, m.LinkInstanceID)).ToList();
            if (mepIds.Count == 0)
                return false;
            return Host.CalculateArraySHNum(mepIds, sh.InstancePlacement.Location, arrayData, positions);
        }

        /// <summary>
        /// A host copy carried services that integrated supports stand on: those services' ids go
        /// into copiedMEPIds, and true when there is any.
        /// </summary>
        public static bool checkAssociatedChangeIsAvailable(Dictionary<string, SHInstance> allSHs, List<string> changedIds, HashSet<string> copiedMEPIds)
        {
            if (allSHs == null || changedIds == null)
                return false;
            var changed = new HashSet<string>(changedIds);
            foreach (var sh in allSHs.Values)
            {
                if (sh == null || !sh.InstanceData.IsAutoIntergrated)
                    continue;
                foreach (var mep in sh.MEPPipeNoList.Values)
                    if (mep != null && changed.Contains(mep.Id))
                        copiedMEPIds.Add(mep.Id);
            }
            return copiedMEPIds.Count > 0;
        }

        /// <summary>The integrated supports of the copied services are copied with them (IntegratedSHCopy), the new ones under the same root.</summary>
        public static void copyIntegratedSH(Dictionary<string, SHInstance> allSHs, List<string> changedIds, HashSet<string> copiedMEPIds)
        {
            foreach (var kv in allSHs)
            {
                var sh = kv.Value;
                if (sh == null || !sh.InstanceData.IsAutoIntergrated || !sh.MEPPipeNoList.Values.Any(m => m != null && copiedMEPIds.Contains(m.Id)))
                    continue;
                var copy = new IntegratedSHCopy { RootId = sh.RootSHID };
                copy.execute(kv.Key, sh.InstancePlacement.Location);
            }
        }

        #endregion

        #region reset, delete, family

        /// <summary>The support laid again on its services by the host.</summary>
        public static bool resetSH(string shId)
        {
            SHInstance sh = null;
            if (!Host.getSHInstance(shId, ref sh, true) || sh == null)
                return false;
            return Host.resetSHInTransaction(sh, null);
        }

        /// <summary>A support whose services were all deleted is deleted; one that keeps some is laid again.</summary>
        public static bool deleteOrResetSH(string shId, HashSet<string> changedIds)
        {
            SHInstance sh = null;
            if (!Host.getSHInstance(shId, ref sh, true) || sh == null)
                return false;
            var meps = Host.getMepDatasBySH(sh);
            if (meps == null || meps.Count == 0 || meps.All(m => changedIds != null && changedIds.Contains(m.Id)))
                return Host.deleteSHInTransaction(shId, true);
            return Host.resetSHInTransaction(sh, null);
        }

        /// <summary>
        /// The support's symbol changed in the host to the one its services now call for: its own
        /// while its library's conditions (DN...) hold for them, else the first size of its family
        /// that they meet; false when its library holds its family but no size for them.
        /// </summary>
        public static bool updateSHFamilySymbol(SHInstance sh)
        {
            var meps = Host.getMepDatasBySH(sh) ?? new MEPDataList();
            var families = new SHFamilyList();
            SHFamily family = null;
            if (getSHFamilyListByInstance(sh.FamilyData.ManufacturerCode, sh, null, ref families) && families.Any(f => f.FamilyData.ID == sh.FamilyData.ID))
            {
                if (!getSHFamilyValidSymbolByInstance(sh, meps, ref family))
                    return false;
                if (!family.SymbolDataList.ContainsKey(sh.SymbolData.ID ?? ""))
                {
                    var symbol = family.SymbolDataList.First();
                    sh.SymbolData = new SHSymbolProperty(symbol.Value);
                    SHInstanceProperty sized;
                    if (family.InstanceDataList != null && family.InstanceDataList.TryGetValue(symbol.Key, out sized))
                        sh.InstanceData.SubPartSpecList = new SHInstanceProperty(sized).SubPartSpecList;
                    bool existed = false;
                    if (!SHInstallLogic.ConvertFamily(sh, ref existed))
                        return false;
                }
            }
            // the support made again has lost its roots: laid again where it stands
            return Host.updateSHFamilySymbolInTransaction(sh, meps, sh.InstanceID, null, id =>
            {
                if (meps.Count == 0)
                    return false;
                LayOnService(sh, meps[0]);
                Host.modifyInstanceParameters(id, sh, true);
                return true;
            });
        }

        /// <summary>The conditions the support's own family meets, for choosing another one for its services.</summary>
        public static void getFamilyConditionsByInstance(string manufacturerCode, SHInstance sh, MEPDataList meps, ref Dictionary<string, ConditionMatch> conditions)
        {
            conditions = conditions ?? new Dictionary<string, ConditionMatch>();
            var fp = sh.FamilyData;
            conditions[SHConditionKey.SYTEMTYPEKEY] = new IntConditionMatch(Operator.Equal, (int)fp.SystemType);
            conditions[SHConditionKey.SYTEMSHAPETYPEKEY] = new IntConditionMatch(Operator.Equal, (int)fp.SystemShapeType);
            conditions[SHConditionKey.INSTALLMODEKEY] = new IntConditionMatch(Operator.Equal, (int)fp.InstallMode);
            conditions[SHConditionKey.MEPCOUNTKEY] = new IntConditionMatch(Operator.GreaterEqual, meps == null ? 0 : meps.Count);
        }

        /// <summary>The families of the manufacturer that could replace the support on its services.</summary>
        public static bool getSHFamilyListByInstance(string manufacturerCode, SHInstance sh, MEPDataList meps, ref SHFamilyList families)
        {
            Dictionary<string, ConditionMatch> conditions = null;
            getFamilyConditionsByInstance(manufacturerCode, sh, meps, ref conditions);
            return SHInstallLogic.ChooseSHData(manufacturerCode, meps, conditions, ref families);
        }

        /// <summary>The support's own family, as its library holds it, when it still fits the services.</summary>
        public static bool getSHFamilyValidSymbolByInstance(SHInstance sh, MEPDataList meps, ref SHFamily family)
        {
            var families = new SHFamilyList();
            if (!getSHFamilyListByInstance(sh.FamilyData.ManufacturerCode, sh, meps, ref families))
                return false;
            family = families.FirstOrDefault(f => f.FamilyData.ID == sh.FamilyData.ID);
            return family != null;
        }

        /// <summary>
        /// The families that fit every other group of services too (the same support put on
        /// several groups); the fitting ones go into result.
        /// </summary>
        public static bool filterSHListByMutiMEPDataList(SHFamilyList families, List<MEPDataList> otherMEPs, bool bInsulation, SHFamilyList result)
        {
            result.Clear();
            foreach (SHFamily f in families ?? new SHFamilyList())
            {
                if (bInsulation && f.FamilyData.SupportInsulation != InsulationType.Yes && f.FamilyData.SupportInsulation != InsulationType.NEED_INSULATION)
                    continue;
                if (otherMEPs == null || otherMEPs.All(g => g == null || f.FamilyData.MEPCount <= 0 || g.Count <= f.FamilyData.MEPCount))
                    result.Add(f);
            }
            return result.Count > 0;
        }

        #endregion

        #region roots

        /// <summary>The support's root: itself when it has none; with bTop, the top of the chain, else its direct root.</summary>
        public static SHInstance getRootSHInstance(SHInstance sh, bool bTop)
        {
            SHInstance cur = sh;
            var seen = new HashSet<string>();
            while (cur != null && !string.IsNullOrEmpty(cur.RootSHID) && seen.Add(cur.InstanceID ?? ""))
            {
                SHInstance root = null;
                if (!Host.getSHInstance(cur.RootSHID, ref root, true) || root == null)
                    break;
                cur = root;
                if (!bTop)
                    break;
            }
            return cur;
        }

        /// <summary>The id of the support's direct root, its own when it has none.</summary>
        public static string getSHDirectRootId(SHInstance sh) => string.IsNullOrEmpty(sh.RootSHID) ? sh.InstanceID : sh.RootSHID;

        #endregion
    }
}
