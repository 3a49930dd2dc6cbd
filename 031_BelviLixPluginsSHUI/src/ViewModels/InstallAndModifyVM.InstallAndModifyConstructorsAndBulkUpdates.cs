/*
 * Two constructors set up the view model that installs or modifies SH instances, with helpers that
 * copy edits onto other instances. The first constructor serves new placement: it takes pipe data,
 * family conditions and points, builds the manufacturer or generic providers, filters the family
 * list and preselects the first family and symbol. The second constructor serves editing an
 * existing SHInstance: it limits candidate families to ones compatible with that instance and
 * restores its family and symbol. It then recomputes root planes and pipe layers. Both
 * constructors return early, leaving most state unset, when the resource manager or local factory
 * info is unavailable. The bulk helpers push parameter or symbol changes to m_otherSHs, but only
 * when the first of them shares the selected family ID.
 */
using BrabeRex;
using ZalveZo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Windows.Input;
namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal partial class InstallAndModifyVM : CBaseViewModel
    {
        MEPDataList m_pipeDatas = new MEPDataList();
        /// <summary>
        /// Maps a provider description to its sorted, unfiltered family list. Filter code falls
        /// back to this list when filtering leaves nothing.
        /// </summary>
        Dictionary<string, SHFamilyList> m_localFactoryToOriginalFamilyList = new Dictionary<string, SHFamilyList>();
        bool m_isFirstEditPart = true;
        /// <summary>
        /// Maps factory key to manufacturer code, filled by getSHCurLocalFactoryInfo. The edit
        /// constructor matches these values against FamilyData.ManufacturerCode.
        /// </summary>
        Dictionary<string, string> m_LocalFactoryToCodeList = new Dictionary<string, string>();
        Dictionary<string, SHSourceType> m_LocalFactoryToTypeList = new Dictionary<string, SHSourceType>();

        List<SHRootInfo> m_selRootInfos = new List<SHRootInfo>();
        /// <summary>
        /// Keyed by "familyID_symbolID", the same format the edit constructor builds for
        /// m_preSHFamilyAndSymbolID.
        /// </summary>
        Dictionary<string, SHInstance> m_allSHInstaces = new Dictionary<string, SHInstance>();
        Dictionary<string, List<SHRootInfo>> m_allSHRootInfos = new Dictionary<string, List<SHRootInfo>>();
        Dictionary<string, Plane> m_allSHSecPlanes = new Dictionary<string, Plane>();
        /// <summary>
        /// Family ID to the normal-to-pipe flag read from an existing instance in the edit
        /// constructor.
        /// </summary>
        Dictionary<string, bool> m_userSHNormalRelation = new Dictionary<string, bool>();
        Dictionary<string, Dictionary<string, bool>> m_FamilyToIgnoreInsulation = new Dictionary<string, Dictionary<string, bool>>();

        Dictionary<string, SHSideLocationData> m_allSideLocations = new Dictionary<string, SHSideLocationData>();        
        Dictionary<string, List<SHInstance>> m_allClampSHInstaces = new Dictionary<string, List<SHInstance>>();
        Dictionary<string, List<string>> m_allClampPipetypes = new Dictionary<string, List<string>>();

        double m_dLtRtMove = 15;

        public InstallAndModifyVM(MEPDataList outPipeDatas, Dictionary<string, ConditionMatch> familyConditions, Point3D outPipePt, List<string> avRootSHIds, Point3D outSHPt)
        {
            ResourceManager resMan = SHCommonSettings.SHResourceManager;
            // With no resource manager nothing below runs, so only the field initializers take
            // effect.
            if (resMan == null)
            {
                return;
            }
            ShowBatchClamp = true;
            m_pipeDatas = outPipeDatas;
            m_outPipePt = outPipePt;
            m_avRootSHIds = avRootSHIds;
            m_outSHPt = outSHPt;
            this.InstallSubpartWindowTitle = resMan.GetString("UI_ModifySH");
            this.m_familyConditions = familyConditions;

            // The false argument is the same slot the edit constructor fills with
            // sh.IsGenericSH(); a failed lookup stops setup before any lists are built.
            if (!SHCommonLogic.getSHCurLocalFactoryInfo(ref m_LocalFactoryToCodeList,ref m_LocalFactoryToTypeList,false,ref m_hasGLicense))
            {
                return;
            }
            m_showGenericFilters = m_hasGLicense;
            readDataFromXml();
            m_manufacturerProviders = new List<Manufacturer>();
            m_genericProviders = new List<Manufacturer>();
            // With root ids the view is nested, and providers come from the first id that resolves
            // to an instance; if none resolves, initManufacturerAndGenericList is not called here
            // at all.
            if (m_avRootSHIds != null && m_avRootSHIds.Count > 0)
            {
                m_isNestedSH = true;
                SHInstance shinstance = null;
                foreach (string id in m_avRootSHIds)
                {
                    if (SHCommonLogic.getSHInstance(id, ref shinstance))
                    {
                        initManufacturerAndGenericList(shinstance.FamilyData.ManufacturerCode);
                        break;
                    }
                }
            }
            else
            {
                initPipePointByModule();
                initManufacturerAndGenericList(null);
            }
            m_shFamilyList = new SHFamilyList();
            initManufacturerAndGenericFamilyList();
            initGenericFilters(true);
            initManuFilters(true);
            // When the filter action reports false, the cached original list for the current item
            // is copied in whole and the filters are rebuilt with false.
            if (m_showGenericFilters)
            {
                if (!GenericSHFilterChangedAction())
                {
                    if (m_localFactoryToOriginalFamilyList.ContainsKey(m_genericItem.Description))
                    {
                        foreach (SHFamily fa in m_localFactoryToOriginalFamilyList[m_genericItem.Description])
                        {
                            this.m_shFamilyList.Add(fa);
                        }
                    }
                    initGenericFilters(false);
                }
            }
            else
            {
                if (!filterFamilyByCondition())
                {
                    if (m_localFactoryToOriginalFamilyList.ContainsKey(m_manufacturerItem.Description))
                    {
                        foreach (SHFamily fa in m_localFactoryToOriginalFamilyList[m_manufacturerItem.Description])
                        {
                            this.m_shFamilyList.Add(fa);
                        }
                    }
                    initManuFilters(false);
                }
            }
            // Only when at least one family survived are the first family and its first symbol
            // preselected.
            initPoductList();
            if (m_shFamilyList.Count > 0)
            {
                m_productListVM.setSelected(m_shFamilyList[0]);
                initSymbolList();
                if (m_symbolList.Count > 0)
                {
                    m_selectedSymbolItem = m_symbolList[0];
                }
            }
            bool tmp = false;
            // The ref flag's result is not used here.
            resetSHInstance(ref tmp);
            // GetOriginalFamilyList runs on its own thread and is started last, after all the
            // lists above are filled.
            System.Threading.Thread thread = new System.Threading.Thread(GetOriginalFamilyList);

            thread.Start();

        }

        /// <summary>
        /// Returns true for a blank search. Otherwise every space-separated word must occur
        /// somewhere in the localized family name, ignoring case. For example, "steel clamp"
        /// matches "Clamp, Steel". A null localized name never matches.
        /// </summary>
        private bool isFamilyMatchSearchText(SHFamily fa)
        {
            if (string.IsNullOrWhiteSpace(m_SearchText))
            {
                return true;
            }
            string strFamilyName = SHCommonLogic.getLocalString(fa.FamilyData.ManufacturerCode, fa.FamilyData.DescriptionResID);
            if (strFamilyName != null)
            {
                string trimText = m_SearchText.TrimStart().TrimEnd();
                string[] split = trimText.Split(' ');
                List<string> keywords = new List<string>();
                foreach (string ph in split)
                {
                    string trimPh = ph.Trim();
                    if (!string.IsNullOrWhiteSpace(trimPh))
                    {
                        keywords.Add(trimPh);
                    }
                }
                if (keywords.Count > 0)
                {
                    bool bMatch = true;
                    // Words are tested with IndexOf, so order and position do not matter; one
                    // missing word rejects the family.
                    foreach (string key in split)
                    {
                        int index = strFamilyName.IndexOf(key, StringComparison.OrdinalIgnoreCase);
                        if (index < 0)
                        {
                            bMatch = false;
                            break;
                        }
                    }
                    return bMatch;
                }
            }
            return false;
        }

        /// <summary>
        /// Each other instance receives the whole dictionary through SetOutParams, and nothing
        /// happens unless isNeedToUpdateSHInBulk agrees.
        /// </summary>
        void updateSHParameterInBulk(Dictionary<string, double> paraValues)
        {
            if (!isNeedToUpdateSHInBulk())
            {
                return;
            }
            foreach (SHInstance otherSH in m_otherSHs)
            {
                otherSH.SetOutParams(paraValues);
            }
        }

        /// <summary>
        /// Wraps one name and value in a dictionary so the same bulk path is used.
        /// </summary>
        void updateSHParameterInBulk(string paraName, double value)
        {
            Dictionary<string, double> outSelectedValueList = new Dictionary<string, double>();
            outSelectedValueList.Add(paraName, value);
            updateSHParameterInBulk(outSelectedValueList);
        }

        /// <summary>
        /// For sub-part partNo of each other instance, ParametersMap pairs a common name with the
        /// part's own name. Example: entry ("L", "PartL") with paraValues {"PartL": 300} writes 300
        /// to "L". The value goes into instance parameters first, else into type parameters, and is
        /// skipped if the name is in neither.
        /// </summary>
        void updateSHFromSubPartParasInBulk(int partNo, Dictionary<string, double> paraValues)
        {
            if (!isNeedToUpdateSHInBulk())
            {
                return;
            }
            foreach (SHInstance otherSH in m_otherSHs)
            {
                foreach (KeyValuePair<string, string> entry in otherSH.GetSubPartPP(partNo).ParametersMap)
                {
                    string commonParaName = entry.Key;
                    string partParaName = entry.Value;
                    if (paraValues.ContainsKey(partParaName))
                    {
                        if (otherSH.InstanceData.InstanceParameters.ContainsKey(commonParaName))
                        {
                            otherSH.InstanceData.InstanceParameters[commonParaName] = paraValues[partParaName];
                        }
                        else if (otherSH.SymbolData.TypeParameters.ContainsKey(commonParaName))
                        {
                            otherSH.SymbolData.TypeParameters[commonParaName] = paraValues[partParaName];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives every other instance the selected symbol data, under the same family-ID guard.
        /// </summary>
        void updateSHSymbolInBulk(SHSymbolProperty symbolData)
        {
            if (!isNeedToUpdateSHInBulk())
            {
                return;
            }
            foreach (SHInstance otherSH in m_otherSHs)
            {
                otherSH.SymbolData = symbolData;
            }
        }

        /// <summary>
        /// Only the first entry of m_otherSHs is compared with the selected family, so the list is
        /// treated as one family throughout.
        /// </summary>
        bool isNeedToUpdateSHInBulk()
        {
            if (m_otherSHs == null || m_otherSHs.Count == 0)
            {
                return false;
            }
            if (m_otherSHs[0].FamilyData.ID != m_selectedSH.FamilyData.ID)
            {
                return false;
            }
            return true;
        }

        // 根据零件规格对应的族名称过滤可用家族列表
        private void updatePartAvFamily(SHFamilyList avShFamilyList, Dictionary<string, List<string>> refAvSpec)
        {
            if (refAvSpec == null)
            {
                return;
            }

            // Codes are copied first so the family list is not enumerated by the loop that removes
            // from it.
            List<string> codeInFamilyList = new List<string>();
            foreach (SHFamily fa in avShFamilyList)
            {
                codeInFamilyList.Add(fa.FamilyData.Code);
            }
            foreach (string codeInList in codeInFamilyList)
            {
                // Each code removes at most one family, the first with that code, and the loop
                // stops right after Remove. Because there is one code per family, codes [A, B, A]
                // with only B in refAvSpec remove both A families over two passes.
                foreach (SHFamily fa in avShFamilyList)
                {
                    if(fa.FamilyData.Code != codeInList)
                    {
                        continue;
                    }
                    if (refAvSpec.ContainsKey(codeInList))
                    {
                        // 保存有该零件规格信息
                        break;
                    }
                    // 过滤掉某个族
                    avShFamilyList.Remove(fa);
                    break;
                }
            }
        }

        /// <summary>
        /// Edit path: records the previous family, symbol and instance IDs so they can be
        /// reselected once the lists are rebuilt.
        /// </summary>
        public InstallAndModifyVM(SHInstance sh, MEPDataList outPipeDatas, Point3D outPipePt, List<string> avRootSHIds)
        {
            ResourceManager resMan = SHCommonSettings.SHResourceManager;
            if (resMan == null)
            {
                return;
            }
            m_avRootSHIds = avRootSHIds;
            m_isModifying = true;
            m_preSHFamilyID = sh.FamilyData.ID;
            m_preSHSymbolID = sh.SymbolData.ID;
            m_preSHInstanceID = sh.InstanceID;
            m_preSHFamilyAndSymbolID = sh.FamilyData.ID + "_" + sh.SymbolData.ID;
            m_selectedSH = sh;
            m_backupSH = m_selectedSH;
            m_pipeDatas = outPipeDatas;
            m_outPipePt = outPipePt;
            // The SH point is set from the pipe point here, since this constructor takes no
            // separate SH point.
            m_outSHPt = outPipePt;

            this.InstallSubpartWindowTitle = resMan.GetString("UI_ModifySH");
            bool bNormalToPipe = true;
            // bNormalToPipe stays true unless GetSHNormalRelation changes it.
            SHCommonLogic.GetSHNormalRelation(sh, ref bNormalToPipe);
            m_userSHNormalRelation.Add(m_selectedSH.FamilyData.ID, bNormalToPipe);

            string key = m_selectedSH.FamilyData.ID + "_" + m_selectedSH.SymbolData.ID;
            if (!m_allSHInstaces.ContainsKey(key))
            {
                m_allSHInstaces.Add(key, m_selectedSH);
            }

            if (!SHCommonLogic.getSHCurLocalFactoryInfo(ref m_LocalFactoryToCodeList, ref m_LocalFactoryToTypeList,sh.IsGenericSH(),ref m_hasGLicense))
            {
                return;
            }
            m_showGenericFilters = m_hasGLicense;

            // The first factory whose code equals the instance's manufacturer and that has a type
            // entry decides the mode: generic only if that type is Generic. This overrides the
            // licence-based value.
            foreach (KeyValuePair<string, string> factory in m_LocalFactoryToCodeList)
            {
                if (factory.Value != sh.FamilyData.ManufacturerCode)
                {
                    continue;
                }
                if (m_LocalFactoryToTypeList.ContainsKey(factory.Key))
                {
                    SHSourceType type = m_LocalFactoryToTypeList[factory.Key];
                    m_showGenericFilters = (type == SHSourceType.Generic);
                    break;
                }
            }

            m_genericProviders = new List<Manufacturer>();
            m_manufacturerProviders = new List<Manufacturer>();

            HashSet<string> relativeClampIds = SHCommonLogic.getAllRelatedSHInCurDoc(sh.InstanceID);
            // When nested, or when more than one related id exists, only factories with the
            // instance's manufacturer code are offered; if several match, the last one stays
            // selected.
            if ((m_avRootSHIds != null && m_avRootSHIds.Count > 0) || (relativeClampIds != null && relativeClampIds.Count > 1))
            {
                foreach (KeyValuePair<string, string> factory in m_LocalFactoryToCodeList)
                {
                    if (factory.Value != sh.FamilyData.ManufacturerCode)
                    {
                        continue;
                    }
                    SHSourceType sourceType = m_showGenericFilters ? SHSourceType.Generic : SHSourceType.User;
                    Manufacturer item = new Manufacturer(factory.Value, factory.Key, sourceType, false);
                    if (m_showGenericFilters)
                    {
                        m_genericProviders.Add(item);
                        m_genericItem = item;
                    }
                    else
                    {
                        m_manufacturerProviders.Add(item);
                        m_manufacturerItem = item;
                    }
                    m_selectedManufacturer = item;
                }
            }
            else
            {
                // Otherwise the full provider list is built, and the first provider whose code
                // matches becomes current.
                initManufacturerAndGenericList(null);
                if (m_showGenericFilters)
                {
                    foreach (Manufacturer item in m_genericProviders.Where(manu =>(sh.FamilyData.ManufacturerCode == manu.SHCode)))
                    {
                        m_genericItem = item;
                        m_selectedManufacturer = item;
                        break;
                    }
                }
                else
                {
                    foreach (Manufacturer item in m_manufacturerProviders.Where(manu =>(sh.FamilyData.ManufacturerCode == manu.SHCode)))
                    {
                        m_manufacturerItem = item;
                        m_selectedManufacturer = item;
                        break;
                    }
                }
            }
            // m_curProviders refers to whichever list matches the active mode.
            m_curProviders = m_showGenericFilters ? m_genericProviders : m_manufacturerProviders;

            bool isFamiliesFiltered = false;
            m_shFamilyList = new SHFamilyList();
            SHFamilyList originalFamilyList = new SHFamilyList();
            SHEditLogic.getFamilyConditionsByInstance(sh.FamilyData.ManufacturerCode, sh, outPipeDatas, ref m_familyConditions);
            // Families are only taken when this lookup succeeds. They are then narrowed by joint
            // type for the root ids, sorted, and cached once per provider description before
            // compatibility filtering.
            if (SHEditLogic.getSHFamilyListByInstance(sh.FamilyData.ManufacturerCode, sh, outPipeDatas, ref originalFamilyList))
            {
                originalFamilyList = SHInstallLogic.FilterAntiSeismicByJointType(m_avRootSHIds, originalFamilyList);
                originalFamilyList.Sort();
                if (!m_localFactoryToOriginalFamilyList.ContainsKey(m_selectedManufacturer.Description))
                {
                    m_localFactoryToOriginalFamilyList.Add(m_selectedManufacturer.Description, originalFamilyList);
                }
                isFamiliesFiltered = true;
                foreach (SHFamily fa in originalFamilyList)
                {
                    // A candidate is kept only if it passes four checks. A non-clamp selection
                    // needs the same UsageFlag. Double-clamp cross-arm status must agree. A clamp
                    // selection needs a clamp candidate. An anti-seismic selection needs the same
                    // rod bar type, and for type 2 also the same InstallConnMode.
                    if (!SHInstallLogic.JudgeSHInstanceIsClamp(m_selectedSH.FamilyData) &&
                        fa.FamilyData.UsageFlag != m_selectedSH.FamilyData.UsageFlag)
                    {
                        continue;
                    }
                    if (SHInstallLogic.JudgeIsDoubleClampCrossArm(m_selectedSH.FamilyData) != SHInstallLogic.JudgeIsDoubleClampCrossArm(fa.FamilyData))
                    {
                        continue;
                    }
                    if(SHInstallLogic.JudgeSHInstanceIsClamp(m_selectedSH.FamilyData)&&!SHInstallLogic.JudgeSHInstanceIsClamp(fa.FamilyData))
                    {
                        continue;
                    }
                    if (m_selectedSH.FamilyData.UsageFlag == SHUsageFlag.AntiSeismic &&
                        (getRodBarType(m_selectedSH.FamilyData) != getRodBarType(fa.FamilyData) ||
                        (getRodBarType(m_selectedSH.FamilyData) == 2 && m_selectedSH.FamilyData.InstallConnMode != fa.FamilyData.InstallConnMode)))
                    {
                        continue;
                    }
                    this.m_shFamilyList.Add(fa);
                }
            }

            initPoductList();
            bool isFamilySet = false;
            // The previous family is reselected, and its seismic angle settings from the list
            // entry are copied onto the instance.
            for (int i = 0; i < m_shFamilyList.Count; i++)
            {
                if (m_shFamilyList[i].FamilyData.ID == m_preSHFamilyID)
                {
                    m_productListVM.setSelected(m_shFamilyList[i]);
                    SHFamily sHFamily = m_shFamilyList[i];
                    sh.FamilyData.bChangeSeismicAngle = sHFamily.FamilyData.bChangeSeismicAngle;
                    sh.FamilyData.bShowSeismicAngle = sHFamily.FamilyData.bShowSeismicAngle;
                    sh.FamilyData.dVerAngMinVal = sHFamily.FamilyData.dVerAngMinVal;
                    sh.FamilyData.dVerAngMaxVal = sHFamily.FamilyData.dVerAngMaxVal;
                    isFamilySet = true;
                    break;
                }
            }
            // If the previous family is gone, the first remaining family is used.
            if (m_shFamilyList.Count > 0 && !isFamilySet)
            {
                m_productListVM.setSelected(m_shFamilyList[0]);
            }

            initSymbolList();
            bool isSymbolSet = false;
            // The previous symbol is restored the same way, with the first symbol as fallback.
            foreach (SHSymbolProperty symbolPro in m_symbolList)
            {
                if (symbolPro.ID == m_preSHSymbolID)
                {
                    m_selectedSymbolItem = symbolPro;
                    isSymbolSet = true;
                    break;
                }
            }
            if (m_symbolList.Count > 0 && !isSymbolSet)
            {
                m_selectedSymbolItem = m_symbolList[0];
            }
            // If either restore failed, the instance is rebuilt and m_needToCalculate marks it for
            // recalculation.
            if (!isFamilySet || !isSymbolSet)
            {
                bool isDirectResetSHInstance = false;
                resetSHInstance(ref isDirectResetSHInstance);
                m_needToCalculate = true;
            }

            initGenericFilters(false);
            initManuFilters(false);

            // This runs only when the family lookup succeeded. Any failure here, including a
            // duplicate RootPt in Dictionary.Add, is replaced by a localized warning and the
            // original exception is dropped.
            if (isFamiliesFiltered)
            {
                try
                {
                    calculateRootPlanes(false);
                    Dictionary<RootPoint, PlaneReference> RootPtRefPlanes = new Dictionary<RootPoint, PlaneReference>();
                    foreach (SHRootInfo info in m_selRootInfos)
                    {
                        // Each root point is paired with the plane for its current root type,
                        // using m_selRootInfos as left by calculateRootPlanes.
                        RootPtRefPlanes.Add(info.RootPt, info.AvRootPlanes[info.CurRootType]);
                    }
                    sh.MEPPipeNoList = SHInstallLogic.GetExistingMEPPipeLayers(sh,
                        m_pipeDatas,RootPtRefPlanes, m_selSecPlane,true);
                }
                catch (Exception)
                {
                    throw new Exception(resMan.GetString("Warning_FailedToCalculate"));
                }
            }
            // The LT and RT distance parameters are removed first, so calculateLTRTDis(true) can
            // set them afresh.
            sh.RemoveParameter(SHPredefinedParam.pLTDis);
            sh.RemoveParameter(SHPredefinedParam.pRTDis);
            calculateLTRTDis(true);

            // Here the XML data is read at the very end, while the new-placement constructor reads
            // it before building any lists.
            readDataFromXml();
        }
    }
}
