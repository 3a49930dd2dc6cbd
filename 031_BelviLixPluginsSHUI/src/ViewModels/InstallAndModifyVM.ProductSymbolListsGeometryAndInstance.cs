/*
 * Builds the family and symbol pick lists for the chosen manufacturer, creates or reuses the
 * SHInstance for the chosen family and symbol, and builds its preview geometry. resetSHFamilyList
 * fetches families once per manufacturer Description and caches them in
 * m_localFactoryToOriginalFamilyList. It then filters them into m_shFamilyList and rebuilds the
 * product list, which selects the first family. Changing the product calls resetProduct, which
 * refills the symbol list. resetSHInstance keeps one instance per "familyID_symbolID" key in
 * m_allSHInstaces so earlier edits survive switching back, and resetGeometry loads that instance's
 * 3D and 2D qmodel buffers. For an assembly part, GetHostSHForPreview works on a copy of the
 * parent and recomputes its root planes, part specification and parameters, in that order.
 */
using BelviLix.Plugins.SH.UI.Views;
using ZalveZo;
using RenroTix;
using BeldeNia;
using BrabeRex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal partial class InstallAndModifyVM : CBaseViewModel
    {
        #region Init Method
        /// <summary>
        /// Creates a new list view model and sets resetProduct as its product-change callback.
        /// m_shFamilyList is sorted in place first, so items are added in sorted order.
        /// </summary>
        private void initPoductList()
        {
            m_productListVM = new CPicProductListVM();
            m_productListVM.ProductChangeDelegate = resetProduct;

            m_shFamilyList.Sort();

            foreach (SHFamily family in m_shFamilyList)
            {
                m_productListVM.addItem(family);
            }

            // The manufacturer code is set before generatePreviews is called.
            m_productListVM.ManufacturerCode = SelectedManufacturer.Code;
            m_productListVM.generatePreviews();
        }

        /// <summary>
        /// Rebuilds m_symbolList from the values of the selected family's SymbolDataList, in
        /// dictionary enumeration order. It stays empty when no family is selected or the family
        /// has no symbol dictionary. resetSymbolList takes m_symbolList[0] as the default symbol,
        /// so this list must match the selected family.
        /// </summary>
        private void initSymbolList()
        {
            m_symbolList = new List<SHSymbolProperty>();

            if (SelectedFamily != null && SelectedFamily.SymbolDataList != null)
            {
                List<SHSymbolProperty> allSymbolProperty = new List<SHSymbolProperty>();

                var item = SelectedFamily.SymbolDataList.Values;
                allSymbolProperty = item.ToList<SHSymbolProperty>();

                //Display the standard symbol 
                foreach (SHSymbolProperty property in allSymbolProperty)
                {
                    m_symbolList.Add(property);
                }
            }
        }

        /// <summary>
        /// Snaps the distance between the first MEP element and m_outPipePt to a multiple of
        /// DISTANCE_MODULE. Nothing changes when there is no pipe data or the first element is a
        /// fitting.
        /// </summary>
        private void initPipePointByModule()
        {
            if (0 == m_pipeDatas.Count || m_pipeDatas[0].FittingData())
            {
                return;
            }

            // The cast to int drops the fractional part before the remainder is taken.
            int disMepAndSH = (int)SHInstallLogic.calulateDistanceMepAndSH(m_pipeDatas[0], m_outPipePt);
            int mod = disMepAndSH % DISTANCE_MODULE;
            int result = disMepAndSH - mod;

            double mepLineLength = SHInstallLogic.calculateMEPLength(m_pipeDatas[0]);
            // A remainder of 10 or more rounds up, but only if the rounded-up distance is still
            // shorter than the MEP line; otherwise it rounds down. With a module of 50 and a
            // distance of 137: mod is 37 and result is 100, then 150 if the line is longer than
            // 150.
            if (mod >= 10 && result + DISTANCE_MODULE < mepLineLength)
            {
                result += DISTANCE_MODULE;
            }

            // m_outPipePt is passed by ref and receives the snapped location.
            SHInstallLogic.setNewSHLocation(m_pipeDatas[0], ref m_outPipePt, result, true);
        }
        #endregion

        #region Reset Other Relational Properties

        /// <summary>
        /// Preview geometry in EdrawingWpfControl
        /// </summary>
        public void resetGeometry(bool restZoom = false)
        {
            // Without a selected instance the existing preview is left as it is.
            if (m_selectedSH == null)
            {
                return;
            }
            // Both geometries of the previous preview are disposed before a new CProductGeometry
            // replaces them.
            if (m_pGeom != null)
            {
                m_pGeom.Geometry3D.Dispose();
                m_pGeom.Geometry2D.Dispose();
            }

            SHInstance shInstance = null;
            int markPartNO = -1;
            // For an assembly part with a parent, the whole host is shown and MarkPartNo picks out
            // this part. In ISOLATED_BUILDING_WITHQCCODE mode the recomputed copy from
            // GetHostSHForPreview is shown when one exists. The restZoom argument is overridden:
            // zoom resets only on the first part edit, and m_isFirstEditPart is cleared at that
            // point.
            if (m_selectedSH.IsAssemblyPart() && m_parentSH != null)
            {
                if (m_selectedSH.FamilyData.InstallMode == SHInstallMode.ISOLATED_BUILDING_WITHQCCODE)
                {
                    if (m_copiedHostSH != null)
                    {
                        shInstance = m_copiedHostSH;
                    }
                    else
                    {
                        shInstance = m_parentSH;
                    }
                }
                else
                {
                    shInstance = m_parentSH;
                }
                markPartNO = m_selectedSH.InstanceData.PartNo;
                if (m_isFirstEditPart)
                {
                    m_isFirstEditPart = false;
                    restZoom = true;
                }
                else
                {
                    restZoom = false;
                }
            }
            else
            {
                // Any other instance is previewed directly, and markPartNO stays -1.
                shInstance = m_selectedSH;
            }
            if (shInstance != null)
            {
                m_pGeom = new CProductGeometry();
                m_pGeom.RestZoom = restZoom;
                m_pGeom.MarkPartNo = markPartNO;

                // The buffers are turned into arrays and wrapped in new streams, which the
                // geometry takes by ref.
                MemoryStream memory = new MemoryStream(shInstance.FamilyData.QmodelBufferfor3D.ToArray());
                m_pGeom.Geometry3D.setQModel(ref memory);
                MemoryStream memory2D = new MemoryStream(shInstance.FamilyData.QmodelBufferfor2D.ToArray());
                m_pGeom.Geometry2D.setQModel(ref memory2D);

                // PREV is set on the 2D model only, before the instance parameters are applied. A
                // PREV entry among those parameters would therefore overwrite it.
                m_pGeom.Geometry2D.setQmodelParameterValue("PREV", 1);
                foreach (KeyValuePair<string, double> kvps in shInstance.GetAllParameters())
                {
                    m_pGeom.Geometry3D.setQmodelParameterValue(kvps.Key, kvps.Value);
                    m_pGeom.Geometry2D.setQmodelParameterValue(kvps.Key, kvps.Value);
                }

                m_pGeom.PreSHInstanceID = m_preSHInstanceID;
                m_pGeom.SH = shInstance;
                m_pGeom.MEPDatas = m_pipeDatas;
                // The key is built from m_selectedSH, not shInstance. For an assembly part, the
                // clamp instances and side locations are looked up for the part's family and
                // symbol.
                string configFamilyID = m_selectedSH.FamilyData.ID + "_" + m_selectedSH.SymbolData.ID;
                if (m_allClampSHInstaces.ContainsKey(configFamilyID))
                {
                    m_pGeom.OtherSHList = m_allClampSHInstaces[configFamilyID];
                }
                if (m_allSideLocations.ContainsKey(configFamilyID))
                {
                    m_pGeom.LTRTData = m_allSideLocations[configFamilyID];
                }

                // The new geometry was stored in m_pGeom and not through the PreviewGeometry
                // setter, so bindings are notified here explicitly.
                OnPropertyChanged("PreviewGeometry");
                OnPropertyChanged("IsOkEnabled");
            }
            else
            {
                PreviewGeometry = null;
            }
        }

        /// <summary>
        /// Get Host SH For thw preview geom 
        /// </summary>
        private void GetHostSHForPreview()
        {
            // Runs only for an assembly part whose family uses ISOLATED_BUILDING_WITHQCCODE, and
            // only when a parent and m_calParentData are both present.
            if (!m_selectedSH.IsAssemblyPart())
            {
                return;
            }

            if (m_parentSH == null || m_selectedSH.FamilyData.InstallMode != SHInstallMode.ISOLATED_BUILDING_WITHQCCODE)
            {
                return;
            }

            if (m_parentSH == null || m_calParentData == null)
            {
                return;
            }

            // The host copy is built once and reused on later calls. The instance data is copied
            // through the SHInstanceProperty constructor, and the remaining members are assigned
            // from the parent.
            if (m_copiedHostSH == null)
            {
                m_copiedHostSH = new SHInstance();
                m_copiedHostSH.FamilyData = m_parentSH.FamilyData;
                m_copiedHostSH.SymbolData = m_parentSH.SymbolData;
                m_copiedHostSH.InstanceData = new SHInstanceProperty(m_parentSH.InstanceData);
                m_copiedHostSH.InstanceID = m_parentSH.InstanceID;
                m_copiedHostSH.InstancePlacement = m_parentSH.InstancePlacement;
                m_copiedHostSH.RootSHID = m_parentSH.RootSHID;
                #region must Copy
                m_copiedHostSH.MEPPipeNoList = m_parentSH.MEPPipeNoList;

                m_copiedHostSH.AvHorAngleList = m_parentSH.AvHorAngleList;
                m_copiedHostSH.PartToSHInstanceList = m_parentSH.PartToSHInstanceList;
                m_copiedHostSH.ShRootInstallInfoList = m_parentSH.ShRootInstallInfoList;
                #endregion
            }

            // IDs of the related SH instances in the current document become the available roots.
            // The list stays empty when the copy has no instance ID or the lookup returns null.
            List<string> avRootSHIds = new List<string>();
            if (m_copiedHostSH.InstanceID != null)
            {
                HashSet<string> autoMateList = SHCommonLogic.getAllRelatedSHInCurDoc(m_copiedHostSH.InstanceID);
                if (autoMateList != null)
                {
                    avRootSHIds = new List<string>(autoMateList);
                }
            }

            try
            {
                BrabeRex.Plane selSecPlane = null;
                List<SHRootInfo> selRootInfos = null;

                // After the instance data is cleared, the three steps must run in this order.
                // Root-plane selection, with recalculation on, fills selSecPlane and selRootInfos,
                // which the part-specification and parameter steps then read.
                m_copiedHostSH.ClearInstanceData();

                #region Root Point of SH
                calculateRootPlanesForParent(true, m_copiedHostSH, avRootSHIds, m_calParentData, ref selSecPlane, ref selRootInfos);
                #endregion

                #region Reset SH part Specification for Parent
                // The part specification is reset with recalculate false, so MEP layers are
                // recomputed only when the copy's MEPPipeNoList is null or empty.
                resetPartSpecificationForParent(false, m_copiedHostSH, selSecPlane, selRootInfos, m_calParentData);
                #endregion

                #region Calculate the property of the selected sh instance
                calculateParametersForParent(true, m_copiedHostSH, avRootSHIds, selSecPlane, selRootInfos, m_calParentData);
                #endregion

                if (m_copiedHostSH != null)
                {
                    // Root install info is computed last, from the parameters just calculated. Any
                    // exception in these steps is swallowed, and resetGeometry can still show the
                    // copy as far as it got.
                    new SHCalculateRootInstallInfo(m_copiedHostSH).CalRootInstallInfo();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Calculate the pt of the root 
        /// </summary>
        private void calculateRootPlanesForParent(bool recalculate, SHInstance hostSH, List<string> avRootSHIds, CalculateParentSHData calParentData, ref BrabeRex.Plane selSecPlane, ref List<SHRootInfo> selRootInfos)
        {
            // For a null host or an assembly part, it returns without assigning the ref outputs,
            // so they keep the caller's values.
            if (hostSH == null || hostSH.IsAssemblyPart())
            {
                return;
            }

            string shFamilyID = hostSH.FamilyData.ID;

            #region record the pre root plane use specify user
            Dictionary<string, PlaneReference> userRootPlane = new Dictionary<string, PlaneReference>();
            List<string> pttList = new List<string>();
            // When recalculating, the plane previously chosen for the ASSEMBLY_SH_PART type is
            // recorded for each root point code. Each earlier root info must therefore hold that
            // type, and codes must be unique, or Add and the indexer throw. Points already set to
            // that type with more than one candidate plane go into pttList, so they keep it.
            if (recalculate)
            {
                foreach (SHRootInfo rootInfo in calParentData.m_selRootInfos)
                {
                    userRootPlane.Add(rootInfo.RootPt.Code, rootInfo.AvRootPlanes[RootPartType.ASSEMBLY_SH_PART]);
                    if (rootInfo.CurRootType == RootPartType.ASSEMBLY_SH_PART && rootInfo.AvRootPlanes.Count > 1)
                    {
                        pttList.Add(rootInfo.RootPt.Code);
                    }
                }
            }
            #endregion

            #region get all avail root for the pt
            // Without recalculation, the earlier selection stored in calParentData is returned
            // unchanged.
            if (!recalculate)
            {
                selSecPlane = calParentData.m_selSecPlane;
                selRootInfos = calParentData.m_selRootInfos;
                return;
            }

            selSecPlane = new BrabeRex.Plane();
            selRootInfos = new List<SHRootInfo>();

            // Root points and the section plane are chosen in one of three ways. Antiseismic
            // families use calParentData.m_avRootSHIds; families listed in m_userSHNormalRelation
            // pick by direction; all others use the default picker with the avRootSHIds argument.
            if (hostSH.FamilyData.InstallMode == SHInstallMode.ANTISEISMIC)
            {
                SHInstallLogic.AutoPickRootOfAntiSeismic(calParentData.m_pipeDatas, hostSH, calParentData.m_avRootSHIds, null,
                    calParentData.m_outPipePt, ref selRootInfos, ref selSecPlane);
            }
            else if (m_userSHNormalRelation.ContainsKey(shFamilyID))
            {
                SHInstallLogic.AutoPickRootAndSecPlaneByDir(calParentData.m_pipeDatas, hostSH, calParentData.m_IsSHNormalRelation
                    , avRootSHIds, null, calParentData.m_outPipePt, ref selRootInfos, ref selSecPlane);
            }
            else
            {
                SHInstallLogic.AutoPickRootAndSecPlane(calParentData.m_pipeDatas, hostSH, avRootSHIds, null,
                    calParentData.m_outPipePt, ref selRootInfos, ref selSecPlane);
            }
            #endregion

            // A recorded user plane replaces the freshly picked ASSEMBLY_SH_PART plane only when
            // the two normals are parallel and point the same way, within a 0.01 tolerance.
            foreach (SHRootInfo info in selRootInfos)
            {
                if (userRootPlane.ContainsKey(info.RootPt.Code))
                {
                    PlaneReference autoPlane = info.AvRootPlanes[RootPartType.ASSEMBLY_SH_PART];
                    PlaneReference userPlane = userRootPlane[info.RootPt.Code];
                    double angleTol = 0.01;
                    if (SHGeometryUitl.IsParallel(autoPlane.GetNormal(), userPlane.GetNormal(), angleTol) && !SHGeometryUitl.IsOpposite(autoPlane.GetNormal(), userPlane.GetNormal(), angleTol))
                    {
                        info.AvRootPlanes[RootPartType.ASSEMBLY_SH_PART] = userRootPlane[info.RootPt.Code];
                    }
                    else
                    {
                        userRootPlane[info.RootPt.Code] = info.AvRootPlanes[RootPartType.ASSEMBLY_SH_PART];
                    }
                }
                else if (hostSH.InstanceData.RootPlanes.ContainsKey(info.RootPt.Code))
                {
                    PlaneReference value = hostSH.InstanceData.RootPlanes[info.RootPt.Code];
                    if (value.IsUserDefinedPlane())
                    {
                        info.AvRootPlanes[RootPartType.ASSEMBLY_SH_PART] = value;
                    }
                    if (info.AvRootPlanes.ContainsKey(value.RootType))
                    {
                        info.CurRootType = hostSH.InstanceData.RootPlanes[info.RootPt.Code].RootType;
                    }
                }
                // Points in pttList are forced to ASSEMBLY_SH_PART after the merge above, so this
                // wins over the restored type.
                if (pttList.Contains(info.RootPt.Code))
                {
                    info.CurRootType = RootPartType.ASSEMBLY_SH_PART;
                }
            }

            // The first pass only sets LtOrRtIsFromCalcuate. Later passes update the left/right
            // data from the selected roots.
            if (hostSH.LtOrRtIsFromCalcuate)
            {
                SHInstallLogic.UpdataLtOrRt(hostSH, selRootInfos);
            }
            else
            {
                hostSH.LtOrRtIsFromCalcuate = true;
            }
        }

        /// <summary>
        /// Nothing happens without symbol specs. The MEP layer list is rebuilt when recalculating
        /// or when it is missing or empty. Each root's AvRootPlanes must contain its CurRootType,
        /// or the lookup throws.
        /// </summary>
        private void resetPartSpecificationForParent(bool recalculate, SHInstance hostSH, BrabeRex.Plane selSecPlane, List<SHRootInfo> selRootInfos, CalculateParentSHData calParentData)
        {
            if (hostSH == null || calParentData.m_AllSymbolSpecs == null)
            {
                return;
            }
            if (recalculate || hostSH.MEPPipeNoList == null || 0 == hostSH.MEPPipeNoList.Count)
            {
                Dictionary<RootPoint, PlaneReference> avRootPlane = new Dictionary<RootPoint, PlaneReference>();
                foreach (SHRootInfo info in selRootInfos)
                {
                    avRootPlane.Add(info.RootPt, info.AvRootPlanes[info.CurRootType]);
                }

                #region Get the layer number of mep line 
                // Calculate MEP Layers ----Start
                hostSH.MEPPipeNoList = SHInstallLogic.GetExistingMEPPipeLayers(hostSH, calParentData.m_pipeDatas, avRootPlane, selSecPlane, true);
                // calculate MEP Layers ----End        
                #endregion
            }

            bool bPartReams = false;
            // The part specification is reset from all symbol specs. The bPartReams result is not
            // read afterwards.
            SHCommonLogic.resetSHPartSpecification(ref hostSH, calParentData.m_AllSymbolSpecs, ref bPartReams, recalculate);
        }

        /// <summary>
        /// Builds the same root-point-to-current-plane map as the specification step. Antiseismic
        /// families are then calculated from the output pipe point and calParentData.m_avRootSHIds;
        /// all others from the pipe data and section plane. bCanReverse is passed only on the
        /// second path.
        /// </summary>
        private void calculateParametersForParent(bool bCanReverse, SHInstance hostSH, List<string> avRootSHIds, BrabeRex.Plane selSecPlane, List<SHRootInfo> selRootInfos, CalculateParentSHData calParentData)
        {
            if (hostSH != null)
            {
                #region pick combine two point of installing to calculate
                Dictionary<RootPoint, PlaneReference> avRootPlane = new Dictionary<RootPoint, PlaneReference>();
                foreach (SHRootInfo info in selRootInfos)
                {
                    avRootPlane.Add(info.RootPt, info.AvRootPlanes[info.CurRootType]);
                }
                #endregion
                if (hostSH.FamilyData.InstallMode == SHInstallMode.ANTISEISMIC)
                {
                    SHInstallLogic.CalculateSHAntiSeismic(hostSH, calParentData.m_outPipePt, calParentData.m_avRootSHIds, avRootPlane, hostSH);
                }
                else
                {
                    SHInstallLogic.CalculateSHForParent(calParentData.m_pipeDatas, avRootPlane, selSecPlane, bCanReverse, hostSH, hostSH);
                }
            }
        }
        #endregion
        #region Reset
        /// <summary>
        /// Product info is built only for a selected instance; otherwise it is cleared.
        /// </summary>
        private void resetProductInfo()
        {
            if (m_selectedSH != null)
            {
                initProductPPInfo();
            }
            else
            {
                ProductInfo = null;
            }
        }

        /// <summary>
        /// The selection is cleared before Items is replaced, then the first family is selected and
        /// previews are regenerated. With no families the list is emptied and nothing is selected.
        /// </summary>
        private void resetPoductList()
        {
            if (m_shFamilyList.Count > 0)
            {
                m_productListVM.SelectedListItem = null;
                List<CListItemVM> items = new List<CListItemVM>();

                foreach (SHFamily family in m_shFamilyList)
                {
                    items.Add(new CListItemVM(family));
                }

                m_productListVM.ManufacturerCode = SelectedManufacturer.Code;
                m_productListVM.Items = items;

                m_productListVM.setSelected(m_shFamilyList[0]);
                m_productListVM.generatePreviews();
            }
            else
            {
                m_productListVM.Items = new List<CListItemVM>();
                m_productListVM.SelectedListItem = null;
            }
        }

        /// <summary>
        /// Invoked through ProductChangeDelegate when the product list selection changes.
        /// </summary>
        private void resetProduct()
        {
            resetSymbolList();
        }

        /// <summary>
        /// Get All SH by Mep data 
        /// </summary>
        private void resetSHFamilyList()
        {
            // Without a manufacturer, the family lists keep their current contents.
            if (m_selectedManufacturer == null)
            {
                return;
            }
            m_shFamilyList.Clear();

            // Families are cached per manufacturer Description, so the source lookup runs only
            // until it first succeeds. A cache hit only re-sorts the cached list.
            if (m_localFactoryToOriginalFamilyList.ContainsKey(m_selectedManufacturer.Description))
            {
                m_localFactoryToOriginalFamilyList[m_selectedManufacturer.Description].Sort();
            }
            else
            {
                // The Description must be a key in m_LocalFactoryToCodeList, or the indexer
                // throws.
                string strFactroyCode = m_LocalFactoryToCodeList[m_selectedManufacturer.Description];
                SHFamilyList families = new SHFamilyList();
                if (m_isModifying)
                {
                    // When modifying, families are found from the backup instance and pipe data.
                    // They are narrowed by the other MEPs only if that filter reports success.
                    // Insulation is honored when the backup family's SupportInsulation is DEFAULT.
                    if (SHEditLogic.getSHFamilyListByInstance(strFactroyCode, m_backupSH, m_pipeDatas, ref families))
                    {
                        SHFamilyList temp = new SHFamilyList();
                        if (SHEditLogic.filterSHListByMutiMEPDataList(families, m_otherMEPs, m_backupSH.FamilyData.SupportInsulation == InsulationType.DEFAULT, temp))
                        {
                            families = temp;
                        }
                        families.Sort();
                        if (!m_localFactoryToOriginalFamilyList.ContainsKey(m_selectedManufacturer.Description))
                        {
                            m_localFactoryToOriginalFamilyList.Add(m_selectedManufacturer.Description, families);
                        }
                    }
                }
                else
                {
                    // When installing, families are chosen from the pipe data and
                    // m_familyConditions. If the lookup fails, nothing is cached, and
                    // filterFamilyByCondition leaves m_shFamilyList empty.
                    if (SHInstallLogic.ChooseSHData(strFactroyCode, m_pipeDatas, m_familyConditions, ref families))
                    {
                        families.Sort();
                        if (!m_localFactoryToOriginalFamilyList.ContainsKey(m_selectedManufacturer.Description))
                        {
                            m_localFactoryToOriginalFamilyList.Add(m_selectedManufacturer.Description, families);
                        }
                    }
                }
            }

            // The family list was cleared above and is refilled from the cache by one of these
            // filters before the product list is rebuilt.
            if (ShowGenericFilters)
            {
                GenericSHFilterChangedAction();
            }
            else
            {
                filterFamilyByCondition();
            }
            resetPoductList();
        }

        private void resetSymbolList()
        {
            try
            {
                // Both selections are cleared first, so stale symbols never outlive a family
                // change.
                SelectedSymbolList = null;
                SelectedSymbolItem = null;

                if (SelectedFamily != null)
                {
                    List<SHSymbolProperty> allVisibleSymbolProperty = new List<SHSymbolProperty>();
                    allVisibleSymbolProperty = SelectedFamily.SymbolDataList.Values.ToList<SHSymbolProperty>();
                    // The visible list comes from the family's dictionary, but the default item
                    // comes from m_symbolList, which initSymbolList must have rebuilt for this
                    // family.
                    SelectedSymbolList = allVisibleSymbolProperty;
                    if (m_symbolList.Count > 0)
                    {
                        SelectedSymbolItem = m_symbolList[0];
                    }
                }
                else
                {
                    // With no family, the preview and the product, root and install panels are all
                    // cleared.
                    PreviewGeometry = null;
                    ProductInfo = null;
                    RootInfo = null;
                    InstallInfo = null;
                }
            }
            catch (Exception)
            {
                // Any failure leaves the symbol list null.
                SelectedSymbolList = null;
            }
        }
        #endregion

        #region Get Selected object
        private SHFamily SelectedFamily
        {
            get
            {
                if (m_productListVM.SelectedListItem != null)
                {
                    // The cast gives null when the selected item's model is not an SHFamily.
                    return m_productListVM.SelectedListItem.Model as SHFamily;
                }
                return null;
            }
        }

        private string SelectedSymboID
        {
            get
            {
                // Requires a selected symbol item, or a NullReferenceException is thrown.
                return m_selectedSymbolItem.ID;
            }
        }
        #endregion

        /// <summary>
        /// Create SHInstance
        /// </summary>
        private void resetSHInstance(ref bool isNew)
        {
            // Any exception in this method sets m_selectedSH to null, so resetGeometry then leaves
            // the preview unchanged. SelectedFamily and a selected symbol are required.
            try
            {
                if (m_selectedSH != null)
                {
                    string curShFamilyID = m_selectedSH.FamilyData.ID;
                    string shcurFamilyID = SelectedFamily.FamilyData.ID;
                    // On a family switch, each MEP's ignore-insulation flag is saved under the old
                    // family ID, keyed by the MEP's UniqueIdentify. Flags remembered for the new
                    // family are then restored; MEPs without a remembered value keep their current
                    // flag.
                    if (curShFamilyID != shcurFamilyID)
                    {
                        Dictionary<string, bool> free;
                        if (!m_FamilyToIgnoreInsulation.TryGetValue(curShFamilyID, out free))
                        {
                            free = new Dictionary<string, bool>();
                            m_FamilyToIgnoreInsulation.Add(curShFamilyID, free);
                        }
                        foreach (MEPModelData data in m_pipeDatas)
                        {
                            string mepID = data.UniqueIdentify();
                            free[mepID] = data.bIgoreInsulation;
                        }

                        Dictionary<string, bool> forcher;
                        if (m_FamilyToIgnoreInsulation.TryGetValue(shcurFamilyID, out forcher))
                        {
                            foreach (MEPModelData data in m_pipeDatas)
                            {
                                string mepID = data.UniqueIdentify();
                                if (forcher.ContainsKey(mepID))
                                {
                                    data.bIgoreInsulation = forcher[mepID];
                                }
                            }
                        }
                    }
                }

                string configFamilyID = SelectedFamily.FamilyData.ID + "_" + SelectedSymboID;
                // Returning to a family and symbol pair already used reuses its instance with all
                // edits, and isNew becomes false.
                if (m_allSHInstaces.ContainsKey(configFamilyID))
                {
                    m_selectedSH = m_allSHInstaces[configFamilyID];
                    isNew = false;
                }
                else
                {
                    // A new instance gets XML defaults, the current part number and the ED/END
                    // value from the previous instance. The auto-integration, positive and weld
                    // flags are read from the previous instance before it is replaced.
                    SHInstance tempSHInstance = null;
                    tempSHInstance = SHInstallLogic.GenerateSHInstance(SelectedFamily, SelectedSymboID);
                    resetParamsByXML(tempSHInstance);
                    isNew = true;
                    tempSHInstance.InstanceData.PartNo = m_partNo;//part No
                    SetOldEDtoNewInstance(m_selectedSH, tempSHInstance);
                    //User flag
                    bool isAutoIntergrated = false;
                    bool isPossitive = false;
                    int iTypeWeld = 0;
                    if (m_selectedSH != null)
                    {
                        isAutoIntergrated = m_selectedSH.InstanceData.IsAutoIntergrated;
                        isPossitive = m_selectedSH.InstanceData.IsPossitive;
                        iTypeWeld = m_selectedSH.InstanceData.iTypeWeld;
                    }
                    m_selectedSH = tempSHInstance;
                    m_selectedSH.InstanceData.IsAutoIntergrated = isAutoIntergrated;
                    m_selectedSH.InstanceData.IsPossitive = isPossitive;
                    m_selectedSH.InstanceData.iTypeWeld = iTypeWeld;

                    // For a BOTH family, the direction follows the first MEP's bVertical flag.
                    // Vertical also sets RootPointDirection to 3. An empty m_pipeDatas makes First
                    // throw.
                    if (m_selectedSH.FamilyData.SystemDirType == MEPSystemDirection.BOTH)
                    {
                        if (m_pipeDatas.First().bVertical)
                        {
                            m_selectedSH.InstanceData.SystemDirTypeInstance = MEPSystemDirection.VERTICAL;
                            m_selectedSH.InstanceData.RootPointDirection = 3;
                        }
                        else
                        {
                            m_selectedSH.InstanceData.SystemDirTypeInstance = MEPSystemDirection.HORIZONTAL;
                        }
                    }
                    else
                    {
                        m_selectedSH.InstanceData.SystemDirTypeInstance = m_selectedSH.FamilyData.SystemDirType;
                    }

                    m_allSHInstaces.Add(configFamilyID, m_selectedSH);
                }
                // This mode always reports a new instance, even when it came from the cache.
                if (m_selectedSH.FamilyData.InstallMode == SHInstallMode.ISOLATED_BUILDING_WITHQCCODE)
                {
                    isNew = true;
                }

                var tempID = m_selectedSH.FamilyData.ID + "_" + m_selectedSH.SymbolData.ID;
                // An assembly part is registered in its parent under m_partNo. When the slot
                // already exists and the family or symbol changed since the last call, the
                // parent's sub-part spec takes the new symbol name. The sub-part definition is
                // swapped when m_subPartPPList has one for the new family.
                if (m_selectedSH.IsAssemblyPart() && m_parentSH != null)
                {
                    if (!m_parentSH.PartToSHInstanceList.ContainsKey(m_partNo))
                    {
                        m_parentSH.PartToSHInstanceList.Add(m_partNo, m_selectedSH);
                    }
                    else
                    {
                        if (tempID != m_preSHFamilyAndSymbolID && m_parentSH.InstanceData.SubPartSpecList.ContainsKey(m_partNo))//part preselect
                        {
                            m_parentSH.InstanceData.SubPartSpecList[m_partNo].Specification = m_selectedSH.SymbolData.Name;
                        }
                        m_parentSH.PartToSHInstanceList[m_partNo] = m_selectedSH;
                        if (m_subPartPPList != null && m_subPartPPList.ContainsKey(m_selectedSH.FamilyData.ID) && m_parentSH.FamilyData.SubPartList.ContainsKey(m_partNo))
                        {
                            m_parentSH.FamilyData.SubPartList[m_partNo] = m_subPartPPList[m_selectedSH.FamilyData.ID];
                        }
                    }
                    m_preSHFamilyAndSymbolID = tempID;
                }
                else if (m_selectedSH != null && m_selectedSH.IsAssemblyRootPart() && m_selSecPlane != null && m_selRootInfos != null && m_selRootInfos.Count > 0)
                {
                    // A root part whose roots were already chosen has its part specification
                    // recalculated for the new symbol.
                    bool bPartReams = false;
                    SHCommonLogic.resetSHPartSpecification(ref m_selectedSH, AllSymbolSpecs, ref bPartReams, true);
                }
            }
            catch (Exception)
            {
                m_selectedSH = null;
            }
        }

        private void SetOldEDtoNewInstance(SHInstance shOld, SHInstance shNew)
        {
            // The end distance carries over only when the old instance is auto-integrated.
            if (shOld == null || shNew == null)
            {
                return;
            }
            if (!shOld.InstanceData.IsAutoIntergrated)
            {
                return;
            }

            Dictionary<string, double> sOldParamDic = shOld.GetAllParameters();
            Dictionary<string, double> sNewParamDic = shNew.GetAllParameters();
            double pedOld = 0;
            string pedMap = "";
            // pEND is checked after pED, so it wins when both are present. With pED 30 and pEND
            // 40, the value 40 is copied. If the old instance has neither, 0 is copied.
            if (sOldParamDic.ContainsKey(SHPredefinedParam.pED))
            {
                pedOld = sOldParamDic[SHPredefinedParam.pED];
            }
            if (sOldParamDic.ContainsKey(SHPredefinedParam.pEND))
            {
                pedOld = sOldParamDic[SHPredefinedParam.pEND];
            }

            if (sNewParamDic.ContainsKey(SHPredefinedParam.pED))
            {
                pedMap = SHPredefinedParam.pED;
            }
            if (sNewParamDic.ContainsKey(SHPredefinedParam.pEND))
            {
                pedMap = SHPredefinedParam.pEND;
            }

            // The write happens only when the new parameter set contains the chosen key.
            if (sNewParamDic.ContainsKey(pedMap))
            {
                sNewParamDic[pedMap] = pedOld;
                shNew.SetOutParams(sNewParamDic);
            }
        }

        private bool filterFamilyByCondition()
        {
            string systemKey = SHConditionKey.SYTEMTYPEKEY;
            string supportSeimicKey = SHConditionKey.SupportSeismic;
            string steelCanInstallKey = SHConditionKey.IsInstalledToSteel;
            string isContainSubPartKey = SHConditionKey.IsContainSubPart;

            // An unset combo means no filter. MEPSystem.ALL for the system, and 2 for each of the
            // other three, add no condition.
            MEPSystem systemType = MEPSystem.ALL;
            if (m_selectedSystemItem != null)
            {
                systemType = (MEPSystem)m_selectedSystemItem.IntValue;
            }

            int supportBrace = 2;
            if (m_selectedSupportBraceItem != null)
            {
                supportBrace = m_selectedSupportBraceItem.IntValue;
            }
            int canInstallOnSteel = 2;
            if (m_selectedSupportSteelStructureItem != null)
            {
                canInstallOnSteel = m_selectedSupportSteelStructureItem.IntValue;
            }
            int isContainSubPart = 2;
            if (m_selectedIsContainSubpartItem != null)
            {
                isContainSubPart = m_selectedIsContainSubpartItem.IntValue;
            }

            // Each set filter becomes an equality condition. For example, no system item, a brace
            // item with value 1 and the rest at 2 give the single condition SupportSeismic == 1.
            Dictionary<string, ConditionMatch> conditions = new Dictionary<string, ConditionMatch>();
            if (systemType != MEPSystem.ALL)
            {
                IntConditionMatch cm = new IntConditionMatch(Operator.EQUAL, (int)systemType);
                conditions.Add(systemKey, cm);
            }

            if (supportBrace != 2)
            {
                IntConditionMatch cm = new IntConditionMatch(Operator.EQUAL, supportBrace);
                conditions.Add(supportSeimicKey, cm);
            }

            if (canInstallOnSteel != 2)
            {
                IntConditionMatch cm = new IntConditionMatch(Operator.EQUAL, canInstallOnSteel);
                conditions.Add(steelCanInstallKey, cm);
            }

            if (isContainSubPart != 2)
            {
                IntConditionMatch cm = new IntConditionMatch(Operator.EQUAL, isContainSubPart);
                conditions.Add(isContainSubPartKey, cm);
            }


            // m_shFamilyList is rebuilt only when the manufacturer has a cached list; otherwise
            // its contents stay as they were.
            if (m_localFactoryToOriginalFamilyList.ContainsKey(m_selectedManufacturer.Description))
            {
                SHFamilyList tempList = m_localFactoryToOriginalFamilyList[m_selectedManufacturer.Description];
                m_shFamilyList.Clear();

                foreach (SHFamily family in tempList)
                {
                    if (isFamilyMatchSearchText(family) && SHCommonLogic.isMatchConditons(family, conditions))
                    {
                        // When modifying a clamp, only clamp families are kept, so a clamp can be
                        // swapped only for another clamp.
                        if (!m_isModifying || m_selectedSH == null || !SHInstallLogic.JudgeSHInstanceIsClamp(m_selectedSH.FamilyData) || SHInstallLogic.JudgeSHInstanceIsClamp(family.FamilyData))
                        {
                            m_shFamilyList.Add(family);
                        }
                    }
                }
            }

            // The conditions are published and the manufacturer status updated even when no family
            // matched.
            SharedData.conditions = conditions;

            UpdateManufacturerStatus(conditions);

            // Returns false when no family passed the filters.
            if (m_shFamilyList.Count == 0)
            {
                return false;
            }

            return true;
        }
    }
}
