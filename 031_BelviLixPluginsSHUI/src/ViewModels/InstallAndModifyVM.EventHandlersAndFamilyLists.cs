/*
 * View-model logic for a dialog that installs or modifies SH instances: bindable filter and
 * preview properties, event handlers, and the setup of the family lists. Every manufacturer or
 * generic standard has a family list cached in m_localFactoryToOriginalFamilyList, keyed by the
 * provider's Description. The filter handlers rebuild m_shFamilyList from that cache, using the
 * search text and the chosen conditions, then call resetPoductList. They also gray out providers
 * that have no matching family. initManufacturerAndGenericList must run before
 * initManufacturerAndGenericFamilyList, because the second one reads the provider lists the first
 * one builds. OnOkClicked checks every configurable sub-part, saves root data, closes the window
 * and then saves the UI state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows.Input;
using System.Data;
using System.Runtime.InteropServices;
using System.Diagnostics;
using ZalveZo;
using BrabeRex;
using BelviLix.Plugins.SH.UI.XmlSerialization;
using BelviLix.Plugins.SH.UI.Views;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Converters;
using System.Resources;
using System.Windows.Controls;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal partial class InstallAndModifyVM : CBaseViewModel
    {
		/// <summary>
		/// Selected cross-arm material filter. GenericSHFilterChangedAction turns it into a
		/// CROSSARMMATID condition unless its StrValue equals FilterStrAll. Setting it does not
		/// refilter by itself; the selection-changed handlers do that.
		/// </summary>
		public DropDownDataStr HorizontalBeamItem
		{
			get { return m_selectedBeamItem; }
			set
			{
				m_selectedBeamItem = value;
				OnPropertyChanged("HorizontalBeamItem");
			}
		}

        /// <summary>
        /// Read-only view of m_layerCount, the choices offered for the layer filter.
        /// </summary>
        public List<string> LayerCountList
        {
            get { return m_layerCount; }
        }

        /// <summary>
        /// Compared with the localized "UI_FilterAll" text; any other value is passed to
        /// Convert.ToInt32 as the layer count, so it must then hold an integer string.
        /// </summary>
        public string LayerCountItem
        {
            get { return m_selectedLayerItem; }
            set { m_selectedLayerItem = value; OnPropertyChanged("LayerCountItem"); }
        }

        // use for display product info in UI.
        public CProductGeometry PreviewGeometry
        {
            // The private setter raises change notification, so the preview redraws whenever the
            // geometry object is replaced.
            get { return m_pGeom; }
            private set { m_pGeom = value; OnPropertyChanged("PreviewGeometry"); }
        }

        /// <summary>
        /// ProductInfo, RootInfo and InstallInfo are only replaced from inside this class.
        /// OnOkClicked treats a null ProductInfo as meaning no suitable family was found.
        /// </summary>
        public PropertyManageCls ProductInfo
        {
            get { return m_productInfo; }
            private set { m_productInfo = value; OnPropertyChanged("ProductInfo"); }
        }

        public PropertyManageCls RootInfo
        {
            get { return m_rootProperties; }
            private set { m_rootProperties = value; OnPropertyChanged("RootInfo"); }
        }

        public PropertyManageCls InstallInfo
        {
            get { return m_installProperties; }
            private set { m_installProperties = value; OnPropertyChanged("InstallInfo"); }
        }

        public bool ShowBatchClamp
        {
            get
            {
                // When automatic clamp installation is switched off, the getter also clears the
                // stored flag. It stays false until the setter runs again, and the getter raises
                // no change notification.
                if (!SHCommonSettings.InstallClampsAutomatically)
                {
                    m_ShowBatchClamp = false;
                }
                return m_ShowBatchClamp;
            }
            set { m_ShowBatchClamp = value; OnPropertyChanged("ShowBatchClamp"); }
        }

        // calculate the standard family(in standards directory) matching the user configured condition.
        #region FilterFunctions

        public void SupportBrace_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Generic standards are filtered in memory by GenericSHFilterChangedAction;
            // manufacturer lists go through filterFamilyByCondition. The product list is reset
            // after either path so it shows the new m_shFamilyList.
            if(isShowingGenericSH())
            {
                GenericSHFilterChangedAction();
            }
            else
            {
                filterFamilyByCondition();
            }
			
			resetPoductList();
        }

        public void SupportSteelStructure_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Same dispatch as the brace filter: the generic or manufacturer filter runs, then the
            // product list is rebuilt.
            if (isShowingGenericSH())
            {
                GenericSHFilterChangedAction();
            }
            else
            {
                filterFamilyByCondition();
            }
			
			resetPoductList();
        }

        public void IsContainSubpart_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Same dispatch again, this time for the sub-part filter.
            if (isShowingGenericSH())
            {
                GenericSHFilterChangedAction();
            }
            else
            {
                filterFamilyByCondition();
            }
			
			resetPoductList();
        }

        public void System_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Unlike the other filter handlers, this one always uses filterFamilyByCondition,
            // whatever the generic mode.
            filterFamilyByCondition();
			
			resetPoductList();
        }

        public void GenericSHFilter_Changed(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        { 
			// Always uses the generic condition filter, then rebuilds the product list.
			GenericSHFilterChangedAction();
			
			resetPoductList();
        }

        /// <summary>
        /// Grays a provider when none of its cached families passes both the search text and
        /// familyConditions. For example, while modifying a clamp, a cached list holding only one
        /// matching non-clamp family leaves the provider gray, because that family is skipped.
        /// </summary>
        void SetManufacturerStatus(Manufacturer manufacturer, Dictionary<string, ConditionMatch> familyConditions)
        {
            string key = manufacturer.Description;

            // Despite the name, this becomes true once a suitable family is found; IsShowGray is
            // its negation.
            bool noConditionSuitable = false;
            if (!m_localFactoryToOriginalFamilyList.ContainsKey(key))
            {
                // A provider whose list was never loaded is grayed only while generic filters are
                // shown; otherwise it stays ungrayed.
                manufacturer.IsShowGray = m_showGenericFilters ? true : false;
                return;
            }
            else
            {
                foreach (SHFamily family in m_localFactoryToOriginalFamilyList[key])
                {
                    // sometimes search text might be 225; family namecode might be 225W;
                    // in that case, if the family has a higher suspendflex value than 225, 
                    // the family will be matched.
                    if (isFamilyMatchSearchText(family) &&
                        SHCommonLogic.isMatchConditons(family, familyConditions))
                    {
                        // While modifying an instance that is a clamp, only clamp families count
                        // as replacements, so matching non-clamp families are skipped.
                        if (m_isModifying && m_selectedSH != null
                            && SHInstallLogic.JudgeSHInstanceIsClamp(m_selectedSH.FamilyData)
                            && !SHInstallLogic.JudgeSHInstanceIsClamp(family.FamilyData))
                        {
                            continue;
                        }

                        noConditionSuitable = true;
                        break;
                    }
                }
                manufacturer.IsShowGray = !noConditionSuitable;
            }
        }

        /// <summary>
        /// Fills the cache for every manufacturer provider except the selected one, then recomputes
        /// each one's gray state. When modifying, candidates come from the backup instance and are
        /// narrowed by the other MEP items; when installing, they come from ChooseSHData with the
        /// current conditions.
        /// </summary>
        void GetOriginalFamilyList()
        {
            foreach (Manufacturer manufacturer in m_manufacturerProviders)
            {
                if (m_selectedManufacturer.Code == manufacturer.Code)
                    continue;

                string key = manufacturer.Description;
                if (!m_localFactoryToOriginalFamilyList.ContainsKey(key))
                {
                    // The Description is always a key here, because initManufacturerAndGenericList
                    // builds every Manufacturer from m_LocalFactoryToCodeList entries.
                    string code = m_LocalFactoryToCodeList[key];
                    SHFamilyList shList = new SHFamilyList();
                    if (m_isModifying)
                    {
                        if (SHEditLogic.getSHFamilyListByInstance(
                                code,
                                m_backupSH,
                                m_pipeDatas,
                                ref shList))
                        {
                            SHFamilyList reselctArray = new SHFamilyList();
                            // The narrowed list replaces the query result only when the filter
                            // reports success; otherwise the unfiltered list is kept.
                            if (SHEditLogic.filterSHListByMutiMEPDataList(shList, m_otherMEPs, m_backupSH.FamilyData.SupportInsulation == InsulationType.Yes, reselctArray))
                            {
                                shList = reselctArray;
                            }

                            shList.Sort();
                            //can not add the original family list;
                            if (!m_localFactoryToOriginalFamilyList.ContainsKey(key))
                            {
                                m_localFactoryToOriginalFamilyList.Add(key, shList);
                            }
                        }
                    }
                    else
                    {
                        if (SHInstallLogic.ChooseSHData(
                                    code,
                                    m_pipeDatas,
                                    m_familyConditions,
                                    ref shList))
                        {
                            shList.Sort();
                            //can not add the original family list;
                            if (!m_localFactoryToOriginalFamilyList.ContainsKey(key))
                            {
                                m_localFactoryToOriginalFamilyList.Add(key, shList);
                            }
                        }
                    }

                    // Whether the query succeeded or failed, the key ends up cached, holding
                    // whatever shList contains after the call. The query therefore runs at most
                    // once per provider.
                    if (!m_localFactoryToOriginalFamilyList.ContainsKey(key))
                    {
                        m_localFactoryToOriginalFamilyList.Add(key, shList);
                    }
                }
                // The shared conditions dictionary is read while holding its own lock, so any
                // writer that takes the same lock cannot change it during the check.
                lock (SharedData.conditions)
                {
                    SetManufacturerStatus(manufacturer, SharedData.conditions);
                }
            }
        }

        public void UpdateManufacturerStatus(Dictionary<string, ConditionMatch> familyConditions)
        {
            // Only the providers currently listed are updated: the generic list in generic mode,
            // the manufacturer list otherwise.
            foreach (var manufacturer in m_curProviders)
            {
                SetManufacturerStatus(manufacturer, familyConditions);
            }
        }

        /// <summary>
        /// Rebuilds m_shFamilyList from the selected provider's cached list and returns true when
        /// the result is non-empty. Conditions are built only in generic mode; otherwise the
        /// dictionary stays empty, and only the search text and the clamp rule filter. Example:
        /// beam and pole at FilterStrAll, layer "2", sub-part IntValue 1, and the other two at 2
        /// produce {LAYERSKEY: IS 2, IsContainSubPart: IS 1}.
        /// </summary>
        public bool GenericSHFilterChangedAction()
        {
            string key;
            Dictionary<string, ConditionMatch> conditions = new Dictionary<string, ConditionMatch>();
            // The layer filter's "no limit" value is this localized text, while the beam and pole
            // filters compare against FilterStrAll.
            string noLimitStr = SHCommonSettings.SHResourceManager.GetString("UI_FilterAll");

            if (isShowingGenericSH())
            {
                if (m_selectedBeamItem != null && m_selectedBeamItem.StrValue != FilterStrAll)
                {
                    key = SHConditionKey.CROSSARMMATID;
                    // if it is compound symbol, resulte will be translatde to string
                    string crossarmMat = m_selectedBeamItem.StrValue;
                    // The final true argument is passed to every string condition built here.
                    StringConditionMatch crossarmConM = new StringConditionMatch(Operator.IS, crossarmMat, true);

                    conditions.Add(key, crossarmConM);
                }
                if (m_selectedPoleItem != null && m_selectedPoleItem.StrValue != FilterStrAll)
                {
                    key = SHConditionKey.SUSPENDERMATID;
                    // if it is compound symbol, resulte will be translatde to string
                    string suspenderMat = m_selectedPoleItem.StrValue;
                    StringConditionMatch suspenderConM = new StringConditionMatch(Operator.IS, suspenderMat, true);
                     
                    conditions.Add(key, suspenderConM);
                }
                if (m_selectedLayerItem != noLimitStr)
                {
                    key = SHConditionKey.LAYERSKEY;
                    IntConditionMatch layerConM = new IntConditionMatch(Operator.IS, Convert.ToInt32(m_selectedLayerItem));
                    conditions.Add(key, layerConM);
                }

                key = SHConditionKey.IsContainSubPart;
                // For the three yes/no filters, an IntValue of 2 adds no condition; any other
                // value becomes an IS condition on that value.
                if (m_selectedIsContainSubpartItem != null && m_selectedIsContainSubpartItem.IntValue != 2)
                {
                    int isContainSubpart = m_selectedIsContainSubpartItem.IntValue;
                    IntConditionMatch isContainSubpartCM = new IntConditionMatch(Operator.IS, isContainSubpart);
                    conditions.Add(key, isContainSubpartCM);
                }

                key = SHConditionKey.IsInstalledToSteel;
                if (m_selectedSupportSteelStructureItem != null 
                    && m_selectedSupportSteelStructureItem.IntValue != 2)
                {
                    int isInstalledToSteel = m_selectedSupportSteelStructureItem.IntValue;
                    IntConditionMatch isInstalledCM = new IntConditionMatch(Operator.IS, isInstalledToSteel);
                    conditions.Add(key, isInstalledCM);
                }


                key = SHConditionKey.SupportSeismic;
                if (m_selectedSupportBraceItem != null
                    && m_selectedSupportBraceItem.IntValue != 2)
                {
                    int supportSeismic = m_selectedSupportBraceItem.IntValue;
                    IntConditionMatch supportSeismicCM = new IntConditionMatch(Operator.IS, supportSeismic);
                    conditions.Add(key, supportSeismicCM);
                }
            }

            // If the selected provider has no cached list, m_shFamilyList is not cleared. It keeps
            // its previous contents, and the return value reflects them.
            if (m_localFactoryToOriginalFamilyList.ContainsKey(m_selectedManufacturer.Description))
            {
                SHFamilyList shFamilyList = m_localFactoryToOriginalFamilyList[m_selectedManufacturer.Description];

                m_shFamilyList.Clear();
                foreach (SHFamily shFamily in shFamilyList)
                {
                    if (isFamilyMatchSearchText(shFamily)
                     && SHCommonLogic.isMatchConditons(shFamily, conditions))
                    {
                        // Same clamp rule as in SetManufacturerStatus: a clamp being modified can
                        // only be swapped for another clamp family.
                        if (m_isModifying && m_selectedSH != null
                            && SHInstallLogic.JudgeSHInstanceIsClamp(m_selectedSH.FamilyData)
                            && !SHInstallLogic.JudgeSHInstanceIsClamp(shFamily.FamilyData))
                        {
                            continue;
                        }

                        m_shFamilyList.Add(shFamily);
                        continue;
                    }
                }
            }

            // Gray states are recomputed with the same conditions, so the provider list agrees
            // with the family list just built.
            UpdateManufacturerStatus(conditions);

            if (m_shFamilyList.Count == 0)
            {
                return false;
            }

            return true;
        }

        #endregion // FilterFunctions        

        #region UIEvents

        /// <summary>
        /// Plain auto-property; assigning it raises no change notification.
        /// </summary>
        public String ModifyInBulkTips
        {
            get;set;
        }
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the sender is not a Window, m_installWnd becomes null and positioning is
            // skipped.
            m_installWnd = sender as Window;

            // Get a display are rect.
            System.Windows.Rect workAreaRect = SystemParameters.WorkArea;

            // Get dialog position and size
            if (m_installWnd != null)
            {
                // Centers the dialog within the work area's width and height.
                m_installWnd.Left = (workAreaRect.Width - m_installWnd.Width) / 2;
                m_installWnd.Top = (workAreaRect.Height - m_installWnd.Height) / 2;

                m_installWnd.Activate();
            }

            // Any exception from the calculation steps is swallowed, so the window stays open with
            // whatever state had been reached.
            try
            {
                    // doesn't need to update when it is editing
                if (!m_isModifying || m_needToCalculate)
                {
                    // A new install, or an edit flagged by m_needToCalculate, recalculates
                    // everything. An edit without that flag keeps the existing selection and only
                    // refreshes the title, product info and install info.
                    calculate(true);
                }
                else
                {
                    ResourceManager resManager = SHCommonSettings.SHResourceManager;
                    if (m_selectedSH == null || !m_selectedSH.IsAssemblyPart())
                    {
                        m_installWnd.Title = resManager.GetString("UI_ModifySH");
                    }

                    resetProductInfo();
                    calculateInstallInfo(true);
                }
                // The preview is rebuilt on both paths.
                resetGeometry(true);
            }
            catch (Exception)
            {
            }

        }

        public void OnOkClicked(object sender, RoutedEventArgs e)
        {
            // temporarily, just check whether the product id is valid.
            ResourceManager resManager = SHCommonSettings.SHResourceManager;
            // The selection can only be confirmed when a product and its preview geometry exist.
            if (ProductInfo == null || PreviewGeometry == null)
            {
                System.Windows.Forms.MessageBox.Show(resManager.GetString("UI_NoSuitableFamily"), resManager.GetString("UI_WaringTitle"));
                return;
            }
            else
            {
                bool isOk = true;
                List<string> partNames = new List<string>();
                // conside the situation that the part may have sub parts.
                if (m_selectedSH != null)
                {
                    // Breadth-first walk over the instance and its nested sub-part instances. Each
                    // queue entry pairs an instance with the names of the parts leading down to
                    // it. The walk stops at the first editable sub-part whose specification entry
                    // is empty. Example: if part "A [2]" holds an instance with an empty editable
                    // part "B [1]", the warning reads UI_PlsSpecifyPart followed by "A [2]-B [1]".
                    Queue<KeyValuePair<SHInstance, List<string>>> searchQueue = new Queue<KeyValuePair<SHInstance, List<string>>>();
                    searchQueue.Enqueue(new KeyValuePair<SHInstance, List<string>>(m_selectedSH, new List<string>()));
                    while (searchQueue.Count > 0)
                    {
                        KeyValuePair<SHInstance, List<string>> element = searchQueue.Dequeue();
                        SHInstance shInstance = element.Key;
                        List<string> preParts = element.Value;

                        foreach (var subPartProperty in shInstance.FamilyData.SubPartList)
                        {
                            int partNo = subPartProperty.Key;
                            SHSubPartProperty curPartPP = shInstance.GetSubPartPP(partNo); 
                            // Falls back to the raw resource ID when the manufacturer has no
                            // localized name for the part.
                            string partName = SHCommonLogic.getLocalString(
                                 shInstance.FamilyData.ManufacturerCode, curPartPP.NameResID);
                            if (partName == null)
                            {
                                partName = curPartPP.NameResID;
                            }

                            // The part number is appended so parts with the same name can be told
                            // apart in the warning.
                            partName += " [" + partNo + "]";

                            // there is a part not be configured
                            if (curPartPP.IsSpecEditable
                                && shInstance.InstanceData.SubPartSpecList.ContainsKey(partNo)
                                && string.IsNullOrEmpty(shInstance.InstanceData.SubPartSpecList[partNo].Specification))
                            {
                                // Only parts that have an entry in SubPartSpecList are checked; a
                                // missing entry is not reported.
                                partNames.AddRange(preParts);
                                partNames.Add(partName);
                                isOk = false;
                                break;
                            }

                            // A configured part that holds its own instance is queued with this
                            // part's name added to the path.
                            if (shInstance.PartToSHInstanceList.ContainsKey(partNo))
                            {
                                List<string> tmpParts = new List<string>();
                                tmpParts.AddRange(preParts);
                                tmpParts.Add(partName);

                                searchQueue.Enqueue(new KeyValuePair<SHInstance, List<string>>(shInstance.PartToSHInstanceList[partNo], tmpParts));
                            }
                        }

                        // The inner break only leaves the part loop, so the queue loop is stopped
                        // here as well.
                        if (!isOk)
                        {
                            break;
                        }
                    }

                    // when modifying sh and nothing changed, just copy the relationship from backup symbol
                    if (m_isModifying && m_selectedSH.FamilyData.ID == m_backupSH.FamilyData.ID
                        && m_selectedSH.SymbolData.ID == m_backupSH.SymbolData.ID)
                        m_selectedSH.InstanceData.Relationships = m_backupSH.InstanceData.Relationships;
                }

                if (!isOk)
                {
                    string partprom = resManager.GetString("UI_PlsSpecifyPart");
                    // The path names are joined with "-" and added after the localized prompt.
                    for (int i = 0; i < partNames.Count; i++)
                    {
                        partprom += partNames[i];
                        if (i < partNames.Count - 1)
                        {
                            partprom += "-";
                        }
                    }
                    System.Windows.Forms.MessageBox.Show(partprom, 
                                    resManager.GetString("UI_WaringTitle"));
                    return;
                }

                // Only top-level instances store root data and a distance; this uses the first
                // pipe, so m_pipeDatas must not be empty.
                if (!m_selectedSH.IsAssemblyPart())
                {
                    // pack the rootInfo into the instance's relationship.
                    SHInstallLogic.saveRootToSHInstance(ref m_selectedSH, m_selRootInfos);

                    // calculate the distance from sh to mep head;
                    m_selectedSH.InstanceData.DistanceToMepHead = SHInstallLogic.calulateDistanceMepAndSH(m_pipeDatas[0], m_outPipePt);  
                }

                // DialogResult is set before Close so the caller sees a confirmed result. The UI
                // state and telemetry are still saved after Close returns.
                if (m_installWnd != null)
                {
                    m_installWnd.DialogResult = true;
                    m_installWnd.Close();
                }

                saveUItoXml();

                if (!m_selectedSH.IsAssemblyPart())
                {
                    saveTelemetryInfo();
                }
            }
        }

        public void OnCancelClicked(object sender, RoutedEventArgs e)
        {
            // Closing with DialogResult false tells the caller nothing was confirmed.
            if (m_installWnd != null)
            {
                m_installWnd.DialogResult = false;
                m_installWnd.Close();
            }
        }

        public void OnClampBatchClicked(object sender, RoutedEventArgs e)
        {
            // The grid license is set before the clamp settings window, which uses the Xceed grid,
            // is created.
            XceedDeploymentLicense.SetLicense();
            InstallClampSetting installClamp = new InstallClampSetting();
            List<string> pipeTypes = null;
            if (m_selectedSH != null)
            {
                // Pipe types are looked up by "FamilyID_SymbolID", for example family 12 and
                // symbol 3 give "12_3". With no selection or no entry, null is passed on.
                string key = m_selectedSH.FamilyData.ID + "_" + m_selectedSH.SymbolData.ID;
                if (m_allClampPipetypes.ContainsKey(key))
                {
                    pipeTypes = m_allClampPipetypes[key];
                }
            }
            SHUsageFlag usageFlag = SHUsageFlag.Unknown;
            if (m_selectedSH != null)
            {
                usageFlag = m_selectedSH.FamilyData.UsageFlag;
            }
            InstallClampSettingVM installClampSettingVM = new InstallClampSettingVM(m_selectedManufacturer.Code, pipeTypes, usageFlag);
            if (m_installWnd != null)
            {
                installClamp.Owner = m_installWnd;
            }
            installClamp.DataContext = installClampSettingVM;
            bool? result = installClamp.ShowDialog();
            // Only a confirmed dialog clears both clamp caches, recomputes the virtual clamps and
            // redraws the preview; cancelling leaves everything as it was.
            if (result == true)
            {
                m_allClampSHInstaces.Clear();
                m_allClampPipetypes.Clear();

                calcuateVirtualClamps();
                resetGeometry(true);
            }
        }

        /// <summary>
        /// modify action is base on the reference of the symbol layout .if edit failed,
        /// need to reback the original data.
        /// </summary>
        public void RebackSettingData()
        {
            // Only an assembly part with a known parent is restored. m_backupSH is put back under
            // m_partNo in the parent's part map, whether or not that key was still there.
            if (m_selectedSH != null && m_selectedSH.IsAssemblyPart()
                && m_parentSH != null)
            {
                if (!m_parentSH.PartToSHInstanceList.ContainsKey(m_partNo))
                {
                    m_parentSH.PartToSHInstanceList.Add(m_partNo, m_backupSH);
                }

                m_parentSH.PartToSHInstanceList[m_partNo] = m_backupSH;
            }
        }

        /// <summary>
        /// Setting the text does not filter anything; filtering runs on the search button, on
        /// Enter, or when the text is cleared.
        /// </summary>
        public String SearchText {
            set
            {
                m_SearchText = value;
                OnPropertyChanged("SearchText");
            }
            get { return m_SearchText; }
        }

        public void OnSearchTextClicked(object sender, RoutedEventArgs e)
        {
            SHFilterChangedAction();

            resetPoductList();
        }

        public void OnDeleteTextClicked(object sender, RoutedEventArgs e)
        {
            // The cleared text is bound back to the UI before refiltering, so every family in the
            // cache matches the search again.
            SearchText = "";
            SHFilterChangedAction();

            resetPoductList();
        }

        /// <summary>
        /// Shared dispatch used by the search handlers; unlike the selection handlers, it does not
        /// reset the product list.
        /// </summary>
        private void SHFilterChangedAction()
        {
            if (isShowingGenericSH())
            {
                GenericSHFilterChangedAction();
            }
            else
            {
                filterFamilyByCondition();
            }
        }

        public void SearchTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Return starts a search. Marking the event handled stops it from routing any
            // further.
            if (e.Key == Key.Return || e.Key == System.Windows.Input.Key.Return)
            {
                SHFilterChangedAction();

                resetPoductList();

                e.Handled = true;
            }
        }
	
        #endregion // UIEvents

        #region PrivateFunctions

        /// <summary>
        /// Builds the provider lists from m_LocalFactoryToCodeList. A null code takes every entry;
        /// otherwise only entries with that code are taken, and a code can map to several
        /// Descriptions. Each entry goes to the generic or the manufacturer list according to its
        /// source type. Example: a code shared by two Descriptions, one of them GENERIC, gives one
        /// provider in each list and turns generic filters on.
        /// </summary>
        void initManufacturerAndGenericList(string manufacturerCode)
        {
            // MToC(a factory supplies multi standards), SToF(a standard could be supplies by multi factories)
            foreach (var factoryAndCode in m_LocalFactoryToCodeList)
            {
                if (manufacturerCode == null || factoryAndCode.Value == manufacturerCode)
                {
                    // The type dictionary must contain every Description in the code dictionary,
                    // or this indexer throws.
                    var val = m_LocalFactoryToTypeList[factoryAndCode.Key];
                    Manufacturer manufacturer = new Manufacturer(factoryAndCode.Value, factoryAndCode.Key, val);
                    if (val == SHSourceType.GENERIC)
                    {
                        m_genericProviders.Add(manufacturer);
                    }
                    else
                    {
                        m_manufacturerProviders.Add(manufacturer);
                    }
                }
            }
            m_genericProviders.Sort();
            m_manufacturerProviders.Sort();
            // With a null code, m_showGenericFilters keeps whatever value it already had.
            if (manufacturerCode != null)
            {
                m_showGenericFilters = m_genericProviders.Count > 0;
            }
            m_curProviders = m_showGenericFilters ? m_genericProviders : m_manufacturerProviders;
        }

        /// <summary>
        /// Chooses the starting provider and loads its family list. The preferred item is taken
        /// from the saved UI XML; otherwise the first provider whose list loads is used. When no
        /// manufacturer list loads, the dialog falls back to generic mode. If neither mode loads
        /// anything, a DataException is thrown. Finally the selected provider's cached list is
        /// copied into m_shFamilyList.
        /// </summary>
        void initManufacturerAndGenericFamilyList()
        {
            bool success = false;
            bool genericSuccess = false;
            if (m_uiXml != null)
            {
                if (m_uiXml.GenericStandard != null)
                    initFamilyListFromXml(m_genericProviders, m_uiXml.GenericStandard, ref m_genericItem);
                if (m_uiXml.DefaultManufacturer != null)
                    initFamilyListFromXml(m_manufacturerProviders, m_uiXml.DefaultManufacturer, ref m_manufacturerItem);
            }

            if (m_showGenericFilters)
            {
                if (m_genericItem != null && initFamilyList(m_genericItem.Description))
                {
                    genericSuccess = true;
                }
                else
                {
                    foreach (Manufacturer manufacturer in m_genericProviders)
                    {
                        if (initFamilyList(manufacturer.Description))
                        {
                            m_genericItem = manufacturer;
                            genericSuccess = true;
                            break;
                        }
                    }
                }

                // The provider of the mode not shown gets a default, the first in its list, so
                // switching modes has a starting item.
                if (m_manufacturerItem == null && m_manufacturerProviders.Count > 0)
                {
                    m_manufacturerItem = m_manufacturerProviders[0];
                }
            }
            else
            {
                if (m_manufacturerItem != null && initFamilyList(m_manufacturerItem.Description))
                {
                    success = true;
                }
                else
                {
                    foreach (Manufacturer manufacturer in m_manufacturerProviders)
                    {
                        if (initFamilyList(manufacturer.Description))
                        {
                            m_manufacturerItem = manufacturer;
                            success = true;
                            break;
                        }
                    }
                }
                if (m_genericItem == null && m_genericProviders.Count > 0)
                {
                    m_genericItem = m_genericProviders[0];
                }
            }

            // Fallback: no manufacturer list could load, so generic mode is switched on and the
            // generic providers are tried the same way.
            if (!m_showGenericFilters && !success && m_genericItem != null)
            {
                m_showGenericFilters = true;
                if (initFamilyList(m_genericItem.Description))
                {
                    genericSuccess = true;
                }
                else
                {
                    foreach (Manufacturer manufacturer in m_genericProviders)
                    {
                        if (initFamilyList(manufacturer.Description))
                        {
                            m_genericItem = manufacturer;
                            genericSuccess = true;
                            break;
                        }
                    }
                }

                if (genericSuccess)
                {
                    m_curProviders = m_genericProviders;
                }
                if (m_manufacturerProviders.Count > 0)
                {
                    m_manufacturerItem = m_manufacturerProviders[0];
                }
            }

            ResourceManager resManager = SHCommonSettings.SHResourceManager;
            // Thrown only when neither mode produced a list; callers must be ready for this
            // exception.
            if (!success && !genericSuccess)
            {
                throw new System.Data.DataException(resManager.GetString("UI_NoSuitableFamily"));
            }

            m_selectedManufacturer = m_showGenericFilters ? m_genericItem : m_manufacturerItem;
            // Every branch that does not throw leaves a cache entry for the selected provider, so
            // this indexer finds one.
            foreach (SHFamily family in m_localFactoryToOriginalFamilyList[m_selectedManufacturer.Description])
            {
                m_shFamilyList.Add(family);
            }
        }

        /// <summary>
        /// Queries the families for a provider's code and caches them. The result is narrowed by
        /// the other MEP items only when other SH instances exist; the insulation flag comes from
        /// the first of them. Anti-seismic families are then filtered by joint type and the list is
        /// sorted. A failed query caches nothing and returns false. An existing cache entry is
        /// kept, and the method still returns true.
        /// </summary>
        private bool initFamilyList(string manufacturer)
        {
            string code = m_LocalFactoryToCodeList[manufacturer];
            SHFamilyList shArrays = new SHFamilyList();

            if (SHInstallLogic.ChooseSHData(
                    code,
                    m_pipeDatas,
                    m_familyConditions,
                    ref shArrays))
            {
                SHFamilyList reselctArray = new SHFamilyList();
                if (null != m_otherSHs && m_otherSHs.Count > 0 && SHEditLogic.filterSHListByMutiMEPDataList(shArrays, m_otherMEPs, m_otherSHs[0].FamilyData.SupportInsulation == InsulationType.Yes, reselctArray))
                {
                    shArrays = reselctArray;
                }

                shArrays = SHInstallLogic.FilterAntiSeismicByJointType(m_avRootSHIds, shArrays);

                shArrays.Sort();

                if (!m_localFactoryToOriginalFamilyList.ContainsKey(manufacturer))
                {
                    m_localFactoryToOriginalFamilyList.Add(manufacturer, shArrays);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// On a cache hit the cached families are appended to the caller's list. On a miss, the
        /// provider is queried and the caller's list object itself is stored in the cache. This
        /// path applies neither the MEP filter nor the anti-seismic filter that initFamilyList
        /// applies.
        /// </summary>
        private bool getFamilyListByName(string manufacturer, ref SHFamilyList shFamilyList)
        {
            if (m_localFactoryToOriginalFamilyList.ContainsKey(manufacturer))
            {
                shFamilyList.AddRange(m_localFactoryToOriginalFamilyList[manufacturer]);
                return true;
            }

            bool success = SHInstallLogic.ChooseSHData(
                    m_LocalFactoryToCodeList[manufacturer],
                    m_pipeDatas,
                    m_familyConditions,
                    ref shFamilyList);

            // add it into manufacurer and familyset
            if(success)
            {
                m_localFactoryToOriginalFamilyList.Add(manufacturer, shFamilyList);
            }

            return success;
        }

        void resetPartSpecification(bool recalculate = false)
        {
            // Does nothing until an instance is selected and both the symbol specs and the
            // parameters are available.
            if (SelectedSHInstance == null
                || AllSymbolSpecs == null || AllSymbolParas == null)
            {
                return;
            }
            // An assembly part with no pipes of its own takes the pipe of its parent's layer,
            // found through the sub-part's ClampNo, and stores it under key 11.
            if (m_selectedSH.IsAssemblyPart())
            {
                if ((null == m_selectedSH.MEPPipeNoList || m_selectedSH.MEPPipeNoList.Count == 0)
                    && (m_parentSH.MEPPipeNoList != null && m_parentSH.MEPPipeNoList.Count > 0))
                {
                    int partNo = m_selectedSH.InstanceData.PartNo;
                    SHSubPartProperty subPartProperty = m_parentSH.GetSubPartPP(partNo);
                    if (subPartProperty != null)
                    {
                        int layerNo = subPartProperty.ClampNo;
                        if (m_parentSH.MEPPipeNoList.ContainsKey(layerNo))
                        {
                            m_selectedSH.MEPPipeNoList = new Dictionary<int, MEPModelData>();
                            m_selectedSH.MEPPipeNoList.Add(11, m_parentSH.MEPPipeNoList[layerNo]);
                        }
                    }
                }
            }
            else
            {
                // A top-level instance recomputes its pipe layers when asked to, or when it has
                // none yet.
                if (recalculate || (null == SelectedSHInstance.MEPPipeNoList || SelectedSHInstance.MEPPipeNoList.Count == 0))
                {
                    Dictionary<RootPoint, PlaneReference> dict = new Dictionary<RootPoint, PlaneReference>();
                    foreach (SHRootInfo rootInfo in m_selRootInfos)
                    {
                        // Each root point maps to the plane of its current root type. Two root
                        // infos with the same RootPt would make Add throw.
                        dict.Add(rootInfo.RootPt, rootInfo.AvRootPlanes[rootInfo.CurRootType]);
                    }

                    SelectedSHInstance.MEPPipeNoList =
                        SHInstallLogic.GetExistingMEPPipeLayers(
                            SelectedSHInstance, m_pipeDatas, dict, m_selSecPlane, true);
                }
            }

            bool hasSubPart = false;
            // The part specifications are rebuilt against AllSymbolSpecs.
            SHCommonLogic.resetSHPartSpecification(ref m_selectedSH, AllSymbolSpecs, ref hasSubPart, recalculate);
        }

        /// <summary>
        /// Same steps as resetPartSpecification, except that AllSymbolSpecs is not required and
        /// null is passed in place of the symbol specs.
        /// </summary>
        void resetPartSpecNoUseHistorySymbolData(bool recalculate = false)
        {
            if (SelectedSHInstance == null
               || AllSymbolParas == null)
            {
                return;
            }
            if (m_selectedSH.IsAssemblyPart())
            {
                // Same inheritance of the parent layer's pipe as in resetPartSpecification.
                if ((null == m_selectedSH.MEPPipeNoList || m_selectedSH.MEPPipeNoList.Count == 0)
                    && (m_parentSH.MEPPipeNoList != null && m_parentSH.MEPPipeNoList.Count > 0))
                {
                    int partNo = m_selectedSH.InstanceData.PartNo;
                    SHSubPartProperty subPartProperty = m_parentSH.GetSubPartPP(partNo);
                    if (subPartProperty != null)
                    {
                        int layerNo = subPartProperty.ClampNo;
                        if (m_parentSH.MEPPipeNoList.ContainsKey(layerNo))
                        {
                            m_selectedSH.MEPPipeNoList = new Dictionary<int, MEPModelData>();
                            m_selectedSH.MEPPipeNoList.Add(11, m_parentSH.MEPPipeNoList[layerNo]);
                        }
                    }
                }
            }
            else
            {
                if (recalculate || (null == SelectedSHInstance.MEPPipeNoList || SelectedSHInstance.MEPPipeNoList.Count == 0))
                {
                    Dictionary<RootPoint, PlaneReference> dict = new Dictionary<RootPoint, PlaneReference>();
                    foreach (SHRootInfo rootInfo in m_selRootInfos)
                    {
                        dict.Add(rootInfo.RootPt, rootInfo.AvRootPlanes[rootInfo.CurRootType]);
                    }

                    SelectedSHInstance.MEPPipeNoList =
                        SHInstallLogic.GetExistingMEPPipeLayers(
                            SelectedSHInstance, m_pipeDatas, dict, m_selSecPlane, true);
                }
            }
            bool hasSubPart = false;
            // Passing null means no stored symbol specs are used when the part specifications are
            // rebuilt.
            SHCommonLogic.resetSHPartSpecification(ref m_selectedSH, null, ref hasSubPart, recalculate);
        }

        
        /// <summary>
        /// Two points count as the same when every coordinate differs by at most 0.005, bounds
        /// included. For example, (0,0,0) and (0.004,0,0.005) match, while (0.006,0,0) does not.
        /// </summary>
        private bool JudgeTwoPointRepeat(Point3D pt1, Point3D pt2)
        {
            double judegDis = 5 * 0.001;
            if (Math.Abs(pt1.X - pt2.X) > judegDis || Math.Abs(pt1.Y - pt2.Y) > judegDis || Math.Abs(pt1.Z - pt2.Z) > judegDis)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
