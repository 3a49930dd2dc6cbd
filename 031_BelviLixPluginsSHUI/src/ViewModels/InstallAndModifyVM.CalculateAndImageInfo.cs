/*
 * Works out where the selected instance in m_selectedSH sits and how it is set up, and caches the
 * results so they are not computed twice. calculate() runs a fixed chain of steps. First it picks
 * root planes and a secondary plane, which it caches by family ID. Then it resets the part
 * specification, computes parameters from those planes, computes install info, builds virtual
 * clamps (cached by the key "familyID_symbolID") and finds hosts for preview. m_selRootInfos and
 * m_selSecPlane are written by calculateRootPlanes and read by every later step. ImageInfo is a
 * small bindable item with an order, a bitmap and a Select flag that raises change notifications.
 */
using ZalveZo;
using RenroTix;
using BeldeNia;
using BrabeRex;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal partial class InstallAndModifyVM : CBaseViewModel
    {
        /// <summary>
        /// Static, so it is shared by every view model instance; it is passed as the assembly-root
        /// argument to the CalculateSH, CalculateSHAntiSeismic and CalculateSubpart calls below.
        /// </summary>
        static private SHInstance AssemblyRootSH = null;
        static private string FilterStrNone = "None";
        static private string FilterStrAll = "All";
       
        /// <summary>
        /// Returns early for no selection or for assembly parts. Otherwise it finds or creates the
        /// side-location entry for the family/symbol pair (family "F1" with symbol "S2" gives the
        /// key "F1_S2"). A new entry is registered before the update, so the update fills the same
        /// object that stays in m_allSideLocations.
        /// </summary>
        private void calculateLTRTDis(bool bUpdatePlane = false)
        {
            if (m_selectedSH == null || m_selectedSH.IsAssemblyPart())
            {
                return;
            }

            // 计算 Lt 和 Rt 的距离
            string strTypeID = m_selectedSH.FamilyData.ID + "_" + m_selectedSH.SymbolData.ID;
            SHSideLocationData locationData = null;
            if (m_allSideLocations.ContainsKey(strTypeID))
            {
                locationData = m_allSideLocations[strTypeID];
            }
            else
            {
                locationData = new SHSideLocationData();
                m_allSideLocations.Add(strTypeID, locationData);
            }
            // 更新选中构件的左右支架距离
            SHSideLocationLogic.UpdateLTRTDistance(m_selectedSH, locationData, true, bUpdatePlane);
        }
 
        private void modifyRootPlaneforSomeClamp()
        {
        }

        private void calculateRootPlanes(bool recalculate= false)
        {
            // 移除上一次计算的构件
            if (m_isModifying && String.IsNullOrEmpty(m_selectedSH.InstanceID) && !String.IsNullOrEmpty(m_backupSH.InstanceID)
                && m_avRootSHIds != null && m_avRootSHIds.Contains(m_backupSH.InstanceID))
            {
                m_avRootSHIds.Remove(m_backupSH.InstanceID);
            }

            // 计算根平面
            if (m_selectedSH == null || m_selectedSH.IsAssemblyPart())
            {
                return;
            }
            string strFamilyID = m_selectedSH.FamilyData.ID;

            // The host set is emptied or created here so that, after the loop near the end, it
            // holds only hosts found in this pass.
            if (m_selectedSH.HostSHIdsOfNestSH != null)
            {
                m_selectedSH.HostSHIdsOfNestSH.Clear();
            }
            else
            {
                m_selectedSH.HostSHIdsOfNestSH = new HashSet<string>();
            }

            // 保存指定的根平面
            Dictionary<string, PlaneReference> userSelectRootPlanes = new Dictionary<string, PlaneReference>();
            List<string> cantJointToOriginalPlanePoints = new List<string>();
            // Before the cache for the family is dropped, this saves each root point's beam plane
            // by point code. It also records the points whose current type was beam while other
            // plane types were available. Add throws on a repeated point code, and the indexer
            // throws if an info has no beam plane.
            if (recalculate)
            {
                if (m_allSHRootInfos.ContainsKey(strFamilyID))
                {
                    foreach (SHRootInfo rootInfo in m_allSHRootInfos[strFamilyID])
                    {
                        userSelectRootPlanes.Add(rootInfo.RootPt.Code, rootInfo.AvRootPlanes[RootPartType.RPT_Beam]);
                        if (rootInfo.CurRootType == RootPartType.RPT_Beam && rootInfo.AvRootPlanes.Count>1)
                        {
                            cantJointToOriginalPlanePoints.Add(rootInfo.RootPt.Code);
                        }
                    }
                }

                // Removing both cache entries forces the else branch below to pick roots again.
                m_allSHSecPlanes.Remove(strFamilyID);
                m_allSHRootInfos.Remove(strFamilyID);
            }

            // 计算次面和根定位信息 
            if (m_allSHRootInfos.ContainsKey(strFamilyID))
            {
                m_selSecPlane = m_allSHSecPlanes[strFamilyID];
                m_selRootInfos = m_allSHRootInfos[strFamilyID];
            }
            else
            {
                m_selSecPlane = new Plane();
                m_selRootInfos = new List<SHRootInfo>();

                // 增加检查：
                //     （1）如何是防震架构件，则确保正确找到两侧的梁
                if (SHInstallLogic.IsAntiSeismicBracket(m_selectedSH))
                {
                    SHInstallLogic.AutoPickRootOfAntiSeismic(m_pipeDatas, m_selectedSH, m_avRootSHIds, null, m_outSHPt, ref m_selRootInfos, ref m_selSecPlane);
                }
                else if (m_userSHNormalRelation.ContainsKey(strFamilyID))
                {
                    SHInstallLogic.AutoPickRootAndSecPlaneByDir(m_pipeDatas, m_selectedSH, m_userSHNormalRelation[strFamilyID], m_avRootSHIds, null, m_outPipePt,
                                                                    ref m_selRootInfos, ref m_selSecPlane);
                }
                else
                {
                    SHInstallLogic.AutoPickRootAndSecPlane(m_pipeDatas, m_selectedSH, m_avRootSHIds, null, m_outPipePt, ref m_selRootInfos, ref m_selSecPlane);
                }
                // 把用户选择过的平面替换过来
                foreach (SHRootInfo rootInfo in m_selRootInfos)
                {
                    if (userSelectRootPlanes.ContainsKey(rootInfo.RootPt.Code))
                    {
                        PlaneReference calcu = rootInfo.AvRootPlanes[RootPartType.RPT_Beam];
                        PlaneReference user = userSelectRootPlanes[rootInfo.RootPt.Code];
                        // The user's earlier beam plane is kept only if its normal is parallel to
                        // the newly computed one and not opposite, within a tolerance of 0.01. For
                        // example, with computed (0,0,1) a user normal (0,0,1) is kept, while
                        // (0,0,-1) counts as opposite and the computed plane stays.
                        double zeroValue = 0.01;
                        // 用户选择为梁的时候，目前有Tmp支撑和普通支撑，其中普通支撑构件库和计算平面的法矢相反，Tmp支撑构件库和计算平面平行，且相反
                        if (SHGeometryUitl.IsParallel(calcu.GetNormal(), user.GetNormal(), zeroValue) &&
                           !SHGeometryUitl.IsOpposite(calcu.GetNormal(), user.GetNormal(), zeroValue))
                        {
                            rootInfo.AvRootPlanes[RootPartType.RPT_Beam] = userSelectRootPlanes[rootInfo.RootPt.Code];
                        }
                        else
                        {
                            userSelectRootPlanes[rootInfo.RootPt.Code] = rootInfo.AvRootPlanes[RootPartType.RPT_Beam];
                        }
                    }
                    else if (m_selectedSH.InstanceData.RootPlanes.ContainsKey(rootInfo.RootPt.Code))
                    {
                        PlaneReference userSel = m_selectedSH.InstanceData.RootPlanes[rootInfo.RootPt.Code];
                        if (userSel.IsUserDefinedPlane())
                        {
                            rootInfo.AvRootPlanes[RootPartType.RPT_Beam] = userSel;
                        }
                        if (rootInfo.AvRootPlanes.ContainsKey(userSel.RootType))
                        {
                            rootInfo.CurRootType = m_selectedSH.InstanceData.RootPlanes[rootInfo.RootPt.Code].RootType;
                        }
                    }

                    // Points recorded before the cache was dropped go back to beam, overriding any
                    // type set just above.
                    if (cantJointToOriginalPlanePoints.Contains(rootInfo.RootPt.Code))
                    {
                        rootInfo.CurRootType = RootPartType.RPT_Beam;
                    }
                }

                //update lt or rt
                if (m_selectedSH.LtOrRtIsFromCalcuate)
                {
                    SHInstallLogic.UpdataLtOrRt(m_selectedSH, m_selRootInfos);
                }
                else {
                    m_selectedSH.LtOrRtIsFromCalcuate = true;

                }

                // Only this branch reaches here, and it runs only when the family key was absent,
                // so these Add calls do not hit a duplicate key.
                m_allSHSecPlanes.Add(strFamilyID, m_selSecPlane);
                m_allSHRootInfos.Add(strFamilyID, m_selRootInfos);
            }
            // 更新宿主构件
            foreach (SHRootInfo rootInfo in m_selRootInfos)
            {
                // Only roots currently attached to a nested instance with a non-blank ID become
                // hosts.
                if (rootInfo.CurRootType == RootPartType.RPT_NestSH && !String.IsNullOrWhiteSpace(rootInfo.AvRootPlanes[RootPartType.RPT_NestSH].ID))
                {
                    m_selectedSH.HostSHIdsOfNestSH.Add(rootInfo.AvRootPlanes[RootPartType.RPT_NestSH].ID);
                }
            }
            // Refreshes root property display from the m_selRootInfos just set.
            initRootPPInfo();

        }

        /// <summary>
        /// Needs m_selRootInfos and m_selSecPlane from calculateRootPlanes. Each root point is
        /// mapped to the plane of its current root type. The anti-seismic install mode is computed
        /// from m_outSHPt, and every other mode from the pipes and the secondary plane. Afterwards
        /// the side distances and product properties are refreshed.
        /// </summary>
        private void calculateParameters(bool bCanReverse = false)
        {
            if (m_selectedSH != null)
            {
                // Add throws if two root infos share the same RootPt.
                Dictionary<RootPoint, PlaneReference> rootPoints = new Dictionary<RootPoint, PlaneReference>();
                foreach (SHRootInfo rootInfo in m_selRootInfos)
                {
                    rootPoints.Add(rootInfo.RootPt, rootInfo.AvRootPlanes[rootInfo.CurRootType]);
                }
                if (m_selectedSH.FamilyData.InstallMode == SHInstallMode.SH_Install_AntiSeismic)
                {
                    SHInstallLogic.CalculateSHAntiSeismic(m_selectedSH, m_outSHPt, m_avRootSHIds, rootPoints, AssemblyRootSH);
                }
                else
                {
                    SHInstallLogic.CalculateSH(m_pipeDatas, rootPoints, m_selSecPlane, bCanReverse, m_selectedSH, AssemblyRootSH);

                    // 防止出现空的宿主id
                    if (m_selectedSH.RootSHID == null)
                    {
                        foreach (KeyValuePair<RootPoint, PlaneReference> v in rootPoints)
                        {
                            if (v.Value.RootType == RootPartType.RPT_NestSH)
                            {
                                m_selectedSH.RootSHID = v.Value.ID;
                                break;
                            }
                        }
                    }
                }

                calculateLTRTDis(false);

                initProductPPInfo();
            }  
        }

        /// <summary>
        /// Uses the same root point to current-plane mapping as calculateParameters, but recomputes
        /// only subpart positions.
        /// </summary>
        private void calculatePartPos()
        {
            if (m_selectedSH != null)
            {
                Dictionary<RootPoint, PlaneReference> rootPoints = new Dictionary<RootPoint, PlaneReference>();
                foreach (SHRootInfo rootInfo in m_selRootInfos)
                {
                    rootPoints.Add(rootInfo.RootPt, rootInfo.AvRootPlanes[rootInfo.CurRootType]);
                }
                SHInstallLogic.CalculateSubpart(m_pipeDatas, rootPoints, m_selSecPlane, m_selectedSH, AssemblyRootSH);
            }
        }

        /// <summary>
        /// Assembly parts are calculated through their parent when one is set. The calculator runs
        /// only when recalculate is true or no install info list exists yet. The method returns
        /// false only for no selection or a failed calculation, so cached info counts as success.
        /// </summary>
        private bool calculateInstallInfo_inner(bool recalculate)
        {
            if (m_selectedSH == null)
            {
                return false;
            }
            SHInstance calInfoParent = m_selectedSH;
            if (m_selectedSH.IsAssemblyPart() && m_parentSH != null)
            {
                calInfoParent = m_parentSH;
            }
            if (recalculate || m_selectedSH.ShRootInstallInfoList == null)
            {
                SHCalculateRootInstallInfo installInfoCalculator = new SHCalculateRootInstallInfo(calInfoParent);
                if (!installInfoCalculator.CalRootInstallInfo())
                {
                    return false;
                }
            }
            return true;
        }
        
        private void calculateInstallInfo(bool recalculate=false)
        {
            // Install property info is refreshed only after a successful inner calculation.
            if (m_selectedSH != null && calculateInstallInfo_inner(recalculate))
            {
                initInstallPPInfo(true);
            }
        }

        private void calculate(bool recalculate= false)
        {
            if (m_selectedSH != null)
            {
                // Root planes come first because every later step reads the root infos and
                // secondary plane it sets; parameters are always computed without reversal here.
                calculateRootPlanes(recalculate);
                resetPartSpecification(recalculate);
                calculateParameters(false);
                calculateInstallInfo(recalculate);
                calcuateVirtualClamps();
                GetHostSHForPreview();
            }
        }

        /// <summary>
        /// 如果为武尔特系列构件，则可能需要根据需求修改Lt和Rt计算值。
        /// </summary>
        private void SetModifyLtAndRtForDraritra(ref bool bModifyLt, ref bool bModifyRt)
        {
            // Applies only to products that JudgeDraritraProduct accepts. A flag is only ever
            // cleared, never set, so for inputs (true, true) with only Lt on a beam the result is
            // (false, true).
            if (!SHInstallLogic.JudgeDraritraProduct(m_selectedSH))
            {
                return;
            }
            Dictionary<RootPoint, PlaneReference> rootPoints = new Dictionary<RootPoint, PlaneReference>();
            foreach (SHRootInfo rootInfo in m_selRootInfos)
            {
                rootPoints.Add(rootInfo.RootPt, rootInfo.AvRootPlanes[rootInfo.CurRootType]);
            }
            bool bLtIsBeam = false;
            bool bRtIsBeam = false;
            SHInstallLogic.GetLtRtPlaneIsBeam(m_selectedSH, ref bLtIsBeam, ref bRtIsBeam, rootPoints, m_pipeDatas);
            if (bLtIsBeam)
            {
                bModifyLt = false;
            }
            if (bRtIsBeam)
            {
                bModifyRt = false;
            }
        }

        private void setNewLocation(ref Point3D newPoint)
        {
            // The new point becomes the pipe point and a full recalculation runs with recalculate
            // true, so the cached root planes for this family are picked again.
            m_hasChangedLocation = true;

            m_outPipePt = newPoint;
            calculate(true);
        }

        /// <summary>
        /// 计算虚拟管卡
        /// </summary>
        private void calcuateVirtualClamps()
        {
            // Runs only when batch clamps are shown. Clamp candidates are cached per family/symbol
            // key. A clamp is kept only if its pipe lies close enough to its nested host. Each
            // kept clamp's specification and placement are computed, and extra clamps may be added
            // for some multi-rod families.
            if (m_selectedSH == null)
            {
                return;
            }
            if (!m_ShowBatchClamp)
            {
                return;
            }
            string strTypeID = m_selectedSH.FamilyData.ID + "_" + m_selectedSH.SymbolData.ID;

            List<SHInstance> shClamps = null;
            //已经有算过的就不用重新计算啦
            if (!m_allClampSHInstaces.ContainsKey(strTypeID))
            {
                shClamps = new List<SHInstance>();

                MEPDataList installMEPs = new MEPDataList();

                Dictionary<SHInstance, MEPModelData> clampInstances = SHInstallLogic.GetInstallClampInstances(m_selectedSH, m_pipeDatas, installMEPs);
                //保存当前选择构件的所有管道类型
                List<string> mepTypes = new List<string>();
                foreach (MEPModelData mep in installMEPs)
                {
                    string pipeName = SHCommonLogic.getMepSystemTypeByGuid(mep.Id);
                    if (pipeName != null && !mepTypes.Contains(pipeName))
                    {
                        mepTypes.Add(pipeName);
                    }
                }
                m_allClampPipetypes[strTypeID] = mepTypes;

                foreach (KeyValuePair<SHInstance, MEPModelData> pair in clampInstances)
                {
                    pair.Key.MEPPipeNoList.Add(11, pair.Value);
                    shClamps.Add(pair.Key);
                }
                m_allClampSHInstaces.Add(strTypeID, shClamps);
            }
            else if (m_allClampSHInstaces[strTypeID].Count == 0)//有的构件没有找到管卡
            {
                shClamps = m_allClampSHInstaces[strTypeID];
                MEPDataList installMEPs = new MEPDataList();
                Dictionary<SHInstance, MEPModelData> clampInstances = SHInstallLogic.GetInstallClampInstances(m_selectedSH, m_pipeDatas, installMEPs);
                //保存当前选择构件的所有管道类型
                List<string> mepTypes = new List<string>();
                foreach (MEPModelData mep in installMEPs)
                {
                    string pipeName = SHCommonLogic.getMepSystemTypeByGuid(mep.Id);
                    if (pipeName != null && !mepTypes.Contains(pipeName))
                    {
                        mepTypes.Add(pipeName);
                    }
                }
                m_allClampPipetypes[strTypeID] = mepTypes;

                foreach (KeyValuePair<SHInstance, MEPModelData> pair in clampInstances)
                {
                    pair.Key.MEPPipeNoList.Add(11, pair.Value);
                    shClamps.Add(pair.Key);
                }
            }
            else
            {
                shClamps = m_allClampSHInstaces[strTypeID];
            }


            if (shClamps.Count == 0)
            {
                return;
            }

            List<SHInstance> avRootSH = new List<SHInstance>();
            avRootSH.Add(m_selectedSH);
            List<SHInstance> removeClamps = new List<SHInstance>();
            List<SHInstance> addClamps = new List<SHInstance>();

            // Indexed loop over the cached list; adds and removals are collected and applied after
            // it so indices do not shift mid-loop.
            for (int i = 0; i < shClamps.Count; i++)
            {
                SHInstance clampInstance = shClamps[i];
                if (clampInstance.MEPPipeNoList.Count == 0)
                {
                    continue;
                }
                // Only the first MEP entry of each clamp is used. The pipe point starts at
                // m_outPipePt and is moved to where that pipe meets the selected secondary plane.
                KeyValuePair<int, MEPModelData> pair = clampInstance.MEPPipeNoList.FirstOrDefault();
                MEPModelData mep = pair.Value;
                MEPDataList mepList = new MEPDataList();
                mepList.Add(mep);

                List < SHRootInfo > shRootInfos = new List<SHRootInfo>();
                Plane secPlane = new Plane();
                Point3D pipePt = m_outPipePt;
                SHModelUitl.PipeIntersectPlane(mep, m_selSecPlane, ref pipePt);

                // 若管道与父构件投影点的水平距离 都大于等于 MaxClampDistToCrossArm 则先排除该管卡
                SHInstallLogic.AutoPickRootAndSecPlane(mepList, clampInstance, avRootSH, null, pipePt, ref shRootInfos, ref secPlane);
                bool bCheckInside = false;
                // Only the first root info that has a nested-instance plane is checked, because of
                // the unconditional break. If MaxClampDistToCrossArm were 300, a distance of 250
                // keeps the clamp and 300 removes it.
                foreach (SHRootInfo rootInfo in shRootInfos)
                {
                    if (!rootInfo.AvRootPlanes.ContainsKey(RootPartType.RPT_NestSH))
                    {
                        continue;
                    }
                    PlaneReference hostPlane = rootInfo.AvRootPlanes[RootPartType.RPT_NestSH];
                    double dis = SHInstallLogic.DisBetweenMEPBotAndRoot(mep, hostPlane);
                    if (dis < SHCommonSettings.MaxClampDistToCrossArm)
                    {
                        bCheckInside = true;
                    }
                    break;
                }
                if (!bCheckInside)
                {
                    removeClamps.Add(clampInstance);
                    continue;
                }

                // 初始化计算参数
                bool bFistType = false;
                // Each clamp's specification is reset from AllSymbolSpecs, and then it is placed
                // with no reversal and no assembly root.
                SHCommonLogic.resetSHPartSpecification(ref clampInstance, AllSymbolSpecs, ref bFistType, true);

                Dictionary<RootPoint, PlaneReference> rootPoints = new Dictionary<RootPoint, PlaneReference>();
                foreach (SHRootInfo rootInfo in shRootInfos)
                {
                    rootPoints.Add(rootInfo.RootPt, rootInfo.AvRootPlanes[rootInfo.CurRootType]);
                }
                SHInstallLogic.CalculateSH(mepList, rootPoints, secPlane, false, clampInstance, null);

                //判断构件为4管2层时，如果穿管方向和上面的水平杆方向是正交的，则再生成正交的构件
                if (m_selectedSH.FamilyData.RodNum == 4 && m_selectedSH.FamilyData.UsageFlag == SHUsageFlag.SH_Usage_Universal &&
                    m_selectedSH.FamilyData.MEPCount == 0 && m_selectedSH.FamilyData.LayerNum == 1
                    )
                {
                    SHInstance newsh = null;
                    SHInstallLogic.ModifyPositiveClampForDoubleCrossArm(m_selectedSH, mepList, clampInstance, ref newsh);
                    if (newsh != null)
                    {
                        addClamps.Add(newsh);
                    }
                }
            }

            // Added clamps join the cached list without being processed in this pass. Removed
            // clamps leave the cached list, so later calls no longer see them.
            foreach (SHInstance clamp in addClamps)
            {
                shClamps.Add(clamp);
            }
            foreach (SHInstance needRemove in removeClamps)
            {
                shClamps.Remove(needRemove);
            }
        }
    }

    /// <summary>
    /// Bindable image entry; only Select raises change notifications, while Order and Pic do not.
    /// </summary>
    public class ImageInfo : INotifyPropertyChanged
    {
        private bool m_select;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // Raised only when at least one handler is attached.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public int Order { get; set; }
        public System.Windows.Media.Imaging.BitmapImage Pic { get; set; }
        public bool Select
        {
            get { return m_select; }
            // Notification fires on every set, even when the value is unchanged.
            set
            {
                m_select = value;
                OnPropertyChanged("Select");
            }
        }
    }

}
