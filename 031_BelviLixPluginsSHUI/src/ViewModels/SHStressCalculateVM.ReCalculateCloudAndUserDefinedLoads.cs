/*
 * Recalculates the SH stress model, builds the check-result tables, and switches each MEP load
 * between a user-entered unit mass and one derived automatically. ReCalculateAndCheck sets each
 * element's end rigid values from the support directions, runs StressCalLogic.CalculateStressSH,
 * then checks the result against the current config to fill m_shCheckData (one parent row per
 * check entry) and m_shCheckDetailData (one row per check item). The checkbox handlers share
 * m_mepLoadIndex, m_selectedRow and m_bCanCheck; the load-mass changes they make can call
 * ReCalculateAndCheck again. The cloud methods read or delete model data at serverAddress over
 * WebClient, and the export writes an Excel file to a path the user picks.
 */
using BrabeRex;
using ZalveZo;
using System.Windows.Controls;
using System.Data;
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Input;

using System.Net;
using Newtonsoft.Json;
using CloudData;
using System.Diagnostics;
using BelviLix.Plugins.SH.UI.Views;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    partial class SHStressCalculateVM : CBaseViewModel
    {
        /// <summary>
        /// Resets export, satisfaction (-1) and model-selection state first, so a run that stops
        /// early leaves nothing that claims a valid result. When MepLoadCheckFlag is false, the
        /// check view and m_CalResult are cleared and RecalUpdateCalResult is raised before
        /// returning, so listeners see the empty state. Otherwise SHIsSatisfied ends as 1 only when
        /// every check entry has at least one item and every item is valid.
        /// </summary>
        private void ReCalculateAndCheck()
        {
            m_CanExportFlag = false;
            m_shIsSatisfied = -1;
            OnPropertyChanged("SHIsSatisfied");
            m_bCanModelSelection = false;
            if (!MepLoadCheckFlag)
            {
                m_CheckDataView = null;
                m_shIsSatisfied = -1;
                m_CalResult = null;
                OnPropertyChanged("SHIsSatisfied");
                OnPropertyChanged("CheckDataView");
                RecalUpdateCalResult?.Invoke();
                return;
            }
            // The config is read before the calculation but tested for null only after it, so a
            // missing config still lets the stress calculation run and fill m_CalResult.
            System.Resources.ResourceManager resMgr = SHCommonSettings.SHResourceManager;
            object shConfig = GetCurrentCheckConfig();
            QuanoZo.XMLCheckConfig xmlCfg = shConfig as QuanoZo.XMLCheckConfig;
            double rigidValue = RigidValue;
            // Each element gets rigid value 0 at both ends when its axis runs along any support
            // direction, either way, within a 0.001 tolerance. Otherwise both ends get RigidValue.
            // For example, with supports along Z, a vertical element gets 0 and a horizontal one
            // gets RigidValue.
            foreach (var eleInfo in m_CalModel.m_calElements)
            {
                Vector3D dir = StressCalLogic.GetElementDir(eleInfo.Value.BusiEle.StartNode.NodePos, eleInfo.Value.BusiEle.EndNode.NodePos);
                bool bSupprotSameWithPipe = false;
                foreach (var sptDir in m_supportDirList)
                {
                    if (RenroTix.SHGeometryUitl.IsParallel(sptDir, dir, 0.001)
                        || RenroTix.SHGeometryUitl.IsOpposite(sptDir, dir, 0.001))
                    {
                        bSupprotSameWithPipe = true;
                        break;
                    }
                }
                if (bSupprotSameWithPipe)
                {
                    eleInfo.Value.StartRigidValue = 0;
                    eleInfo.Value.EndRigidValue = 0;
                }
                else
                {
                    eleInfo.Value.StartRigidValue = rigidValue;
                    eleInfo.Value.EndRigidValue = rigidValue;
                }
            }

            // resetCursor is always Arrow, so each early return below puts the window back to an
            // arrow, whatever cursor it had before.
            Cursor resetCursor = Cursors.Arrow;
            if (m_installWnd != null)
            {
                m_installWnd.Cursor = m_BusyCursor;
            }
            try
            {
                // The calculation writes into m_CalResult through the ref argument. Both a false
                // return and a null result restore the cursor and show a warning before leaving.
                if (false == StressCalLogic.CalculateStressSH(m_CalModel, m_MaterialData, ref m_CalResult))
                {
                    if (m_installWnd != null && resetCursor != null)
                    {
                        m_installWnd.Cursor = resetCursor;
                    }
                    System.Windows.Forms.MessageBox.Show(resMgr.GetString("UI_CalculateFail"),
                        resMgr.GetString("UI_WaringTitle"));
                    return;
                }
                if (m_CalResult == null)
                {
                    if (m_installWnd != null && resetCursor != null)
                    {
                        m_installWnd.Cursor = resetCursor;
                    }
                    System.Windows.Forms.MessageBox.Show(resMgr.GetString("UI_NoCalculationResult"),
                        resMgr.GetString("UI_WaringTitle"));
                    return;
                }

                if (shConfig == null)
                {
                    if (m_installWnd != null && resetCursor != null)
                    {
                        m_installWnd.Cursor = resetCursor;
                    }
                    System.Windows.Forms.MessageBox.Show(resMgr.GetString("UI_NoCheckConfig"), resMgr.GetString("UI_WaringTitle"));
                    return;
                }
                // Model selection is enabled only once a result and a config both exist.
                m_bCanModelSelection = true;
                // These config values are copied into TelemetryInfo on every successful run. The
                // load factor comes from the first working condition only.
                TelemetryInfo.ConstantLoadFactor = xmlCfg.WorkingConditions[0].SHloadFactor;
                TelemetryInfo.JointCoeff = xmlCfg.RigidValue;
                TelemetryInfo.SlenderValuePull = xmlCfg.SlenderValuePull;
                TelemetryInfo.SlenderValuePush = xmlCfg.SlenderValuePush;
                TelemetryInfo.DeflectionValue = xmlCfg.DeflectionValue;
                TelemetryInfo.SafetyFactor = xmlCfg.StrengthValueCoeff;
                TelemetryInfo.StrengthReductFactor = xmlCfg.StrengthLimitCoeff;
                TelemetryInfo.NetSectCoeff = xmlCfg.NetSectCoeff;

                //calculate result
                m_shCheckDetailData.Clear();
                // Both tables are cleared even when IsSupportCheck is false. In that case nothing
                // else is rebuilt and CheckDataView is not refreshed.
                m_shCheckData.Clear();
                if (IsSupportCheck)
                {
                    // m_bClcLenCoeffi is passed once and then cleared, so a length-coefficient
                    // request set by SpecificationComboBox_DropDownClosed affects only this one
                    // check.
                    m_checkResultList = StressCalLogic.CheckSHByConfig(m_CalModel, m_CalResult, shConfig, m_bClcLenCoeffi);
                    m_bClcLenCoeffi = false;
                    SHIsSatisfied = 1;
                    // A null or empty result list counts as not satisfied.
                    if (m_checkResultList == null || m_checkResultList.Count == 0)
                    {
                        SHIsSatisfied = 0;
                    }
                    if (m_checkResultList != null)
                    foreach (var it in m_checkResultList)
                    {
                        // bAllEleSatisfy is per check entry and never goes back to true. After the
                        // first invalid item, the parent status stays "dissatisfy" for every later
                        // item of that entry.
                        bool bAllEleSatisfy = true;
                        DataRow parRow = m_shCheckData.NewRow();
                        parRow[BelviLix.Plugins.SH.UI.Views.TK.SH_CHECK_NO] = "(" + it.Key.ToString() + ")";
                        m_shCheckData.Rows.Add(parRow);
                        // An entry with no check items is marked as not satisfied and gets no
                        // detail rows.
                        if (it.Value.CheckDatas.Count < 1)
                        {
                            parRow[BelviLix.Plugins.SH.UI.Views.TK.SH_CHECK_STATUS] = resMgr.GetString("Stress_DissatisfyStr");
                            SHIsSatisfied = 0;
                        }
                        foreach (var data in it.Value.CheckDatas)
                        {
                            Verification.verfiCheckType checkType = (Verification.verfiCheckType)data.iCheckType;

                            DataRow childRow = m_shCheckDetailData.NewRow();
                            // Detail rows are linked to their parent only by the same "(key)"
                            // text. With key 7, both rows get "(7)".
                            childRow[BelviLix.Plugins.SH.UI.Views.TK.SH_CHECK_DETAIL_PARENT_NO] = "(" + it.Key.ToString() + ")";
                            childRow[BelviLix.Plugins.SH.UI.Views.TK.SH_DETAIL_CHECK_ITEM] = resMgr.GetString(checkType.ToString());
                            childRow[BelviLix.Plugins.SH.UI.Views.TK.SH_DETAIL_CALCULATE_VALUE] = Math.Round(data.ResultValue, 3).ToString();
                            childRow[BelviLix.Plugins.SH.UI.Views.TK.SH_DETAIL_CHECK_LIMIT] = Math.Round(data.LimitValue, 3).ToString();
                            // The status is the ratio of result to limit in percent, rounded to
                            // one decimal. Result 45.678 against limit 60 gives 76.1. A LimitValue
                            // of 0 gives Infinity or NaN, because this is double division.
                            childRow[BelviLix.Plugins.SH.UI.Views.TK.SH_DETAIL_CHECK_STATUS] = Math.Round(data.ResultValue / data.LimitValue * 100.0, 1);
                            // CheckResultPercent is overwritten for every item, so after the loop
                            // it holds the value of the last detail row processed.
                            CheckResultPercent = Math.Round(data.ResultValue / data.LimitValue * 100.0, 1);
                            if (!data.bValid)
                            {
                                bAllEleSatisfy = false;
                            }
                            m_shCheckDetailData.Rows.Add(childRow);
                            if (bAllEleSatisfy)
                            {
                                parRow[BelviLix.Plugins.SH.UI.Views.TK.SH_CHECK_STATUS] = resMgr.GetString("Stress_SatisfyStr");
                            }
                            else
                            {
                                parRow[BelviLix.Plugins.SH.UI.Views.TK.SH_CHECK_STATUS] = resMgr.GetString("Stress_DissatisfyStr");
                                SHIsSatisfied = 0;
                            }
                        }

                    }
                    // Listeners are notified only after both tables are complete. Export becomes
                    // possible only when at least one parent row exists.
                    RecalUpdateCalResult?.Invoke();
                    if (m_shCheckData != null && m_shCheckData.Rows.Count > 0)
                    {
                        m_CanExportFlag = true;
                    }
                    CheckDataView = new DataView(m_shCheckData);
                    OnPropertyChanged("CheckDataView");
                }
            }
            finally
            {
            }

            // Reached only on the successful path, because every failure path returned after
            // restoring the cursor itself.
            if (m_installWnd != null && resetCursor != null)
            {
                m_installWnd.Cursor = resetCursor;
                // Moving the pointer down one pixel and back makes the restored cursor shape
                // appear at once.
                System.Drawing.Point curPos = System.Windows.Forms.Cursor.Position;
                SetCursorPos(curPos.X, curPos.Y + 1);
                SetCursorPos(curPos.X, curPos.Y);
            }
        }
        /// <summary>
        /// Downloads the calculation data for modelId as UTF-8 JSON into SHOutputExcelData, asks
        /// the user for an .xls path, and writes the workbook through SHOutputExcel while a
        /// progress window is shown. Any exception from the download or parse ends the method with
        /// no message. Export errors close the progress window and show a warning.
        /// </summary>
        public void CloudExportExcel(string modelId)
        {
            System.Resources.ResourceManager resMgr = SHCommonSettings.SHResourceManager;
            //根据modelId获取云计算数据
            string getUrl = serverAddress + "api/export/calculationdata/" + modelId;
            try
            {
                WebClient client = new WebClient();
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.Headers.Add("authorization", "token {apitoken}");
                Byte[] pageData = client.DownloadData(getUrl);
                SHOutputExcelData outputData = JsonConvert.DeserializeObject<SHOutputExcelData>(System.Text.Encoding.UTF8.GetString(pageData));
                if (null != outputData)
                {
                    // The template location always comes from SHConfigurationsPath, whatever the
                    // server sent.
                    outputData.templateFilePath = BrabeRex.SHCommonSettings.SHConfigurationsPath;
                    string sourceFn = null;
                    //settings excel save file path
                    System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
                    dialog.Filter = "Excel file|*.xls";        //excel format
                    dialog.FilterIndex = 1;
                    // The default file name is taken from the first entry of m_SHList. Without a
                    // running index it is "<book>_S&H(<id>)". With index "P-3" and id "1024" it
                    // becomes "<book>_P-3(1024)".
                    string runningPipeIndex = SHCommonLogic.GetInstanceRunningIndex(m_SHList[0]);
                    string elementId = SHCommonLogic.GetInstanceElementID(m_SHList[0]);
                    string runNum = elementId;
                    string defaultFileName = "";
                    string calculationBook = resMgr.GetString("CalculationBookFileName");
                    defaultFileName = calculationBook + "_S&H" + "(" + elementId + ")";
                    if (!string.IsNullOrEmpty(runningPipeIndex))
                    {
                        runNum = runningPipeIndex + "(" + elementId + ")";
                        defaultFileName = calculationBook + "_" + runNum;
                    }
                    dialog.FileName = defaultFileName;
                    dialog.RestoreDirectory = true;
                    // A cancelled dialog returns without any message.
                    if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                    sourceFn = dialog.FileName.ToString();
                    if (sourceFn == null)
                    {
                        System.Windows.Forms.MessageBox.Show(resMgr.GetString("UI_EmptySelectedPath"),
                        resMgr.GetString("UI_WaringTitle"));
                        return;
                    }
                    // The progress total counts element and node outputs together. With 20
                    // elements and 5 nodes, displayStr is "{0} / 25" and the literal {0} stays in
                    // the text.
                    int eleCount = outputData.eleOutputDatas.Count + outputData.nodeOutputDatas.Count;
                    string displayStr = "{0} / " + string.Format("{0}", eleCount);
                    ProgressForm progressBar = new ProgressForm(resMgr.GetString("UI_ExportCalculationTitle"), displayStr, eleCount);
                    progressBar.HideAbortButton();

                    try
                    {
                        // On success, Explorer opens on the folder part of the chosen path, which
                        // is everything before the last backslash.
                        bool saveSucessful = new SHOutputExcel(outputData, progressBar).SaveAs(sourceFn);
                        if (saveSucessful)
                        {
                            progressBar.Close();
                            // 获取路径文件夹
                            string filename = sourceFn.Substring(0, sourceFn.LastIndexOf("\\"));
                            // 打开资源管理器，并定位到filename下
                            Process.Start("explorer.exe", "\"" + filename + "\"");
                        }
                        else
                        {
                            progressBar.Close();
                            System.Windows.Forms.MessageBox.Show(resMgr.GetString("UI_BOMExcelExportFailed"), resMgr.GetString("UI_WaringTitle"));
                        }
                    }
                    catch (Exception e)
                    {
                        progressBar.Close();
                        System.Windows.Forms.MessageBox.Show(resMgr.GetString("UI_BOMExcelExportFailed"), resMgr.GetString("UI_WaringTitle"));
                    }
                }
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Sends an HTTP DELETE with an empty body to the model delete endpoint for modelId. The
        /// reply is not read, and any exception is caught and ignored, so callers get no signal of
        /// success or failure.
        /// </summary>
        public void DeleteCloudModelData(string modelId)
        {
            string posturl = serverAddress + "api/model/delete/" + modelId;
            try
            {
                WebClient client = new WebClient();
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.Headers.Add("authorization", "token {apitoken}");
                string reply = client.UploadString(posturl, "DELETE", "");
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Returns false at once when bCheck is false. Otherwise the result comes from
        /// CheckUserMepLoad alone.
        /// </summary>
        public bool CheckMepLoad(bool bCheck)
        {
            if (false == bCheck)
            {
                return bCheck;
            }
            return CheckUserMepLoad();
        }

        /// <summary>
        /// Closing the specification list requests length-coefficient recalculation for the next
        /// check only, then reruns the whole calculation and check.
        /// </summary>
        public void SpecificationComboBox_DropDownClosed(object sender, EventArgs e)
        {
            m_bClcLenCoeffi = true;
            ReCalculateAndCheck();
        }
        /// <summary>
        /// Commits any pending edit in the specification grid when the selection changes.
        /// </summary>
        public void SpecificationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_stressCalUI.SpecGrid.IsBeingEdited == true)
            {
                m_stressCalUI.SpecGrid.EndEdit();
            }
        }
        /// <summary>
        /// Ends the edit only if the grid still reports focus itself, so losing focus to one of its
        /// own cells does not force a commit.
        /// </summary>
        public void MepLoadGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_stressCalUI.MepLoadGrid.IsFocused == true)
            {
                m_stressCalUI.MepLoadGrid.EndEdit();
            }
        }

        /// <summary>
        /// Same rule as MepLoadGrid_LostFocus, applied to whichever grid raised the event.
        /// </summary>
        public void MEPLoadBasic_LostFocus(object sender, RoutedEventArgs e)
        {
            Xceed.Wpf.DataGrid.DataGridControl currentGrid = sender as Xceed.Wpf.DataGrid.DataGridControl;
            if (currentGrid.IsFocused == true)
            {
                currentGrid.EndEdit();
            }
        }
        /// <summary>
        /// Switches the selected load to a user-entered unit mass. It acts only when a load index
        /// is set, m_bCanCheck is true and the selected row is that load. It clears m_bCanCheck, so
        /// each UserDefined_Click allows one change. Detail rows are hidden and marked available,
        /// the row's unit mass becomes UserDefUnitMass, and history is saved. No recalculation runs
        /// here.
        /// </summary>
        public void UserDefined_Checked(object sender, RoutedEventArgs e)
        {
            if (m_mepLoadIndex == 0 || !m_bCanCheck)
                return;
            if (m_selectedRow != null)
            {
                int id = (int)m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_ID_NO];
                //add for pad,choose 0 index and reset the index in grid.
                double rowUnitMass = (double)m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_UNIT_MASS];
                if (m_mepLoadIndex != id)
                {
                    return;
                }
                // 第一次选择用户定义，跳转到0行重新选择true
                if (!(bool)m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_USER_DEFINED])
                {
                    m_mepLoadIndex = 0;
                    m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_USER_DEFINED] = true;
                    m_mepLoadIndex = id;
                }
                m_bCanCheck = false;
                DataRow[] shChildRows = m_selectedRow.Row.GetChildRows(BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_PARENTTOCHILED);
                if (shChildRows != null)
                {
                    foreach (DataRow detailRow in shChildRows)
                    {
                        detailRow[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_VISIBILITY] = false;
                        detailRow[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_AVAILABLE] = true;
                    }
                }
                if (m_CalModel.m_mepLoadList.ContainsKey(id))
                {
                    MEPLoad mepLoad = m_CalModel.m_mepLoadList[id];
                    mepLoad.loadUnitMass.UserDefUnitMass = rowUnitMass;
                    m_curLoadUnitMassFlag = true;
                    // A unit mass of zero or below marks the load as unavailable, both in the row
                    // and in m_loadUnitFlags.
                    if (rowUnitMass <= 0)
                    {
                        m_curLoadUnitMassFlag = false;
                    }
                    m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_AVAILABLE] = m_curLoadUnitMassFlag;
                    if (m_loadUnitFlags.ContainsKey(id))
                    {
                        m_loadUnitFlags[id] = m_curLoadUnitMassFlag;
                    }
                    else
                    {
                        m_loadUnitFlags.Add(id, m_curLoadUnitMassFlag);
                    }
                    bool bCheck = MepLoadCheckFlag;
                    SaveMepLoadHistoryData(id);
                    SaveMepLengthHistoryData(id, mepLoad.MepModelData.UniqueIdentify(), -1, true, true);
                }
                // false makes the unit-mass cell editable for this load.
                if (!m_loadUnitReadOnlyFlags.ContainsKey(id))
                {
                    m_loadUnitReadOnlyFlags.Add(id, false);
                }
                else
                {
                    m_loadUnitReadOnlyFlags[id] = false;
                }
                m_mepLoadIndex = id;
                // The cell first takes a value just off the target, then the value rounded to 3
                // places. So the last write is a change from what the cell held just before. For
                // example, 12.34567 ends as 12.346.
                m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_UNIT_MASS] = rowUnitMass + 1e-09;
                m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_UNIT_MASS] = Math.Round(rowUnitMass, 3);
            }
        }

        /// <summary>
        /// Sets each detail row's availability from the load's material and parameters, by the
        /// row's key. Densities and parameters must be positive. Insulation density may be 0, since
        /// it is tested with &gt;= 0. Insulation thickness is updated only when an insulation
        /// material with positive density exists; otherwise its flag is left unchanged. Rows with
        /// other keys are not touched.
        /// </summary>
        private void UpdateDeteilFlag(DataRow data, MEPLoad mepLoad)
        {
            if (null == data || null == mepLoad)
                return;
            string key = data[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_KEY].ToString();
            if (key == BelviLix.Plugins.SH.UI.Views.TK.LOAD_PIPE_MATERIAL_KEY || key == BelviLix.Plugins.SH.UI.Views.TK.LOAD_DUCT_MATERIAL_KEY)
            {
                data[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_AVAILABLE] = mepLoad.loadUnitMass.MepMaterial.Density > 0;
            }
            if (key == BelviLix.Plugins.SH.UI.Views.TK.LOAD_PIPE_MEDIUM_MATERIAL_KEY || key == BelviLix.Plugins.SH.UI.Views.TK.LOAD_DUCT_MEDIUM_MATERIAL_KEY)
            {
                data[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_AVAILABLE] = mepLoad.loadUnitMass.MediumMaterial.Density > 0;
            }
            if (key == BelviLix.Plugins.SH.UI.Views.TK.LOAD_PIPE_INSULATION_MATERIAL_KEY || key == BelviLix.Plugins.SH.UI.Views.TK.LOAD_DUCT_INSULATION_MATERIAL_KEY)
            {
                data[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_AVAILABLE] = mepLoad.loadUnitMass.InsulationMaterial.Density >= 0;
            }
            if (key == BelviLix.Plugins.SH.UI.Views.TK.LOAD_PIPE_INSULATION_THICKNESS_KEY || key == BelviLix.Plugins.SH.UI.Views.TK.LOAD_DUCT_INSULATION_THICKNESS_KEY)
            {
                //(Backlog16804) modify the thickness keep editable state same as insulation material
                if (mepLoad.loadUnitMass.InsulationMaterial != null && mepLoad.loadUnitMass.InsulationMaterial.Density > 0)
                {
                    data[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_AVAILABLE] = mepLoad.loadUnitMass.Parameter1 >= 0;
                }
            }
            if (key == BelviLix.Plugins.SH.UI.Views.TK.LOAD_DUCT_THICKNESS_KEY)//(Backlog167959) add duct thickness parameter
            {
                data[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_AVAILABLE] = mepLoad.loadUnitMass.Parameter2 > 0;
            }
            if (key == BelviLix.Plugins.SH.UI.Views.TK.LOAD_CABLE_UNIT_MASS_KEY)
            {
                data[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_AVAILABLE] = mepLoad.loadUnitMass.Parameter1 > 0;
            }
            if (key == BelviLix.Plugins.SH.UI.Views.TK.LOAD_TRAY_UNIT_MASS_KEY)
            {
                data[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_AVAILABLE] = mepLoad.loadUnitMass.Parameter2 > 0;
            }
        }

        /// <summary>
        /// Switches the selected load back to the derived unit mass, with the same guards as
        /// UserDefined_Checked. Detail rows are shown again and their availability is recomputed.
        /// The unit-mass cell becomes read-only and the row is expanded. SyncPipeLineInfosToRecal
        /// is raised afterwards, and also when no row is selected, but not after the early returns.
        /// </summary>
        public void UserDefined_Unchecked(object sender, RoutedEventArgs e)
        {
            if (m_mepLoadIndex == 0 || !m_bCanCheck)
                return;
            if (m_selectedRow != null)
            {
                int id = (int)m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_ID_NO];
                double rowUnitMass = (double)m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_UNIT_MASS];
                if (m_mepLoadIndex != id)
                {
                    return;
                }
                if ((bool)m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_USER_DEFINED])
                {
                    m_mepLoadIndex = 0;
                    m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_USER_DEFINED] = false;
                    m_mepLoadIndex = id;
                }
                m_bCanCheck = false;
                if (m_CalModel.m_mepLoadList.ContainsKey(id))
                {
                    MEPLoad mepLoad = m_CalModel.m_mepLoadList[id];
                    DataRow[] childRows = m_selectedRow.Row.GetChildRows(BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_PARENTTOCHILED);
                    if (null != childRows)
                    {
                        foreach (DataRow row in childRows)
                        {
                            row[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_VISIBILITY] = true;
                            UpdateDeteilFlag(row, mepLoad);
                        }
                    }
                    // The old user mass is kept rounded to 3 places. Setting UserDefUnitMass to -1
                    // before UpDataAutoLoadDataFromMepLoad makes the load fall back to its derived
                    // UnitMass.
                    double pipeFittingLoad = Math.Round(mepLoad.loadUnitMass.UserDefUnitMass, 3);
                    mepLoad.loadUnitMass.UserDefUnitMass = -1;
                    UpDataAutoLoadDataFromMepLoad(mepLoad, id);
                    rowUnitMass = mepLoad.loadUnitMass.UnitMass;
                    // Uses whatever value m_curLoadUnitMassFlag holds after the update above.
                    m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_AVAILABLE] = m_curLoadUnitMassFlag;
                    // Loads are rebuilt and recalculated only when the rounded masses differ. User
                    // 12.5 against derived 12.4996 both round to 12.5, so nothing is recomputed.
                    if (pipeFittingLoad != Math.Round(rowUnitMass, 3))
                    {
                        foreach (var basicLoadItem in mepLoad.m_loadList)
                        {
                            // Each basic load mass is unit mass × spacing × factor × 0.001. For
                            // example, 20 × 1500 × 1.2 × 0.001 = 36.
                            basicLoadItem.Value.LoadMass = mepLoad.loadUnitMass.GetUnitMass() * basicLoadItem.Value.LoadSpace * basicLoadItem.Value.LoadFactor * 0.001;
                        }
                        DataRow[] rows = m_selectedRow.Row.GetChildRows(BelviLix.Plugins.SH.UI.Views.TK.LOAD_BASIC_PARENTTOCHILED);
                        if (rows != null)
                        {
                            foreach (var childRow in rows)
                            {
                                // Each basic-load row selects its load by its MEP_BASIC_LOAD_Type
                                // value, which must be a key of m_loadList. When GetLoadValue
                                // returns false, the value cell keeps its old text.
                                childRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_MASS] = Math.Round(mepLoad.m_loadList[(int)childRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_BASIC_LOAD_Type]].LoadMass, 3);
                                double fLoadValue = 0;
                                string strLoadUnit = "";
                                if (mepLoad.m_loadList[(int)childRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_BASIC_LOAD_Type]].GetLoadValue(mepLoad.LoadRange, ref fLoadValue, ref strLoadUnit))
                                {
                                    childRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_VALUE] = Math.Round(fLoadValue, 3) + strLoadUnit;
                                }
                            }
                        }
                        OnPropertyChanged("LoadBasicView");
                        ReCalculateAndCheck();
                    }
                }
                if (!m_loadUnitReadOnlyFlags.ContainsKey(id))
                {
                    m_loadUnitReadOnlyFlags.Add(id, true);
                }
                else
                {
                    m_loadUnitReadOnlyFlags[id] = true;
                }
                m_mepLoadIndex = id;
                m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_UNIT_MASS] = rowUnitMass + 1e-09;
                m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_UNIT_MASS] = Math.Round(rowUnitMass, 3);
                ExpandOneItem(Xceed.Wpf.DataGrid.DataGridControl.GetDataGridContext(m_stressCalUI.MepLoadGrid), id);
            }
            SyncPipeLineInfosToRecal?.Invoke();
        }

        /// <summary>
        /// Same derived-mass switch as UserDefined_Unchecked, but without the m_bCanCheck guard. It
        /// does not touch the user-defined cell or recompute detail availability, and it neither
        /// expands the row nor raises SyncPipeLineInfosToRecal.
        /// </summary>
        private void Extract_Checked()
        {
            if (m_mepLoadIndex == 0)
            {
                return;
            }
            if (m_selectedRow != null)
            {
                int id = (int)m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_ID_NO];
                double rowUnitMass = (double)m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_UNIT_MASS];
                if (m_mepLoadIndex != id)
                {
                    return;
                }
                DataRow[] childRows = m_selectedRow.Row.GetChildRows(BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_PARENTTOCHILED);
                if (null != childRows)
                {
                    foreach (DataRow row in childRows)
                    {
                        row[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_VISIBILITY] = true;
                    }
                }
                if (m_CalModel.m_mepLoadList.ContainsKey(id))
                {
                    MEPLoad mepLoad = m_CalModel.m_mepLoadList[id];
                    double pipeFittingLoad = Math.Round(mepLoad.loadUnitMass.UserDefUnitMass, 3);
                    // -1 makes the load use its derived mass again, as in UserDefined_Unchecked.
                    mepLoad.loadUnitMass.UserDefUnitMass = -1;
                    UpDataAutoLoadDataFromMepLoad(mepLoad, id);
                    rowUnitMass = mepLoad.loadUnitMass.UnitMass;
                    m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_AVAILABLE] = m_curLoadUnitMassFlag;
                    // Recalculation runs only if the derived mass, rounded to 3 places, differs
                    // from the previous user value.
                    if (pipeFittingLoad != Math.Round(rowUnitMass, 3))
                    {
                        foreach (var basicLoadItem in mepLoad.m_loadList)
                        {
                            basicLoadItem.Value.LoadMass = mepLoad.loadUnitMass.GetUnitMass() * basicLoadItem.Value.LoadSpace * basicLoadItem.Value.LoadFactor * 0.001;
                        }
                        DataRow[] rows = m_selectedRow.Row.GetChildRows(BelviLix.Plugins.SH.UI.Views.TK.LOAD_BASIC_PARENTTOCHILED);
                        if (rows != null)
                        {
                            foreach (var childRow in rows)
                            {
                                childRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_MASS] = Math.Round(mepLoad.m_loadList[(int)childRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_BASIC_LOAD_Type]].LoadMass, 3);
                                double fLoadValue = 0;
                                string strLoadUnit = "";
                                if (mepLoad.m_loadList[(int)childRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_BASIC_LOAD_Type]].GetLoadValue(mepLoad.LoadRange, ref fLoadValue, ref strLoadUnit))
                                {
                                    childRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_VALUE] = Math.Round(fLoadValue, 3) + strLoadUnit;
                                }
                            }
                        }
                        OnPropertyChanged("LoadBasicView");
                        ReCalculateAndCheck();
                    }
                }
                if (!m_loadUnitReadOnlyFlags.ContainsKey(id))
                {
                    m_loadUnitReadOnlyFlags.Add(id, true);
                }
                else
                {
                    m_loadUnitReadOnlyFlags[id] = true;
                }
                m_mepLoadIndex = id;
                // Same two-step write as in UserDefined_Checked, so the grid shows the rounded
                // derived mass.
                m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_UNIT_MASS] = rowUnitMass + 1e-09;
                m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_UNIT_MASS] = Math.Round(rowUnitMass, 3);
            }
        }

        /// <summary>
        /// Mirrors UserDefined_Checked without the m_bCanCheck guard. It hides the detail rows but
        /// leaves their availability as it was. It stores the row's unit mass as the user mass,
        /// updates the availability flags, saves history and makes the cell editable.
        /// </summary>
        private void Extract_Unchecked()
        {
            if (m_mepLoadIndex == 0)
            {
                return;
            }
            if (m_selectedRow != null)
            {
                int id = (int)m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_ID_NO];
                double rowUnitMass = (double)m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_UNIT_MASS];
                if (m_mepLoadIndex != id)
                {
                    return;
                }
                DataRow[] childRows = m_selectedRow.Row.GetChildRows(BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_PARENTTOCHILED);
                if (null != childRows)
                {
                    foreach (DataRow row in childRows)
                    {
                        row[BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_VISIBILITY] = false;
                    }
                }
                if (m_CalModel.m_mepLoadList.ContainsKey(id))
                {
                    MEPLoad mepLoad = m_CalModel.m_mepLoadList[id];
                    mepLoad.loadUnitMass.UserDefUnitMass = rowUnitMass;
                    m_curLoadUnitMassFlag = true;
                    // A unit mass of zero or below makes the load unavailable, as in
                    // UserDefined_Checked.
                    if (rowUnitMass <= 0)
                    {
                        m_curLoadUnitMassFlag = false;
                    }
                    m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_AVAILABLE] = m_curLoadUnitMassFlag;
                    if (m_loadUnitFlags.ContainsKey(id))
                    {
                        m_loadUnitFlags[id] = m_curLoadUnitMassFlag;
                    }
                    else
                    {
                        m_loadUnitFlags.Add(id, m_curLoadUnitMassFlag);
                    }
                    bool bCheck = MepLoadCheckFlag;
                    SaveMepLoadHistoryData(id);
                    SaveMepLengthHistoryData(id, mepLoad.MepModelData.UniqueIdentify(), -1, true, true);
                }
                if (!m_loadUnitReadOnlyFlags.ContainsKey(id))
                {
                    m_loadUnitReadOnlyFlags.Add(id, false);
                }
                else
                {
                    m_loadUnitReadOnlyFlags[id] = false;
                }
                m_mepLoadIndex = id;
                m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_UNIT_MASS] = rowUnitMass + 1e-09;
                m_selectedRow[BelviLix.Plugins.SH.UI.Views.TK.MEP_LOAD_UNIT_MASS] = Math.Round(rowUnitMass, 3);
            }
        }

        /// <summary>
        /// Allows exactly one UserDefined_Checked or UserDefined_Unchecked change, since each of
        /// them clears the flag once it proceeds.
        /// </summary>
        public void UserDefined_Click(object sender, RoutedEventArgs e)
        {
            m_bCanCheck = true;
        }
        /// <summary>
        /// Remembers the detail row being edited, but only for rows of the load detail table. The
        /// current column's field name is always recorded when a current column exists, so it may
        /// come from the parent table.
        /// </summary>
        public void MEPLoadData_BeginningEdit(object sender, Xceed.Wpf.DataGrid.DataGridItemCancelEventArgs e)
        {
            DataRowView item = (DataRowView)(e.Item);
            if (item.Row.Table.TableName == BelviLix.Plugins.SH.UI.Views.TK.LOAD_DETAIL_TABLE_NAME)
            {
                m_selectedLoadDetailRow = item;
            }
            if (m_stressCalUI.MepLoadGrid.CurrentColumn != null)
            {
                m_curSelectedColumn = m_stressCalUI.MepLoadGrid.CurrentColumn.FieldName;
            }
        }
        /// <summary>
        /// Records only the field name of the current column in the basic-load grid. The edited row
        /// is cast but not stored.
        /// </summary>
        public void MEPLoadBasic_BeginningEdit(object sender, Xceed.Wpf.DataGrid.DataGridItemCancelEventArgs e)
        {
            DataRowView item = (DataRowView)(e.Item);
            if (m_stressCalUI.MepLoadBasicGrid.CurrentColumn != null)
            {
                m_curSelectedBasicColumn = m_stressCalUI.MepLoadBasicGrid.CurrentColumn.FieldName;
            }
        }
    }

}
