/*
 * Handles part of a calculation window's view model. It pushes edited steel specifications from
 * the element grid back onto their SHInstance hosts. It edits the ux/uy length coefficients of
 * calculation elements and recalculates. After the code-setting dialog it reloads check settings
 * and recomputes basic load masses. It also builds the MEP load DataSet and picks the check
 * configuration that matches the first instance's manufacturer code. The methods share m_CalModel,
 * the cached m_CheckConfigList and static per-load flag dictionaries. The material dictionaries
 * that MaterialDataList reads exist only after InitializeMEPLoadDatas has run.
 */
namespace BelviLix.Plugins.SH.UI.ViewModels
{
    using EO.WebBrowser;
    using libxl;
    using ZalveZo;
    using BrabeRex;
    using QuanoZo;
    using BelviLix.Plugins.SH.UI;
    using BelviLix.Plugins.SH.UI.Views;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Shapes;
    using System.Xml.Serialization;
    using Xceed.Wpf.DataGrid;
    using Xceed.Wpf.DataGrid.Converters;

    internal partial class SHStressCalculateVM : CBaseViewModel
{
    /// <summary>
    /// 登出Cloud云账号
    /// </summary>
    public void OnLogoutClicked(object sender, RoutedEventArgs e)
    {
        // The license call comes before the logout dialog is created, so the dialog's browser
        // control can be built. Token and user name are cleared only after the modal dialog
        // returns.
        EoWebBrowserDeploymentLicense.SetLicense();
        new DalneNexLogout()
        {
            Owner = this.m_installWnd
        }.ShowDialog();
        SHCommonSettings.CloudTokenID = null;
        SHCommonSettings.CloudUserName = null;
        // The title and the login/logout enabled states are recomputed and announced to bindings
        // before the cleared user info is saved.
        this.CalWindowTitle = this.GetCalWindowTitle();
        this.IsLogoutEnable = false;
        this.IsLoginEnable = true;
        base.OnPropertyChanged("CalWindowTitle");
        base.OnPropertyChanged("IsLogoutEnable");
        base.OnPropertyChanged("IsLoginEnable");
        this.SaveUserInfo();
    }
    /// <summary>
    /// Rebuilt for each modified grid row in ApplyToModel, so after the loop it holds only the last
    /// modified row's parameter map.
    /// </summary>
    public Dictionary<string, double> outParaVal { get; set; }
    /// <summary>
    /// Only grid rows whose specification differs from the original are written back. Each such
    /// row's parameter values and specification go onto its host SHInstance. Hosts are gathered
    /// without duplicates, so ModifySHParameters runs once per instance even when several rows
    /// share a host.
    /// </summary>
    private void ApplyToModel()
    {
        // Cleared first so hosts from an earlier apply are not modified again.
        m_applyToModelSHList.Clear();
        foreach (ElementGridData gridData in this.ElementGridDatas)
        {
            if (!gridData.IsSameSpec())
            {
                SHInstance sh = gridData.BusiEle.HostSH;
                this.outParaVal = new Dictionary<string, double>();
                if (gridData.BusiEle.PartNoList != null)
                {
                    foreach (int partNo in gridData.BusiEle.PartNoList)
                    {
                        // Each entry maps a standard parameter name (Key) to the steel symbol's
                        // parameter name (Value). A value is copied only when the symbol has that
                        // parameter, and the first part number that supplies a standard name wins.
                        // For example, if parts 1 and 2 both map "H", part 1's value is kept.
                        foreach (KeyValuePair<string, string> pair in sh.GetSubPartPP(partNo).ParametersMap)
                        {
                            string sHStandardParamName = pair.Key;
                            string typeParamName = pair.Value;
                            if (!this.outParaVal.ContainsKey(sHStandardParamName) && gridData.BusiEle.SteelData.SymbolData.ParaValues.ContainsKey(typeParamName))
                            {
                                this.outParaVal.Add(sHStandardParamName, gridData.BusiEle.SteelData.SymbolData.ParaValues[typeParamName]);
                            }
                        }
                        // Part numbers with no entry in SubPartSpecList still contribute
                        // parameters but get no specification update.
                        if (sh.InstanceData.SubPartSpecList.ContainsKey(partNo))
                        {
                            sh.InstanceData.SubPartSpecList[partNo].Specification = gridData.BusiEle.SteelData.SymbolData.Specification;
                        }
                    }
                }
                // Called even when PartNoList is null, in which case the host receives an empty
                // map.
                sh.SetOutParams(this.outParaVal);
                if (!m_applyToModelSHList.Contains(sh))
                {
                    m_applyToModelSHList.Add(sh);
                }
            }
        }
        foreach (SHInstance instance in m_applyToModelSHList)
        {
            SHInstallLogic.ModifySHParameters(instance);
        }
    }
    /// <summary>
    /// Returns true as soon as any grid row's specification differs from its original; an empty
    /// grid yields false.
    /// </summary>
    public bool IsSpecificationsModified()
    {
        bool check = false;
        foreach (ElementGridData gridData in this.ElementGridDatas)
        {
            if (!gridData.IsSameSpec())
            {
                check = true;
                break;
            }
        }
        return check;
    }
    /// <summary>
    /// A null sender marks a programmatic call. In that case the apply runs even when nothing
    /// changed, while a real click with no changes only shows a warning.
    /// </summary>
    public void OnApplyToSHClicked(object sender, RoutedEventArgs e)
    {
        bool check = false;
        foreach (ElementGridData gridData in this.ElementGridDatas)
        {
            if (!gridData.IsSameSpec())
            {
                check = true;
                break;
            }
        }
        ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
        if (!check && (sender != null))
        {
            System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_NoModification"), resourceManager.GetString("UI_WaringTitle"));
        }
        else
        {
            // IsApplytoModelBtnClicked is set after the model is updated, so code reading the flag
            // sees a completed apply.
            this.ApplyToModel();
            this.IsApplytoModelBtnClicked = true;
            // During a batch calculation the window stays open; otherwise it closes with
            // DialogResult true so the caller can tell an apply happened.
            if (!this.InBatchCalCommand && (this.m_installWnd != null))
            {
                this.m_installWnd.DialogResult = true;
                this.m_installWnd.Close();
            }
            if (SHTelemetrySettings.sTelemetryFlag != 0)
            {
                SHCommonLogic.SendSHTelemetry(SHTelemetryEventName.Calculate_Event_UI, new { _MACHashCode = SHTelemetrySettings.sMACHashCode, _Command = SHTelemetryCmdName.ApplyToModelBtn.ToString(), _Manufacturer_Code = this.GetManufacturerCode() });
            }
        }
    }
    /// <summary>
    /// Gathers every calculation element's current ux/uy into editable items and opens the
    /// length-coefficient dialog modally. The dialog binds to this view model and its Save/Cancel
    /// handlers close it.
    /// </summary>
    public void OnLenCoeffiClicked()
    {
        // Ends any pending edit in the load grid before the dialog opens, so a half-typed cell
        // value is committed first.
        if (this.m_stressCalUI.MepLoadGrid.IsFocused)
        {
            this.m_stressCalUI.MepLoadGrid.EndEdit();
        }
        if (this.m_LenCoeffiItems == null)
        {
            this.m_LenCoeffiItems = new ObservableCollection<LengthCoefficientlItem>();
        }
        // Cleared and refilled on each open, so edits left by a cancelled dialog are dropped next
        // time.
        this.m_LenCoeffiItems.Clear();
        foreach (KeyValuePair<int, CalModelElement> pair in this.m_CalModel.m_calElements)
        {
            this.m_LenCoeffiItems.Add(new LengthCoefficientlItem(pair.Key, pair.Value.ux, pair.Value.uy));
        }
        XceedDeploymentLicense.SetLicense();
        SHLengthCoefficient view = new SHLengthCoefficient();
        this.m_lenCoeffiWnd = view;
        view.DataContext = this;
        view.Owner = this.m_installWnd;
        view.ShowDialog();
    }
    /// <summary>
    /// Centres the dialog in the desktop work area. For example, a 1920-wide work area and a
    /// 600-wide window give Left = (1920 - 600) / 2 = 660. It then notifies the preview model
    /// binding.
    /// </summary>
    public void Window_Loaded_Coeffi(object sender, RoutedEventArgs e)
    {
        this.m_lenCoeffiWnd = sender as Window;
        System.Windows.Rect rect = SystemParameters.WorkArea;
        if (this.m_lenCoeffiWnd != null)
        {
            this.m_lenCoeffiWnd.Left = (rect.Width - this.m_lenCoeffiWnd.Width) / 2.0;
            this.m_lenCoeffiWnd.Top = (rect.Height - this.m_lenCoeffiWnd.Height) / 2.0;
            this.m_lenCoeffiWnd.Activate();
            base.OnPropertyChanged("PreviewCalcuationCoordinateModel");
        }
    }
    /// <summary>
    /// Values are written back only after the user confirms; on Cancel in the message box nothing
    /// changes and the dialog stays open.
    /// </summary>
    public void SaveLenCoeffiCommand(object sender, RoutedEventArgs e)
    {
        ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
        if (MessageBox.Show(resourceManager.GetString("UI_CalculationHitMsg"), "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
        {
            foreach (LengthCoefficientlItem item in this.m_LenCoeffiItems)
            {
                // Items were built from the same m_calElements keys in OnLenCoeffiClicked, so each
                // MemberNo indexes an existing element.
                this.m_CalModel.m_calElements[item.MemberNo].ux = item.Lx;
                this.m_CalModel.m_calElements[item.MemberNo].uy = item.Ly;
            }
            // Recalculation runs before the dialog closes, so results reflect the new
            // coefficients. m_lenCoeffiWnd is nulled afterwards, and a second Save or Cancel would
            // find no window.
            this.ReCalculateAndCheck();
            this.m_lenCoeffiWnd.DialogResult = true;
            this.m_lenCoeffiWnd.Close();
            this.m_lenCoeffiWnd = null;
        }
    }
    /// <summary>
    /// Closes the dialog without copying any item values back to m_CalModel.
    /// </summary>
    public void CancelCoeffiCommand(object sender, RoutedEventArgs e)
    {
        this.m_lenCoeffiWnd.DialogResult = true;
        this.m_lenCoeffiWnd.Close();
        this.m_lenCoeffiWnd = null;
    }
    /// <summary>
    /// Opens the code-setting dialog for the current check standard. Only when it returns true does
    /// it refresh the rigid value and the horizontal and seismic factors, recompute basic load
    /// masses, rebuild the basic-load table and recalculate.
    /// </summary>
    public void OnCodeSettingClicked()
    {
        CodeSettingVM svm = new CodeSettingVM(this.m_curCheckStandard, null, true);
        SHCodeSettingWnd wnd = new SHCodeSettingWnd { DataContext = svm, Owner = this.m_installWnd };
        bool? showCodeSetting = wnd.ShowDialog();
        if ((showCodeSetting != null) ? showCodeSetting.Value : false)
        {
            // Clearing the cache makes GetCurrentCheckConfig deserialize all check configurations
            // again instead of reusing the old objects.
            this.m_CheckConfigList.Clear();
            XMLCheckConfig checkConifg = this.GetCurrentCheckConfig() as XMLCheckConfig;
            this.m_RigidValue = checkConifg.RigidValue;
            this.m_HorizLoadFactor = checkConifg.FrictionCoeff;
            this.m_SeismicFactor = checkConifg.GetSeismicFactor();
            this.m_bSeismicCal = SHCommonSettings.SeismicCalculate;
            // All basic-load rows are removed here and regenerated per load below, so the table
            // matches the recomputed masses.
            this.m_loadBasicData.Rows.Clear();
            foreach (KeyValuePair<int, MEPLoad> pair in this.m_CalModel.m_mepLoadList)
            {
                MEPLoad mepLoad = pair.Value;
                foreach (KeyValuePair<int, MEPBasicLoad> basicLoadPair in mepLoad.m_loadList)
                {
                    MEPBasicLoad basicLoad = basicLoadPair.Value;
                    // Key 1 takes the horizontal factor (FrictionCoeff), keys 2 and 3 the seismic
                    // factor, and other keys keep their values. Mass = unit mass × LoadSpace ×
                    // factor × 0.001; for example 20 × 1500 × 0.3 × 0.001 = 9.
                    if (basicLoadPair.Key == 1)
                    {
                        basicLoad.LoadFactor = this.m_HorizLoadFactor;
                        basicLoad.LoadMass = mepLoad.loadUnitMass.GetUnitMass() * basicLoad.LoadSpace * basicLoad.LoadFactor * 0.001;
                    }
                    else if (basicLoadPair.Key == 2 || basicLoadPair.Key == 3)
                    {
                        basicLoad.LoadFactor = this.m_SeismicFactor;
                        basicLoad.LoadMass = mepLoad.loadUnitMass.GetUnitMass() * basicLoad.LoadSpace * basicLoad.LoadFactor * 0.001;
                    }
                }
                this.GetLoadBasicData(pair.Value, pair.Key, false, false);
            }
            // The child view is recreated through the load relation because the rows it showed
            // were just replaced.
            if (this.SelectedLoadDataRow != null)
            {
                this.LoadBasicView = this.SelectedLoadDataRow.CreateChildView(TK.LOAD_BASIC_PARENTTOCHILED);
                base.OnPropertyChanged("LoadBasicView");
            }
            base.OnPropertyChanged("RigidValue");
            this.ReCalculateAndCheck();
            if (SHTelemetrySettings.sTelemetryFlag != 0)
            {
                SHCommonLogic.SendSHTelemetry(SHTelemetryEventName.Calculate_Event_UI, new { _MACHashCode = SHTelemetrySettings.sMACHashCode, _Command = SHTelemetryCmdName.CodeSettingBtn.ToString(), _Check_Standard = this.m_curCheckStandard.ToString() });
            }
        }
    }
    /// <summary>
    /// Returns the material choices for the selected load-detail row. A non-null key column is
    /// looked up first in the MEP-type map, then in the detail-type map, and the detail-type list
    /// wins when both contain the key. Without a key, the name column is used against the
    /// detail-type map. If nothing matches, the previously held list is returned unchanged.
    /// </summary>
    public ObservableCollection<MaterialProperty> MaterialDataList
    {
        get
        {
            DataRow row = this.m_selectedLoadDetailRow.Row;
            // The `as string` casts give null for DBNull or non-string cells, which sends the
            // lookup to the next branch.
            string loadDetailInstanceSpec = row[TK.LOAD_DETAIL_NAME] as string;
            string loadDetailKey = row[TK.LOAD_DETAIL_KEY] as string;
            if (loadDetailKey != null)
            {
                if (this.m_dicMepTypeToMaterail.ContainsKey(loadDetailKey))
                {
                    this.m_MaterialDataList = new ObservableCollection<MaterialProperty>(this.m_dicMepTypeToMaterail[loadDetailKey]);
                }
                if (this.m_dicDetailTypeToMaterail.ContainsKey(loadDetailKey))
                {
                    this.m_MaterialDataList = new ObservableCollection<MaterialProperty>(this.m_dicDetailTypeToMaterail[loadDetailKey]);
                }
            }
            else if ((loadDetailInstanceSpec != null) && this.m_dicDetailTypeToMaterail.ContainsKey(loadDetailInstanceSpec))
            {
                this.m_MaterialDataList = new ObservableCollection<MaterialProperty>(this.m_dicDetailTypeToMaterail[loadDetailInstanceSpec]);
            }
            return this.m_MaterialDataList;
        }
        set
        {
            // The setter only stores and notifies; the next get may replace the value from the
            // dictionaries.
            this.m_MaterialDataList = value;
            base.OnPropertyChanged("MaterialDataList");
        }
    }
    /// <summary>
    /// Builds the material lookups and the three related load tables, then adds one MEP-load row
    /// per entry in m_CalModel.m_mepLoadList, filling its detail and basic rows as well. Nothing
    /// happens when no calculation model exists.
    /// </summary>
    private void InitializeMEPLoadDatas()
    {
        if (this.m_CalModel != null)
        {
            this.m_mepLoadDetailDataChanged = false;
            SHGenMepLoad sHGenMepLoad = new SHGenMepLoad(this.m_SHList, this.m_HorizLoadFactor, this.m_bSeismicCal, this.m_SeismicFactor);
            sHGenMepLoad.LoadMaterialLibrary();
            List<string> mepTypes = new List<string>();
            mepTypes.Add(TK.LOAD_PIPE_MATERIAL_KEY);
            mepTypes.Add(TK.LOAD_PIPE_MEDIUM_MATERIAL_KEY);
            mepTypes.Add(TK.LOAD_PIPE_INSULATION_MATERIAL_KEY);
            mepTypes.Add(TK.LOAD_DUCT_MATERIAL_KEY);
            mepTypes.Add(TK.LOAD_DUCT_MEDIUM_MATERIAL_KEY);
            mepTypes.Add(TK.LOAD_DUCT_INSULATION_MATERIAL_KEY);
            this.m_dicMepTypeToMaterail = new Dictionary<string, ObservableCollection<MaterialProperty>>();
            this.m_dicMepTypeToUniqueIDs = new Dictionary<string, List<string>>();
            SHStressCalculateVM.m_dicUniqueIDToMaterial = new Dictionary<string, MaterialProperty>();
            // Each of the six material categories gets its own list. The static unique-ID map
            // keeps the first material seen for an ID, even when a later category repeats it.
            foreach (string key in mepTypes)
            {
                this.m_dicMepTypeToMaterail.Add(key, new ObservableCollection<MaterialProperty>());
                this.m_dicMepTypeToUniqueIDs.Add(key, new List<string>());
                List<XMLMaterial> materiaList = sHGenMepLoad.GetMaterialList(key);
                if (materiaList != null)
                {
                    foreach (XMLMaterial material in materiaList)
                    {
                        // Density is rounded to three decimals for display, e.g. 7.85049 becomes
                        // 7.85.
                        MaterialProperty property = new MaterialProperty(material.Name, material.UniqueID, Math.Round(material.Density, 3));
                        this.m_dicMepTypeToMaterail[key].Add(property);
                        if (!this.m_dicMepTypeToUniqueIDs[key].Contains(property.UniqueID))
                        {
                            this.m_dicMepTypeToUniqueIDs[key].Add(property.UniqueID);
                        }
                        if (!SHStressCalculateVM.m_dicUniqueIDToMaterial.ContainsKey(property.UniqueID))
                        {
                            SHStressCalculateVM.m_dicUniqueIDToMaterial.Add(property.UniqueID, property);
                        }
                    }
                }
            }
            this.m_dicDetailTypeToMaterail = new Dictionary<string, ObservableCollection<MaterialProperty>>();
            SHStressCalculateVM.m_mepLoadIndex = 0;
            // All three tables are added to one DataSet before MakeLoadDataRelation, since DataSet
            // relations can only join tables in the same set.
            this.m_LoadDataSet = new DataSet();
            this.InitializeMepTable();
            this.m_LoadDataSet.Tables.Add(this.m_loadDetaildata);
            this.m_LoadDataSet.Tables.Add(this.m_loadBasicData);
            this.m_LoadDataSet.Tables.Add(this.m_mepLoadData);
            this.MepLoadView = new DataView(this.m_LoadDataSet.Tables[TK.MEP_LOAD_TABLE_NAME]);
            this.MakeLoadDataRelation();
            this.LoadDataSet = this.m_LoadDataSet;
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            // Static per-load flags keyed by load ID are recreated on every initialization.
            // Dictionary.Add would otherwise throw when the same IDs are added again.
            SHStressCalculateVM.m_loadUnitFlags = new Dictionary<int, bool>();
            SHStressCalculateVM.m_loadUnitReadOnlyFlags = new Dictionary<int, bool>();
            bool bUseHisoryData = this.CanUseMepLengthHistoryData();
            foreach (KeyValuePair<int, MEPLoad> pair in this.m_CalModel.m_mepLoadList)
            {
                bool unitMassAvailable = true;
                MEPLoad load = pair.Value;
                // Negative ranges are clamped to zero before they are shown in the width column.
                if (load.LoadRange <= 0.0)
                {
                    load.LoadRange = 0.0;
                }
                DataRow newRow = this.m_mepLoadData.NewRow();
                newRow[TK.MEP_LOAD_ID_NO] = pair.Key;
                if (load.MepModelData != null)
                {
                    if (load.MepModelData is PipeData)
                    {
                        PipeData pipe = load.MepModelData as PipeData;
                        newRow[TK.MEP_TYPE] = resourceManager.GetString("MEP_Piping");
                        if (load.MepModelData.bIFCObject)
                        {
                            object[] typeParts = new object[] { newRow[TK.MEP_TYPE], "(IFC)" };
                            newRow[TK.MEP_TYPE] = string.Concat(typeParts);
                        }
                        // Math.Round uses banker's rounding by default: Dn 99.6 gives "DN100", but
                        // 100.5 gives "DN100", not "DN101".
                        newRow[TK.MEP_SPECIFICATION] = "DN" + Math.Round(pipe.Dn, 0).ToString();
                        // Parameter1 must be non-negative only when an insulation material with a
                        // non-empty UniqueID is set. Pipes also need positive densities for both
                        // the pipe and medium materials.
                        if ((load.loadUnitMass.InsulationMaterial != null) && (load.loadUnitMass.InsulationMaterial.UniqueID != ""))
                        {
                            unitMassAvailable = unitMassAvailable && (load.loadUnitMass.Parameter1 >= 0.0);
                        }
                        unitMassAvailable = (unitMassAvailable && (load.loadUnitMass.MepMaterial != null)) && (load.loadUnitMass.MepMaterial.Density > 0.0);
                        unitMassAvailable = (unitMassAvailable && (load.loadUnitMass.MediumMaterial != null)) && (load.loadUnitMass.MediumMaterial.Density > 0.0);
                    }
                    else if (load.MepModelData is DuctData)
                    {
                        DuctData duct = load.MepModelData as DuctData;
                        newRow[TK.MEP_TYPE] = resourceManager.GetString("MEP_Ventilation");
                        if (load.MepModelData.bIFCObject)
                        {
                            object[] typeParts = new object[] { newRow[TK.MEP_TYPE], "(IFC)" };
                            newRow[TK.MEP_TYPE] = string.Concat(typeParts);
                        }
                        // Circular ducts show the width alone, and rectangular ones show "W X H".
                        // For example 400.4 by 200 shows "400 X 200".
                        if (load.MepModelData.Shape == MEPSystemShape.Circle)
                        {
                            newRow[TK.MEP_SPECIFICATION] = Math.Round(duct.Width, 0).ToString();
                        }
                        else
                        {
                            newRow[TK.MEP_SPECIFICATION] = Math.Round(duct.Width, 0).ToString() + " X " + Math.Round(duct.Height, 0).ToString();
                        }
                        if ((load.loadUnitMass.InsulationMaterial != null) && (load.loadUnitMass.InsulationMaterial.UniqueID != ""))
                        {
                            unitMassAvailable = unitMassAvailable && (load.loadUnitMass.Parameter1 >= 0.0);
                        }
                        unitMassAvailable = (unitMassAvailable && (load.loadUnitMass.MepMaterial != null)) && (load.loadUnitMass.MepMaterial.Density > 0.0);
                        // Unlike pipes, ducts check Parameter2 > 0 instead of a medium material.
                        unitMassAvailable = unitMassAvailable && (load.loadUnitMass.Parameter2 > 0.0);
                    }
                    else if (load.MepModelData is CableTrayConduitBaseData)
                    {
                        CableTrayConduitBaseData baseData = load.MepModelData as CableTrayConduitBaseData;
                        newRow[TK.MEP_TYPE] = resourceManager.GetString("MEP_Electrical");
                        if (load.MepModelData.bIFCObject)
                        {
                            object[] typeParts = new object[] { newRow[TK.MEP_TYPE], "(IFC)" };
                            newRow[TK.MEP_TYPE] = string.Concat(typeParts);
                        }
                        newRow[TK.MEP_SPECIFICATION] = Math.Round(baseData.Width, 0).ToString() + " X " + Math.Round(baseData.Height, 0).ToString();
                        // For electrical items availability is reassigned from Parameter1 and
                        // Parameter2 alone, ignoring any earlier result and the materials.
                        unitMassAvailable = (load.loadUnitMass.Parameter1 > 0.0) && (load.loadUnitMass.Parameter2 > 0.0);
                    }
                    else if (load.MepModelData is GeneralRectData)
                    {
                        GeneralRectData rect = load.MepModelData as GeneralRectData;
                        newRow[TK.MEP_TYPE] = resourceManager.GetString("MEP_Comprehensive");
                        if (load.MepModelData.bIFCObject)
                        {
                            object[] typeParts = new object[] { newRow[TK.MEP_TYPE], "(IFC)" };
                            newRow[TK.MEP_TYPE] = string.Concat(typeParts);
                        }
                        if (load.MepModelData.Shape == MEPSystemShape.Circle)
                        {
                            newRow[TK.MEP_SPECIFICATION] = Math.Round(rect.Width, 0).ToString();
                        }
                        else
                        {
                            newRow[TK.MEP_SPECIFICATION] = Math.Round(rect.Width, 0).ToString() + " X " + Math.Round(rect.Height, 0).ToString();
                        }
                        if ((load.loadUnitMass.InsulationMaterial != null) && (load.loadUnitMass.InsulationMaterial.UniqueID != ""))
                        {
                            unitMassAvailable = unitMassAvailable && (load.loadUnitMass.Parameter1 >= 0.0);
                        }
                        unitMassAvailable = (unitMassAvailable && (load.loadUnitMass.MepMaterial != null)) && (load.loadUnitMass.MepMaterial.Density > 0.0);
                        unitMassAvailable = unitMassAvailable && (load.loadUnitMass.Parameter2 > 0.0);
                    }
                }
                // A load can be edited when its unit mass is user-defined, it comes from IFC, or
                // it is a general rectangle. The read-only flag stored below is the inverse. Loads
                // with null MepModelData get no type or specification, and they stay available
                // unless a later rule changes that.
                bool userEditable = (load.loadUnitMass.IsUserDefined() || ((load.MepModelData != null) && load.MepModelData.bIFCObject)) || (load.MepModelData is GeneralRectData);
                SHStressCalculateVM.m_curLoadUnitMassFlag = unitMassAvailable;
                // A user-defined unit mass is always marked available, whatever the checks above
                // found.
                if (load.loadUnitMass.IsUserDefined())
                {
                    SHStressCalculateVM.m_curLoadUnitMassFlag = true;
                }
                SHStressCalculateVM.m_loadUnitFlags.Add(pair.Key, SHStressCalculateVM.m_curLoadUnitMassFlag);
                newRow[TK.MEP_LOAD_AVAILABLE] = SHStressCalculateVM.m_curLoadUnitMassFlag;
                double curLoadUnitMass = load.loadUnitMass.GetUnitMass();
                newRow[TK.MEP_LOAD_UNIT_MASS] = Math.Round(curLoadUnitMass, 3);
                newRow[TK.MEP_LOAD_USER_DEFINED] = userEditable;
                SHStressCalculateVM.m_loadUnitReadOnlyFlags.Add(pair.Key, !userEditable);
                double curLoadRange = load.LoadRange;
                newRow[TK.MEP_LOAD_WIDTH] = Math.Round(curLoadRange, 3);
                this.m_mepLoadData.Rows.Add(newRow);
                // Detail rows are filled before basic rows. The basic rows may reuse stored MEP
                // length history when CanUseMepLengthHistoryData allowed it.
                this.GetLoadDetailData(pair.Value, pair.Key);
                this.GetLoadBasicData(pair.Value, pair.Key, bUseHisoryData, true);
            }
            // The first load row is selected so the basic-load child view has a parent to show.
            if (this.m_CalModel.m_mepLoadList.Count > 0)
            {
                this.SelectedLoadDataRow = this.MepLoadView[0];
                if (this.SelectedLoadDataRow != null)
                {
                    this.LoadBasicView = this.SelectedLoadDataRow.CreateChildView(TK.LOAD_BASIC_PARENTTOCHILED);
                    base.OnPropertyChanged("LoadBasicView");
                }
            }
        }
    }
    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so this only runs when m_CheckConfigList is empty.
    /// </summary>
    private void InitCheckConfigs()
    {
        XMLConfig_GB50017 cb50017 = XMLConfig_GB50017.Deserialize();
        XMLConfig_03S402 s402 = XMLConfig_03S402.Deserialize();
        XMLConfig_AllowStress stress = XMLConfig_AllowStress.Deserialize();
        XMLConfig_18R4172 t18 = XMLConfig_18R4172.Deserialize();
        this.m_CheckConfigList.Add(SHCheckStandard.GB50017_S, cb50017);
        this.m_CheckConfigList.Add(SHCheckStandard.G458_S, s402);
        this.m_CheckConfigList.Add(SHCheckStandard.Allow_S, stress);
        this.m_CheckConfigList.Add(SHCheckStandard.G640_S, t18);
    }
    /// <summary>
    /// Uses the first instance in m_SHList and returns null when the list is empty.
    /// </summary>
    private string GetManufacturerCode()
    {
        string manufacturerCode = null;
        if (m_SHList.Count > 0)
        {
            manufacturerCode = m_SHList[0].FamilyData.ManufacturerCode;
        }
        return manufacturerCode;
    }
    /// <summary>
    /// Lazily loads the check configurations, then returns the entry of the current standard that
    /// best fits the manufacturer. An entry whose ManufacturerCode equals the code wins and ends
    /// the search. Otherwise the last common entry seen is used, and null is returned when neither
    /// exists or the standard has no configuration.
    /// </summary>
    private object GetCurrentCheckConfig()
    {
        if (this.m_CheckConfigList.Count == 0)
        {
            this.InitCheckConfigs();
        }
        if (this.m_CheckConfigList.Count == 0)
        {
            return null;
        }
        string manufacturerCode = this.GetManufacturerCode();
        if (!this.m_CheckConfigList.ContainsKey(this.m_curCheckStandard))
        {
            return null;
        }
        object BestMatchConfig = null;
        if (this.m_curCheckStandard == SHCheckStandard.GB50017_S)
        {
            XMLConfig_GB50017 cb50017 = this.m_CheckConfigList[SHCheckStandard.GB50017_S] as XMLConfig_GB50017;
            foreach (XMLCheckConfig_GB50017 configGb50017 in cb50017.CheckConfigs)
            {
                // For example, with entries [Common, A, B] and code B, B is returned. With code C,
                // Common is returned. A null code matches only an entry whose code is also null.
                if (manufacturerCode == configGb50017.ManufacturerCode)
                {
                    BestMatchConfig = configGb50017;
                    break;
                }
                if (configGb50017.ManufacturerCode == XMLCheckCommon.CommonManufacturerCode)
                {
                    BestMatchConfig = configGb50017;
                }
            }
        }
        else if (this.m_curCheckStandard == SHCheckStandard.G458_S)
        {
            XMLConfig_03S402 s402 = this.m_CheckConfigList[SHCheckStandard.G458_S] as XMLConfig_03S402;
            foreach (XMLCheckConfig_03S402 config03S402 in s402.CheckConfigs)
            {
                if (manufacturerCode == config03S402.ManufacturerCode)
                {
                    BestMatchConfig = config03S402;
                    break;
                }
                if (config03S402.ManufacturerCode == XMLCheckCommon.CommonManufacturerCode)
                {
                    BestMatchConfig = config03S402;
                }
            }
        }
        else if (this.m_curCheckStandard == SHCheckStandard.Allow_S)
        {
            XMLConfig_AllowStress stressConfig = this.m_CheckConfigList[SHCheckStandard.Allow_S] as XMLConfig_AllowStress;
            foreach (XMLCheckConfig_AllowStress configAllowStress in stressConfig.CheckConfigs)
            {
                if (manufacturerCode == configAllowStress.ManufacturerCode)
                {
                    BestMatchConfig = configAllowStress;
                    break;
                }
                if (configAllowStress.ManufacturerCode == XMLCheckCommon.CommonManufacturerCode)
                {
                    BestMatchConfig = configAllowStress;
                }
            }
        }
        else if (this.m_curCheckStandard == SHCheckStandard.G640_S)
        {
            XMLConfig_18R4172 t18Config = this.m_CheckConfigList[SHCheckStandard.G640_S] as XMLConfig_18R4172;
            foreach (XMLCheckConfig_18R4172 config in t18Config.CheckConfigs)
            {
                if (manufacturerCode == config.ManufacturerCode)
                {
                    BestMatchConfig = config;
                    break;
                }
                if (config.ManufacturerCode == XMLCheckCommon.CommonManufacturerCode)
                {
                    BestMatchConfig = config;
                }
            }
        }
        return BestMatchConfig;
    }
}
}
