/*
 * Builds the view model state for modifying SH instances that already exist, with two entry
 * points. One constructor edits a reference instance together with other instances in bulk. The
 * other edits one numbered subpart of a parent instance. Both constructors follow the same order.
 * They create empty collections, stop early if there are no resources, record the pre-edit family
 * and symbol IDs, pick the generic or manufacturer provider mode, build the candidate family list,
 * select the matching family and symbol, reset the instance when no match is found, initialise the
 * filters and finally call readDataFromXml. The bound properties expose these lists and
 * selections, and the symbol, manufacturer and generic-mode setters trigger recalculation or a
 * rebuild of the family list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using ZalveZo;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal partial class InstallAndModifyVM : CBaseViewModel
    {
        /// <summary>
        /// Bulk-modify constructor. refsh is the reference instance whose data fills the dialog,
        /// otherSHs are the further instances edited with it, outPipeDatas is the reference's pipe
        /// data and otherMEPs holds the pipe data used to filter the candidate families.
        /// </summary>
        public InstallAndModifyVM(SHInstance refsh, MEPDataList outPipeDatas, Point3D outPipePt, List<string> avRootSHIds, List<SHInstance> otherSHs, List<MEPDataList> otherMEPs)
        {
            // The collections are created before the resource check, so an early return still
            // leaves every dictionary and list non-null and empty.
            m_pipeDatas = new MEPDataList();
            m_localFactoryToOriginalFamilyList = new Dictionary<string, SHFamilyList>();
            m_isFirstEditPart = true;
            m_LocalFactoryToCodeList = new Dictionary<string, string>();
            m_LocalFactoryToTypeList = new Dictionary<string, SHSourceType>();
            m_selRootInfos = new List<SHRootInfo>();
            m_allSHInstaces = new Dictionary<string, SHInstance>();
            m_allSHRootInfos = new Dictionary<string, List<SHRootInfo>>();
            m_allSHSecPlanes = new Dictionary<string, Plane>();
            m_userSHNormalRelation = new Dictionary<string, bool>();
            m_FamilyToIgnoreInsulation = new Dictionary<string, Dictionary<string, bool>>();
            m_allSideLocations = new Dictionary<string, SHSideLocationData>();
            m_allClampSHInstaces = new Dictionary<string, List<SHInstance>>();
            m_allClampPipetypes = new Dictionary<string, List<string>>();
            m_dLtRtMove = 15.0;

            ResourceManager resmanager = SHCommonSettings.SHResourceManager;
            // Without a resource manager no titles or messages can be built, so construction stops
            // here with no selection, no providers and no family list.
            if (resmanager == null)
        	return;

            // These pre-edit IDs are kept so hasChangedFamilyOrSymbol can later compare against
            // them. The combined key has the form familyID_symbolID, so family "F1" with symbol
            // "S2" gives "F1_S2".
            m_avRootSHIds = avRootSHIds;
            m_isModifying = true;
            m_preSHFamilyID = refsh.FamilyData.ID;
            m_preSHSymbolID = refsh.SymbolData.ID;
            m_preSHInstanceID = refsh.InstanceID;
            m_preSHFamilyAndSymbolID = refsh.FamilyData.ID + "_" + refsh.SymbolData.ID;
            m_selectedSH = refsh;
            m_backupSH = m_selectedSH;       
            m_pipeDatas = outPipeDatas;
            m_otherMEPs = otherMEPs;
            m_otherSHs = otherSHs;
            m_outPipePt = outPipePt;
            // The instance point starts at the same point as the pipe point.
            m_outSHPt = outPipePt;

            InstallSubpartWindowTitle = resmanager.GetString("UI_ModifySHBatch");
            // The count includes the reference instance as well as the others, so three entries in
            // otherSHs shows 4.
            ModifyInBulkTips = string.Format(resmanager.GetString("UI_ModifyInBulkTips"), otherSHs.Count + 1);

            bool relationAssign = true;
            // relationAssign defaults to true and GetSHNormalRelation may overwrite it through
            // ref. The value is stored per family ID, and this Add cannot collide because the
            // dictionary was created empty above.
            SHCommonLogic.GetSHNormalRelation(refsh, ref relationAssign);
            m_userSHNormalRelation.Add(m_selectedSH.FamilyData.ID, relationAssign);

            string familyAndSymbolID = m_selectedSH.FamilyData.ID + "_" + m_selectedSH.SymbolData.ID;
            // Instances are keyed by the same familyID_symbolID form as m_preSHFamilyAndSymbolID.
            if (!m_allSHInstaces.ContainsKey(familyAndSymbolID))
                    m_allSHInstaces.Add(familyAndSymbolID, m_selectedSH);
              

	        // Fills the factory-to-code and factory-to-type maps and the license flag. If the call
	        // fails, construction stops with empty provider lists and no candidate families.
	        if (!SHCommonLogic.getSHCurLocalFactoryInfo(ref m_LocalFactoryToCodeList,ref m_LocalFactoryToTypeList,refsh.IsGenericSH(),ref m_hasGLicense))
                    return;


            // The mode defaults to the license flag. The first factory whose code equals the
            // reference manufacturer code and which has a known type then decides it: generic only
            // for SH_GENERIC_FACTORY. If no factory matches, the license value stays.
            m_showGenericFilters = m_hasGLicense;
            foreach (KeyValuePair<string, string> item in m_LocalFactoryToCodeList)
            {
                  if (item.Value == refsh.FamilyData.ManufacturerCode && m_LocalFactoryToTypeList.ContainsKey(item.Key))
                  {
                         SHSourceType type = m_LocalFactoryToTypeList[item.Key];
                         m_showGenericFilters = (type == SHSourceType.SH_GENERIC_FACTORY) ? true : false;
                         break;
                  }
            }

            m_genericProviders = new List<Manufacturer>();
            m_manufacturerProviders = new List<Manufacturer>();
            // Starts as true only when no root IDs were passed. It becomes false as soon as the
            // reference or any other instance has more than one related instance in the current
            // document.
            bool bHasNoAntiseismic = (m_avRootSHIds == null || m_avRootSHIds.Count == 0);
            List<SHInstance> tmpList = new List<SHInstance>() {refsh};
            tmpList.AddRange(otherSHs);
            foreach (SHInstance sh in tmpList)
            {
                HashSet<string> avAntiIds = SHCommonLogic.getAllRelatedSHInCurDoc(sh.InstanceID);
                if (avAntiIds != null && avAntiIds.Count > 1)
                {
                    bHasNoAntiseismic = false;
                    break;
                }
            }
            // With related instances, the provider lists hold only the factories whose code equals
            // the reference manufacturer code. Every match is added and becomes the selection, so
            // the last match stays selected.
            if (bHasNoAntiseismic == false)
            {
                foreach (KeyValuePair<string, string> item in m_LocalFactoryToCodeList)
                {
                    if (item.Value == refsh.FamilyData.ManufacturerCode)
                    {
                        SHSourceType itemType = m_showGenericFilters ? SHSourceType.SH_GENERIC_FACTORY : SHSourceType.SH_MAGIC_FACTORY;
                        Manufacturer pm = new Manufacturer(item.Value, item.Key, itemType, false);
		        if (m_showGenericFilters)
		        {
		                      m_genericProviders.Add(pm);
		                      m_genericItem = pm;
		        }
		        else
		        {
		                    m_manufacturerProviders.Add(pm);
		                    m_manufacturerItem = pm;
		        }
		        m_selectedManufacturer = pm;
                    }
                }
            }
            else
            {
                // Without related instances, the full provider lists are built. The first provider
                // whose Value equals the reference manufacturer code is selected, and if none
                // matches, the selected manufacturer is left unchanged.
                initManufacturerAndGenericList(null);
                if (m_showGenericFilters)
        	{
        		foreach (Manufacturer provider in m_genericProviders.Where(t => t.Value == refsh.FamilyData.ManufacturerCode))
        		{
        			m_genericItem = provider;
        			m_selectedManufacturer = provider;
        			break;
        		}
        	}
        	else
        	{
        		foreach (Manufacturer provider in m_manufacturerProviders.Where(t => t.Value == refsh.FamilyData.ManufacturerCode))
			{
				m_manufacturerItem = provider;
				m_selectedManufacturer = provider;
				break;       
			}
        	}
            }

            // Manufacturers and CanSwitchGeneric work from whichever list matches the mode chosen
            // above.
            m_curProviders = m_showGenericFilters ? m_genericProviders : m_manufacturerProviders;

            bool bCanFindAvSH = false;
            m_shFamilyList = new SHFamilyList();
            SHFamilyList tsList = new SHFamilyList();
            SHEditLogic.getFamilyConditionsByInstance(refsh.FamilyData.ManufacturerCode,refsh,outPipeDatas, ref m_familyConditions);
            // If no family list is found for the reference, m_shFamilyList stays empty and
            // bCanFindAvSH stays false, which later skips the root-plane and pipe-layer
            // calculation.
            if (SHEditLogic.getSHFamilyListByInstance(refsh.FamilyData.ManufacturerCode, refsh, outPipeDatas, ref tsList))
            {
                SHFamilyList shList = new SHFamilyList();
                // Narrows the list to families that also fit the other instances' pipe data, using
                // the reference's insulation requirement. If that filtering fails, the unfiltered
                // list is used rather than an empty one.
                bool filterOk = SHEditLogic.filterSHListByMutiMEPDataList(tsList, otherMEPs, 
                    refsh.FamilyData.SupportInsulation == InsulationType.NEED_INSULATION,
                    shList);
                if (!filterOk)
                {
                    shList = tsList;
                }

                // The sorted, joint-type-filtered list is stored as the original list for the
                // selected manufacturer only the first time its description is seen.
                shList = SHInstallLogic.FilterAntiSeismicByJointType(m_avRootSHIds, shList);                
                shList.Sort();
                if (!m_localFactoryToOriginalFamilyList.ContainsKey(m_selectedManufacturer.Description))
                    m_localFactoryToOriginalFamilyList.Add(m_selectedManufacturer.Description, shList);
                bCanFindAvSH = true;

                // A candidate family is kept only if all of these hold. Its usage flag must match
                // the selected one, unless the selected instance is a clamp. Both must agree on
                // being a double-clamp cross arm. A clamp may only be replaced by a clamp.
                foreach (SHFamily fm in shList)
                {
                    if (SHInstallLogic.JudgeSHInstanceIsClamp(m_selectedSH.FamilyData) || fm.FamilyData.UsageFlag == m_selectedSH.FamilyData.UsageFlag)
                    {
                        if (SHInstallLogic.JudgeIsDoubleClampCrossArm(m_selectedSH.FamilyData) == SHInstallLogic.JudgeIsDoubleClampCrossArm(fm.FamilyData))
                        {
                            if (!SHInstallLogic.JudgeSHInstanceIsClamp(m_selectedSH.FamilyData) || SHInstallLogic.JudgeSHInstanceIsClamp(fm.FamilyData))
                            {
                                // For SUPPORTER families the rod bar type from getRodBarType must
                                // also match, and for type 2 (crossed steel only) the install
                                // connection mode must match too.
                                if (m_selectedSH.FamilyData.UsageFlag == SHUsageFlag.SUPPORTER)
                                {
                                    if (getRodBarType(m_selectedSH.FamilyData) != getRodBarType(fm.FamilyData))
                                        continue;
                                    if (getRodBarType(m_selectedSH.FamilyData) != 2)
                                    {
                                        m_shFamilyList.Add(fm);
                                    }
                                    else
                                    {
                                        if (m_selectedSH.FamilyData.InstallConnMode == fm.FamilyData.InstallConnMode)
                                        {
                                            m_shFamilyList.Add(fm);
                                        }
                                    }
                                }
                                else
                                {
                                    m_shFamilyList.Add(fm);
                                }
                            }
                        }
                    }
                }
            }
                     
            // The product list view model is used right below to mark the selection, so it has to
            // be initialised first.
            initPoductList();
            bool bHasFindFamily = false;
            // Prefers the family the instance had before editing. When it is found, its
            // seismic-angle flags and vertical angle limits are copied onto the reference
            // instance's family data. Otherwise the first candidate is selected.
            for (int i = 0; i < m_shFamilyList.Count; i++)
            {
                if (m_shFamilyList[i].FamilyData.ID == m_preSHFamilyID)
                {
                    this.m_productListVM.setSelected(m_shFamilyList[i]);
                    SHFamily newFm = m_shFamilyList[i];
                    refsh.FamilyData.bChangeSeismicAngle = newFm.FamilyData.bChangeSeismicAngle;
                    refsh.FamilyData.bShowSeismicAngle = newFm.FamilyData.bShowSeismicAngle;
                    refsh.FamilyData.dVerAngMinVal = newFm.FamilyData.dVerAngMinVal;
                    refsh.FamilyData.dVerAngMaxVal = newFm.FamilyData.dVerAngMaxVal;
                    bHasFindFamily = true;
                    break;
                }
            }
            if (m_shFamilyList.Count > 0 && !bHasFindFamily)
                this.m_productListVM.setSelected(m_shFamilyList[0]);

            // Runs only after the family selection in the product list has been made.
            initSymbolList();
            if (bHasFindFamily)
            {
                // If any other instance uses a different symbol ID, a placeholder entry named with
                // the multiple-value string is inserted at index 0. It is built from the selected
                // instance's symbol data, and it is only added when the original family was found.
                bool bSameSymbol = true;
                foreach (SHInstance item in otherSHs)
                {
                    if (item.SymbolData.ID != m_preSHSymbolID)
                    {
                        bSameSymbol = false;
                        break;
                    }
                }
                if (!bSameSymbol)
                {
                    SHSymbolProperty sPty = new SHSymbolProperty(m_selectedSH.SymbolData);
                    sPty.Name = CProductPropertys.MultipleValueString();
                    m_symbolList.Insert(0, sPty);
                }
            }

            bool bHasFindSymbol = false;
            // Takes the first entry that either has the previous symbol ID or is the placeholder.
            // Because the placeholder sits at index 0, it wins whenever it is present.
            foreach (SHSymbolProperty item in m_symbolList)
            {
                if (item.ID == m_preSHSymbolID || item.Name == CProductPropertys.MultipleValueString())
                {
                    m_selectedSymbolItem = item;
                    bHasFindSymbol = true;
                    break;
                }
            }
            if (m_symbolList.Count > 0 && !bHasFindSymbol)
                m_selectedSymbolItem = m_symbolList[0];

            // If the previous family or symbol could not be restored, the instance is reset to the
            // new selection and flagged for recalculation.
            if (bHasFindFamily == false || bHasFindSymbol == false)
            {
        	    bool bDefault = false;
        	    resetSHInstance(ref bDefault);
        	    m_needToCalculate = true; 
            }
			
            initGenericFilters(false);
            initManuFilters(false);
            
            // Maps each selected root point to the reference plane for its current root type and
            // recomputes the instance's existing pipe layers. Any exception here, including a
            // duplicate root point in the dictionary, is replaced by a localized failure message,
            // so the original detail is lost.
            if (bCanFindAvSH == true)
            {
            	try
		{                
		        calculateRootPlanes(false);              
		        Dictionary<RootPoint, PlaneReference> allRootReference = new Dictionary<RootPoint, PlaneReference>();
		        foreach (var item in m_selRootInfos)
		        {
		                allRootReference.Add(item.RootPt, item.AvRootPlanes[item.CurRootType]);
		        }
		        refsh.MEPPipeNoList = SHInstallLogic.GetExistingMEPPipeLayers(refsh, m_pipeDatas, allRootReference, m_selSecPlane, true);
		}
		catch(Exception)
		{
			throw new Exception(resmanager.GetString("Warning_FailedToCalculate"));
		}
            }
            
            // The left and right distance parameters are removed before calculateLTRTDis
            // recomputes them.
            refsh.RemoveParameter(SHPredefinedParam.pLTDis);
            refsh.RemoveParameter(SHPredefinedParam.pRTDis);
            calculateLTRTDis(true);

            readDataFromXml();
        }
        
        /// <summary>
        /// Subpart-modify constructor. The subpart with number partNo of shParent becomes the
        /// edited instance, and mepPipe may be null. refAvSpec is passed to updatePartAvFamily to
        /// restrict the valid families.
        /// </summary>
        public InstallAndModifyVM(SHInstance shParent, int partNo, MEPModelData mepPipe, CalculateParentSHData calParentData, Dictionary<string, List<string>> refAvSpec)
        {
            m_pipeDatas = new MEPDataList();
            m_localFactoryToOriginalFamilyList = new Dictionary<string, SHFamilyList>();
            m_isFirstEditPart = true;
            m_LocalFactoryToCodeList = new Dictionary<string, string>();
            m_LocalFactoryToTypeList = new Dictionary<string, SHSourceType>();
            m_selRootInfos = new List<SHRootInfo>(); 
            m_allSHInstaces = new Dictionary<string, SHInstance>();
            m_allSHRootInfos = new Dictionary<string, List<SHRootInfo>>();
            m_allSHSecPlanes = new Dictionary<string, Plane>();
            m_userSHNormalRelation = new Dictionary<string, bool>();
            m_FamilyToIgnoreInsulation = new Dictionary<string, Dictionary<string, bool>>();
            m_allSideLocations = new Dictionary<string, SHSideLocationData>();
            m_allClampSHInstaces = new Dictionary<string, List<SHInstance>>();
            m_allClampPipetypes = new Dictionary<string, List<string>>();
            m_dLtRtMove = 15.0;

            ResourceManager resmanager = SHCommonSettings.SHResourceManager;
            if (resmanager == null)
        	return;

            m_isFirstEditPart = true;
            m_calParentData = calParentData;
            // The parent is recorded as the assembly root only when it is not itself an assembly
            // part.
            if (shParent.IsAssemblyPart() == false)
                AssemblyRootSH = shParent;
            // An unknown part number stops construction before m_isModifying is set or any
            // instance is selected.
            if (!shParent.PartToSHInstanceList.ContainsKey(partNo))
                return;
            m_isModifying = true;
            m_partNo = partNo;
            m_parentSH = shParent;
            m_selectedSH = shParent.PartToSHInstanceList[partNo];
            m_backupSH = m_selectedSH;
            m_preSHInstanceID = m_selectedSH.InstanceID;
            m_preSHFamilyID = m_selectedSH.FamilyData.ID;
            m_preSHSymbolID = m_selectedSH.SymbolData.ID;
            m_preSHFamilyAndSymbolID = m_preSHFamilyID + "_" + m_preSHSymbolID;
            // The title suffix depends on the subpart type: root part, clamp or connector. For any
            // other type the title stays unset.
            SHSubpartType type = shParent.GetSubPartPP(partNo).GetSubpartType();
            if (type == SHSubpartType.SHROOTPART)
                InstallSubpartWindowTitle = resmanager.GetString("UI_InstallAndModifySubpartTitle") + "--" + resmanager.GetString("UI_SubpartTitleRootPart");
            else if (type == SHSubpartType.SHCLAMPSYMBOL)
                InstallSubpartWindowTitle = resmanager.GetString("UI_InstallAndModifySubpartTitle") + "--" + resmanager.GetString("UI_SubpartTitleClamp");
            else if (type == SHSubpartType.SHCONNECTOR)
                InstallSubpartWindowTitle = resmanager.GetString("UI_InstallAndModifySubpartTitle") + "--" + resmanager.GetString("UI_SubpartTitleConnector");
            OnPropertyChanged("InstallSubpartWindowTitle");


            // The pipe data holds at most the one pipe passed in, and stays empty when mepPipe is
            // null.
            m_pipeDatas = new MEPDataList();
            if (mepPipe != null)
               m_pipeDatas.Add(mepPipe);                       

            if (!SHCommonLogic.getSHCurLocalFactoryInfo(ref m_LocalFactoryToCodeList, ref m_LocalFactoryToTypeList, m_selectedSH.IsGenericSH(), ref m_hasGLicense))
                return;

            m_showGenericFilters = m_hasGLicense;
            foreach (KeyValuePair<string, string> item in m_LocalFactoryToCodeList)
            {
                if (item.Value == m_selectedSH.FamilyData.ManufacturerCode && m_LocalFactoryToTypeList.ContainsKey(item.Key))
                {
                    SHSourceType type2 = m_LocalFactoryToTypeList[item.Key];
                    m_showGenericFilters = (type2 == SHSourceType.SH_GENERIC_FACTORY) ? true : false;
                    break;
                }
            }
            m_genericProviders = new List<Manufacturer>();
            m_manufacturerProviders = new List<Manufacturer>();
            // Unlike the bulk constructor, the provider lists here always hold only the factories
            // whose code matches the subpart's manufacturer code. The last match becomes the
            // selection.
            foreach (KeyValuePair<string, string> item in m_LocalFactoryToCodeList)
            {
                if (item.Value == m_selectedSH.FamilyData.ManufacturerCode)
                {
                    SHSourceType itemType = m_showGenericFilters ? SHSourceType.SH_GENERIC_FACTORY : SHSourceType.SH_MAGIC_FACTORY;
                    Manufacturer pm = new Manufacturer(item.Value, item.Key, itemType, false);
		        if (m_showGenericFilters)
		        {
		                      m_genericProviders.Add(pm);
		                      m_genericItem = pm;
		        }
		        else
		        {
		                    m_manufacturerProviders.Add(pm);
		                    m_manufacturerItem = pm;
		        }
		        m_selectedManufacturer = pm;
                }
            }

            m_curProviders = m_showGenericFilters ? m_genericProviders : m_manufacturerProviders;

            bool bCanFindAvSH = false;
            m_shFamilyList = new SHFamilyList();
            SHFamilyList tsList = null;
            SHSubPartProperty pt = m_parentSH.GetSubPartPP(partNo);
            Dictionary<string, SHSubPartProperty> newSubPartPP = null;
            // Fetches the families valid for this subpart and the updated subpart properties.
            // updatePartAvFamily then narrows the list with refAvSpec.
            if (SHCommonLogic.getSHValidFamilyList(m_parentSH,partNo,ref tsList,ref newSubPartPP))
            {
                updatePartAvFamily(tsList, refAvSpec);
                SHFamilyList shList = tsList;
                m_subPartPPList = newSubPartPP;
                // A clamp subpart with a pipe is further filtered by that pipe. A copy of the
                // filtered list is kept as the manufacturer's original list on first sight. If
                // this filter fails, no family is usable.
                if (mepPipe != null && pt.GetSubpartType() == SHSubpartType.SHCLAMPSYMBOL)
                {                   
                    SHFamilyList filterList = null;
                    if (SHCommonLogic.filterPartSpecListByMepPipe(tsList, mepPipe, ref filterList))
                    {                       
                        if (!m_localFactoryToOriginalFamilyList.ContainsKey(m_selectedManufacturer.Description))
                        {
                            SHFamilyList originalList = new SHFamilyList();
                            foreach (var item in filterList)
                            {
                                originalList.Add(item);
                            }
                            m_localFactoryToOriginalFamilyList.Add(m_selectedManufacturer.Description, originalList);
                        }
                        shList = filterList;
                    }
                    else
                        shList = null;
                }
                if (shList != null)
                {
                    m_shFamilyList = shList;
                    bCanFindAvSH = true;
                }
            }
            // Reached when there is no valid family list at all or the clamp pipe filter failed.
            // The constructor then throws a DataException with a localized message.
            if (!bCanFindAvSH)
                throw new System.Data.DataException(resmanager.GetString("UI_NoSuitableFamily"));
                    
            initPoductList();
            bool bHasFindFamily = false;
            // Same family preference as the bulk constructor, except that no seismic-angle values
            // are copied here.
            for (int i = 0; i < m_shFamilyList.Count; i++)
            {
                if (m_shFamilyList[i].FamilyData.ID == m_preSHFamilyID)
                {
                    this.m_productListVM.setSelected(m_shFamilyList[i]);
                    bHasFindFamily = true;
                    break;
                }
            }
            if (m_shFamilyList.Count > 0 && !bHasFindFamily)
                this.m_productListVM.setSelected(m_shFamilyList[0]);

            initSymbolList();

            // There is no multiple-value placeholder for a single subpart, so only an exact symbol
            // ID match counts.
            bool bHasFindSymbol = false;
            foreach (SHSymbolProperty item in m_symbolList)
            {
                if (item.ID == m_preSHSymbolID)
                {
                    m_selectedSymbolItem = item;
                    bHasFindSymbol = true;
                    break;
                }
            }
            if (m_symbolList.Count > 0 && !bHasFindSymbol)
                m_selectedSymbolItem = m_symbolList[0];

            if (bHasFindFamily == false || bHasFindSymbol == false)
            {
        	    bool bDefault = false;
        	    resetSHInstance(ref bDefault);
        	    m_needToCalculate = true; 
            }
			            
            // Unlike the bulk constructor, no root planes or pipe layers are calculated before the
            // XML data is read.
            initGenericFilters(false);
            initManuFilters(false);
            readDataFromXml();
        }

        /// <summary>
        /// Classifies the family by which steel fields are set, where set means non-empty and not
        /// FilterStrNone. It returns 2 when only CrossedSteel is set, 1 when only SuspendSteel is
        /// set, and 0 when both or neither are set. For example, SuspendSteel "" with CrossedSteel
        /// "X" gives 2.
        /// </summary>
        public int getRodBarType(SHFamilyProperty shFm)
        {
            if (string.IsNullOrEmpty(shFm.SuspendSteel) || shFm.SuspendSteel == FilterStrNone)
            {
                if (!string.IsNullOrEmpty(shFm.CrossedSteel) && shFm.CrossedSteel != FilterStrNone)
                {
                    return 2;
                }
            }
            if (string.IsNullOrEmpty(shFm.CrossedSteel) || shFm.CrossedSteel == FilterStrNone)
            {
                if (!string.IsNullOrEmpty(shFm.SuspendSteel) && shFm.SuspendSteel != FilterStrNone)
                {
                    return 1;
                }
            }
            return 0;
        }        

        /// <summary>
        /// Compares the current family and symbol against the IDs recorded when the constructor
        /// ran.
        /// </summary>
        public bool hasChangedFamilyOrSymbol()
        {
            return (this.SelectedFamily.FamilyData.ID != m_preSHFamilyID || this.SelectedSymboID != m_preSHSymbolID) ? true : false;
        }

        public bool hasChangedLocation()
        {
            return m_hasChangedLocation;
        }

        public SHInstance SelectedSHInstance
        {
            get { return m_selectedSH; }
            set { m_selectedSH = value; }
        }

        public SHFamilyList ShFamilyList
        {
            get { return m_shFamilyList; }
        }

        public CPicProductListVM ProductListVM
        {
            get { return m_productListVM; }
        }

        /// <summary>
        /// Replacing the list raises its own change notification.
        /// </summary>
        public List<SHSymbolProperty> SelectedSymbolList
        {
            get { return m_symbolList; }
            set
            {
                m_symbolList = value;
                OnPropertyChanged("SelectedSymbolList");
            }
        }

        /// <summary>
        /// Changing the symbol drives the whole recalculation chain. Any exception, including the
        /// wrapped calculation failures below, is shown in a message box and is not rethrown to the
        /// binding.
        /// </summary>
        public SHSymbolProperty SelectedSymbolItem
        {
            get { return m_selectedSymbolItem; }
            set
            {
                ResourceManager resmanager = SHCommonSettings.SHResourceManager;
                try
                {
                    // Clearing the selection only stores the null value and notifies; nothing is
                    // recalculated.
                    if (value == null)
                    {
                        m_selectedSymbolItem = value;
                        OnPropertyChanged("SelectedSymbolItem");
                    }
                    else
                    {
                        // Records the instance's current familyID_symbolID before the new symbol
                        // is applied.
                        if (m_selectedSH != null)
                            m_preSHFamilyAndSymbolID = m_selectedSH.FamilyData.ID + "_" + m_selectedSH.SymbolData.ID;

                        m_selectedSymbolItem = value;
				// In bulk mode the chosen symbol is applied to all instances and the
				// multiple-value placeholder is removed. A new list instance is assigned so the
				// binding refreshes, and the selection is re-pointed at the matching entry by ID
				// in that new list.
				if (isNeedToUpdateSHInBulk())
				{
					updateSHSymbolInBulk(m_selectedSymbolItem);
					int index = -1;
					for (int i = 0; i < m_symbolList.Count; i++)
					{
						if (m_symbolList[i].Name == CProductPropertys.MultipleValueString())
						{
							index = i;
							break;
						}
					}
					if (index >= 0)
					{
						m_symbolList.RemoveAt(index);
						List<SHSymbolProperty> newList = new List<SHSymbolProperty>(m_symbolList);
						foreach (SHSymbolProperty symbol in newList)
						{
							if (symbol.ID == m_selectedSymbolItem.ID)
							{
								m_selectedSymbolItem = symbol;
								break;
							}
						}
						SelectedSymbolList = newList;
						OnPropertyChanged("SelectedSymbolList");
					}
				}
                        OnPropertyChanged("SelectedSymbolItem");
                        // resetSHInstance reports through bDefault whether a full calculate is
                        // needed. A calculation that falls out of range becomes the "out of MEP"
                        // warning, and any other failure becomes the generic failure message.
                        bool bDefault = false;
                        resetSHInstance(ref bDefault);
                        if (bDefault)
                        {
                            try
                            {
                                  calculate(bDefault);
                            }
                            catch (SHOutOfRangeException)
                            {
                                throw new Exception(resmanager.GetString("Warning_SHIsOutOfMEP"));
                            }
                            catch (Exception)
                            {
                                throw new Exception(resmanager.GetString("Warning_FailedToCalculate"));
                            }
                            
                        }
                        else
                        {
                            // Otherwise root planes, part specification and install info are
                            // recomputed in that order, or the install and root info are cleared
                            // when there is no instance.
                            if (m_selectedSH != null)
                            {                       	
                                calculateRootPlanes(false);
                                resetPartSpecification(false);                        
                                calculateInstallInfo(false);
                            }
                            else
                            {
                                InstallInfo = null;
                                RootInfo = null;
                            }
                        }
                        // Geometry and product info are refreshed on both paths.
                        resetGeometry(true);
                        resetProductInfo();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, resmanager.GetString("UI_WaringTitle"));
                }
            }
        }

        public string InstallSubpartWindowTitle { get; set; }

        private bool isShowingGenericSH()
        {
            return m_showGenericFilters;
        }

        /// <summary>
        /// Assigning a list also reselects the item remembered for the current mode through
        /// SelectedManufacturer, which rebuilds the family list.
        /// </summary>
        public List<Manufacturer> Manufacturers
        {
            get { return m_curProviders; }
            set
            {
                m_curProviders = value;
                this.SelectedManufacturer = m_showGenericFilters? m_genericItem: m_manufacturerItem;
                OnPropertyChanged("Manufacturers");
            }
        }

        /// <summary>
        /// The selection is remembered separately for generic and manufacturer mode, so switching
        /// modes restores each one. The family list is rebuilt even when the value is null.
        /// </summary>
        public Manufacturer SelectedManufacturer
        {
            get { return m_selectedManufacturer; }
            set
            {
                m_selectedManufacturer = value;
                if (m_selectedManufacturer != null)
                {
                    if (m_showGenericFilters)
                    {
                        m_genericItem = m_selectedManufacturer;
                    }
                    else
                    {
                        m_manufacturerItem = m_selectedManufacturer;
                    }
                }
                resetSHFamilyList();
                OnPropertyChanged("SelectedManufacturer");
            }
        }

        public List<DropDownDataInt> SupportBraceList
        {
            get { return m_SupportBraceList; }
        }

        public List<DropDownDataInt> SupportSteelStructureList
        {
            get { return m_SupportSteelStructureList; }
        }

        public List<DropDownDataInt> IsContainSubpartList
        {
            get { return m_IsContainSubpartList; }
        }

        public List<DropDownDataInt> SystemList
        {
            get { return m_systemList; }
        }


        /// <summary>
        /// Switching modes swaps the provider list, which reselects the remembered item and
        /// rebuilds the family list. The family list is then rebuilt once more here.
        /// </summary>
        public bool ShowGenericFilters
        {
            get { return m_showGenericFilters; }
            set
            {
                m_showGenericFilters = value;
                Manufacturers = m_showGenericFilters? m_genericProviders: m_manufacturerProviders;
                resetSHFamilyList();           
                OnPropertyChanged("ShowGenericFilters");
            }
        }        

        /// <summary>
        /// Always the inverse of ShowGenericFilters.
        /// </summary>
        public bool ShowManufacturerFilters
        {
       	    get { return !m_showGenericFilters; }
        }

        /// <summary>
        /// Switching is allowed only for a non-nested instance that is not being modified and with
        /// a generic license. Once either constructor gets past its early returns, m_isModifying is
        /// true, so this returns false.
        /// </summary>
        public bool CanSwitchGeneric
        {
            get 
            {
                if (m_isNestedSH || m_isModifying || !m_hasGLicense)
                    return false;
                return true;
            }
        }

        public DropDownDataInt SupportBraceItem
        {
            get { return m_selectedSupportBraceItem; }
            set
            {
                m_selectedSupportBraceItem = value;
                OnPropertyChanged("SupportBraceItem");
            }
        }

        public DropDownDataInt SupportSteelStructureItem
        {
            get { return m_selectedSupportSteelStructureItem; }
            set
            {
                m_selectedSupportSteelStructureItem = value;
                OnPropertyChanged("SupportSteelStructureItem");
            }
        }

        public DropDownDataInt IsContainSubpartItem
        {
            get { return m_selectedIsContainSubpartItem; }
            set
            {
                m_selectedIsContainSubpartItem = value;
                OnPropertyChanged("IsContainSubpartItem");
            }
        }

        public DropDownDataInt SystemItem
        {
            get { return m_selectedSystemItem; }
            set
            {
                m_selectedSystemItem = value;
                OnPropertyChanged("SystemIndex");
            }
        }

        public List<DropDownDataStr> VerticalPoleList
        {
            get { return m_verticalPoleList; }
        }

        public DropDownDataStr VerticalPoleItem
        {
            get { return m_selectedPoleItem; }
            set
            {
                m_selectedPoleItem = value;
                OnPropertyChanged("VerticalPoleItem");
            }
        }

        public List<DropDownDataStr> HorizontalBeamList
        {
            get { return m_horizontalBeamList; }
        }

    }
}
