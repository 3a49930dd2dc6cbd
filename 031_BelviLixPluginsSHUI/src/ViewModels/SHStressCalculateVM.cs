/*
 * Part of the view model behind the stress calculation window. It builds support directions and
 * material properties for the calculation model and exposes the window's commands. Those commands
 * open the diagram check dialog, export calculation books to Excel or Word one at a time or in
 * batch, rescale load lengths, log in to the cloud account, apply specifications returned by the
 * cloud, and run automatic section selection. Most actions share m_CalModel, m_CalResult and
 * m_checkResultList, so diagrams and exports stop with a warning until a result exists. Load and
 * section edits end in ReCalculateAndCheck so that results match the edited model.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Resources;

using System.IO;
using System.Reflection;
using System.Net;

using System.Data;

using BelviLix.Plugins.SH.UI.Views;

using Verification;
using BrabeRex;
using ZalveZo;
using QuanoZo;
using RenroTix;
using System.Diagnostics;
using Newtonsoft.Json;
using CloudData;
using XMLCheckConfig = QuanoZo.XMLCheckConfig;
using XMLCheckMaterial = QuanoZo.XMLCheckMaterial;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal partial class SHStressCalculateVM : CBaseViewModel
    {
        /// <summary>
        /// Fills m_supportDirList with the direction of every calculation element that has a fixed
        /// start or end node. ModelSelectionCommandExecute later uses these directions to decide
        /// which elements get zero end rigidity. The method only appends, so calling it twice
        /// doubles the entries, and parallel elements add the same direction more than once.
        /// </summary>
        private void InitSupportDirList()
        {
            foreach(KeyValuePair<int, CalModelElement> element in m_CalModel.m_calElements)
            {
                if (element.Value.BusiEle.StartNode.bFix || element.Value.BusiEle.EndNode.bFix)
                {
                    m_supportDirList.Add(StressCalLogic.GetElementDir(element.Value.BusiEle.StartNode.NodePos, element.Value.BusiEle.EndNode.NodePos));
                }
            }
        }
        /// <summary>
        /// Rebuilds m_MaterialData from the first configured material whose name compares equal to
        /// SHCommonSettings.CurrentCheckMaterial. If no name matches, the freshly constructed
        /// MechanicalProperty is kept with whatever defaults its constructor gives.
        /// </summary>
        private void UpdateMechanicalProperty()
        {
            m_MaterialData = new BrabeRex.MechanicalProperty();
            foreach (XMLCheckMaterial material in m_MaterialCofigList.CheckConfigs)
            {
                if (material.MaterialName.CompareTo(SHCommonSettings.CurrentCheckMaterial) == 0)
                {
                    m_MaterialData.YieldStrength = material.YieldStrength;
                    // The configured bending strength is stored in the TensionStrength slot.
                    m_MaterialData.TensionStrength = material.BendingStrength;
                    m_MaterialData.ShearStrength = material.ShearingStrength;
                    m_MaterialData.ElasticityModulus = material.ElasticModulus;
                    m_MaterialData.ShearModulus = material.ShearModulus;
                    // Marks the values as coming from the check configuration list rather than
                    // from a database definition.
                    m_MaterialData.IsDefinedInDB = false;
                    break;
                }
            }
        }

        #region Prop Preview
        /// <summary>
        /// Geometry model bound to the calculation preview. The setter raises change notification
        /// under the name given in its string.
        /// </summary>
        public CGeometryModel CalcuationModel
        {
            get { return m_CalModelGeo; }             
            set { m_CalModelGeo = value; OnPropertyChanged("PreviewCalcuationModel"); }
        }

        public CGeometryModel CalcuationCoordinateModel
        {
            get { return m_CalCoordinateModelGeo; }
            set { m_CalCoordinateModelGeo = value; OnPropertyChanged("PreviewCalcuationCoordinateModel"); }
        }
        #endregion
        #region Cmd Window
        /// <summary>
        /// Load handler for the window. It keeps the window in m_installWnd, which owns dialogs and
        /// receives the busy cursor, and centres the window in the desktop work area. For example,
        /// a work area 1920 wide and a window 800 wide give Left = (1920 − 800) / 2 = 560.
        /// </summary>
        public void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            m_installWnd = sender as Window;
            Rect r = SystemParameters.WorkArea;
            if (m_installWnd != null)
            {
                m_installWnd.Left = (r.Width - m_installWnd.Width) / 2;
                m_installWnd.Top = (r.Height - m_installWnd.Height) / 2;
                m_installWnd.Activate();

                // The previews are notified only after the window has loaded, so their bindings
                // re-read the models once the view is live.
                OnPropertyChanged("PreviewSHModel");
                OnPropertyChanged("PreviewCalcuationModel");         
            }
        }
        #endregion
        #region DiagramsCommand
        /// <summary>
        /// Opens the stress check dialog for the current result. It works out the load case with
        /// the largest effect from the configured working conditions and the seismic setting, then
        /// shows the dialog modally, owned by the calculation window.
        /// </summary>
        public void DiagramsCommandExecute()
        {
            ResourceManager rm = SHCommonSettings.SHResourceManager;
            // Commits any edit in progress in the load grid before its data is read.
            if (m_stressCalUI.MepLoadGrid.IsFocused)
            {
                m_stressCalUI.MepLoadGrid.EndEdit();
            }
            m_stressCalUI.DetailLoadData.EndInit();
            if (m_CalResult == null)
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_NoCalculationResult"), rm.GetString("UI_WaringTitle"));
                return;
            }

            // The `as` cast gives null when the current config is not an XMLCheckConfig, and the
            // next line reads from it directly.
            XMLCheckConfig config = GetCurrentCheckConfig() as XMLCheckConfig;
            XMLLoadCase MaxEffectCase = GenerateLoadGroup.GetMaxEffectLoadCase(m_CalResult, config.WorkingConditions, SHCommonSettings.SeismicCalculate);

            SHStressCheckVM checkVM = new SHStressCheckVM(m_SHList,m_CalModel, m_CalResult, MaxEffectCase);
            SHStressCheck stressCheck = new SHStressCheck();
            stressCheck.DataContext = checkVM;
            stressCheck.Owner = m_installWnd;
            stressCheck.ShowDialog();
            // Telemetry is sent only when the flag is nonzero. It carries the MAC hash and the
            // button name.
            if (SHTelemetrySettings.sTelemetryFlag != 0)
            {
                SHCommonLogic.SendSHTelemetry(SHTelemetryEventName.Calculate_Event_UI, new { mac_hash=SHTelemetrySettings.sMACHashCode, cmd_name=SHTelemetryCmdName.DiagramsBtn.ToString() });
            }
        }
        /// <summary>
        /// Enables the diagrams command only once a calculation result exists.
        /// </summary>
        public bool CanDiagrams()
        {
            return (m_CalResult != null) ;
        }
        #endregion
        #region ExportCommand
        public bool CanExportCommand()
        {
            return CanExportFlag;
        }
        #region ApplyToModelCommand
        public bool CanApplyToModelCommand()
        {
            return MepLoadCheckFlag;
        }
        #endregion
        public ICommand DiagramsCommand
        {
            get { return m_DiagramsCommand; }
        }
        public ICommand ExportCommand
        {
            get { return m_ExportCommand; }
        }
        public ICommand ExportWordCommand
        {
            get { return m_ExportWordCommand; }
        }
        public ICommand UseActualLengthCommand
        {
            get { return m_ActualCommand; }
        }
        public ICommand UseUniformLengthCommand
        {
            get { return m_UniformCommand; }
        }
        /// <summary>
        /// Exports the calculation book for the first instance in m_SHList. isExportExcel chooses
        /// between the .xls and .docx filters, and the same flag is passed to
        /// StressCalLogic.ExportCalculationExcel. The method needs both a result and at least one
        /// check result, and it returns silently if the save dialog is cancelled. On success it
        /// opens Explorer on the folder that holds the file; on failure it shows a warning.
        /// </summary>
        public void ExportCommandExecute(bool isExportExcel = true)
        {
            ResourceManager rm = SHCommonSettings.SHResourceManager;
            if (m_CalResult == null)
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_NoCalculationResult"), rm.GetString("UI_WaringTitle"));
                return;
            }

            if (m_checkResultList.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_NoCheckResult"), rm.GetString("UI_WaringTitle"));
                return;
            }

            object objConfig = GetCurrentCheckConfig();

            string instanceID = SHCommonLogic.GetInstanceRunningIndex(m_SHList[0]);
            string elementID0 = SHCommonLogic.GetInstanceElementID(m_SHList[0]);
            string elementID = elementID0;
            string bookName = "";
            string excelBookName = rm.GetString("CalculationBookFileName");
            // Default name when no running index exists. For example, resource text "Calc" and
            // element ID "E7" give "Calc_S&H(E7)".
            bookName = excelBookName + "_S&H(" + elementID0 + ")";

            // With a running index such as "3", the element label becomes "3(E7)" and the book
            // becomes "Calc_3(E7)". That label is also passed to the export as the element
            // identifier.
            if (!string.IsNullOrEmpty(instanceID))
            {
                elementID = instanceID + "(" + elementID0 + ")";
                bookName = excelBookName + "_" + elementID;
            }

            SaveFileDialog dlgSaveFile = new SaveFileDialog();
            dlgSaveFile.Filter = "Excel file|*.xls";
            if (!isExportExcel)
            {
                dlgSaveFile.Filter = "Word file|*.docx";
            }
            dlgSaveFile.FileName = bookName;
            dlgSaveFile.FilterIndex = 1;
            dlgSaveFile.RestoreDirectory = true;
            if (dlgSaveFile.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            string excelPath = null;
            excelPath = dlgSaveFile.FileName.ToString();

            if (excelPath == null)
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_EmptySelectedPath"), rm.GetString("UI_WaringTitle"));
                return;
            }
            // The progress dialog counts one step per check result and shows text formatted as
            // "{0} / N", where {0} is filled in later with the current step.
            int progressBarMax = m_checkResultList.Count;
            string exProcessingValue = "{0} / " + string.Format("{0}", progressBarMax);
            ProgressForm progDlg = new ProgressForm(rm.GetString("UI_ExportCalculationTitle"), exProcessingValue, progressBarMax);
            progDlg.HideAbortButton();
           

            // The seismic flag passed to the export is true only when both the instance and the
            // calculation are seismic.
            if (StressCalLogic.ExportCalculationExcel(m_CalModel, m_CalResult, m_checkResultList, objConfig, elementID, m_bSeismicSh && m_bSeismicCal, excelPath, progDlg, isExportExcel))
            {
                progDlg.Close();
                // Takes everything before the last backslash as the folder, so Explorer opens on
                // the folder that holds the saved file.
                var item = excelPath.Substring(0, excelPath.LastIndexOf("\\"));
                Process.Start("explorer.exe", "\"" + item + "\"");

            }
            else
            {
                progDlg.Close();
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_BOMWordExportFailed"), rm.GetString("UI_WaringTitle"));
            }
            if (SHTelemetrySettings.sTelemetryFlag != 0)
            {
                SHCommonLogic.SendSHTelemetry(SHTelemetryEventName.Calculate_Event_UI, new { mac_hash = SHTelemetrySettings.sMACHashCode, cmd_name = SHTelemetryCmdName.ExportBtn.ToString() });
            }
        }
        /// <summary>
        /// Returns a path that does not exist yet by appending "(n)" to the file name, counting up
        /// from 1. For example, if "Book.xls" and "Book(1).xls" both exist, the result is
        /// "Book(2).xls" in the same directory. A path that does not exist is returned unchanged.
        /// </summary>
        private string GetNewPathForDupes(string path)
        {
            string directory = System.IO.Path.GetDirectoryName(path);
            string filename = System.IO.Path.GetFileNameWithoutExtension(path);
            string ext = System.IO.Path.GetExtension(path);
            int i = 1;

            string newPath = path;

            while (System.IO.File.Exists(newPath))
            {
                string test = string.Format("{0}({1}){2}", filename, i, ext);
                newPath = System.IO.Path.Combine(directory, test);
                i++;
            }

            return newPath;
        }
        /// <summary>
        /// Excel export without dialogs for batch runs. It uses the same checks and book naming as
        /// ExportCommandExecute, writes into Selected_Path under a non-clashing name, and passes no
        /// progress dialog.
        /// </summary>
        public void BatchExportCommandExecute(string Selected_Path)
        {
            ResourceManager rm = SHCommonSettings.SHResourceManager;
            if (m_CalResult == null)
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_NoCalculationResult"), rm.GetString("UI_WaringTitle"));
                return;
            }

            if (m_checkResultList.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_NoCheckResult"), rm.GetString("UI_WaringTitle"));
                return;
            }

            object objConfig = GetCurrentCheckConfig();

            string instanceID = SHCommonLogic.GetInstanceRunningIndex(m_SHList[0]);
            string elementID0 = SHCommonLogic.GetInstanceElementID(m_SHList[0]);
            string elementID = elementID0;
            string bookName = "";
            string excelBookName = rm.GetString("CalculationBookFileName");
            bookName = excelBookName + "_S&H(" + elementID0 + ")";

            if (!string.IsNullOrEmpty(instanceID))
            {
                elementID = instanceID + "(" + elementID0 + ")";
                bookName = excelBookName + "_" + elementID;
            }
            
            // The folder and the file name are joined with a literal backslash, so Selected_Path
            // is expected without a trailing separator.
            string excelPath = Selected_Path + "\\" + bookName + ".xls";
            excelPath = GetNewPathForDupes(excelPath);
            if (excelPath == null)
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_EmptySelectedPath"), rm.GetString("UI_WaringTitle"));
                return;
            }

            if (!StressCalLogic.ExportCalculationExcel(m_CalModel, m_CalResult, m_checkResultList, objConfig, elementID, m_bSeismicSh && m_bSeismicCal, excelPath, null, true))
            {              
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_BOMExcelExportFailed"), rm.GetString("UI_WaringTitle"));
            }
            if (SHTelemetrySettings.sTelemetryFlag != 0)
            {
                SHCommonLogic.SendSHTelemetry(SHTelemetryEventName.Calculate_Event_UI, new { mac_hash = SHTelemetrySettings.sMACHashCode, cmd_name = SHTelemetryCmdName.ExportBtn.ToString() });
            }
        }
        /// <summary>
        /// Word counterpart of BatchExportCommandExecute. It writes a .docx file and passes false
        /// as the last export argument.
        /// </summary>
        public void BatchExportWordCommandExecute(string Selected_Path)
        {
            ResourceManager rm = SHCommonSettings.SHResourceManager;
            if (m_CalResult == null)
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_NoCalculationResult"), rm.GetString("UI_WaringTitle"));
                return;
            }

            if (m_checkResultList.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_NoCheckResult"), rm.GetString("UI_WaringTitle"));
                return;
            }

            object objConfig = GetCurrentCheckConfig();

            string instanceID = SHCommonLogic.GetInstanceRunningIndex(m_SHList[0]);
            string elementID0 = SHCommonLogic.GetInstanceElementID(m_SHList[0]);
            string elementID = elementID0;
            string bookName = "";
            string excelBookName = rm.GetString("CalculationBookFileName");
            bookName = excelBookName + "_S&H(" + elementID0 + ")";

            if (!string.IsNullOrEmpty(instanceID))
            {
                elementID = instanceID + "(" + elementID0 + ")";
                bookName = excelBookName + "_" + elementID;
            }

            string excelPath = Selected_Path + "\\" + bookName + ".docx";
            excelPath = GetNewPathForDupes(excelPath);
            if (excelPath == null)
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_EmptySelectedPath"), rm.GetString("UI_WaringTitle"));
                return;
            }

            if (!StressCalLogic.ExportCalculationExcel(m_CalModel, m_CalResult, m_checkResultList, objConfig, elementID, m_bSeismicSh && m_bSeismicCal, excelPath, null, false))
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_BOMExcelExportFailed"), rm.GetString("UI_WaringTitle"));
            }
            if (SHTelemetrySettings.sTelemetryFlag != 0)
            {
                SHCommonLogic.SendSHTelemetry(SHTelemetryEventName.Calculate_Event_UI, new { mac_hash = SHTelemetrySettings.sMACHashCode, cmd_name = SHTelemetryCmdName.ExportBtn.ToString() });
            }
        }
        #endregion
        #region Prop

        /// <summary>
        /// Uniform length entered by the user. UseUniformLengthCommandExecute stores it directly in
        /// the grid and multiplies it by 1000 for the load model.
        /// </summary>
        public Double BasicUniformLength
        {
            get { return m_BasicUniformLength; }
            set { m_BasicUniformLength = value; OnPropertyChanged("BasicUniformLength"); }
        }
       /// <summary>
       /// Resets each basic load row to its default length from the length history, then
       /// recalculates once after all rows. Rows with no history, and rows already at the rounded
       /// default, are skipped. For example, a default of 1500 sets the row space to 1.5, sets
       /// LoadSpace to 1500 and sets mass to unitMass × 1500 × factor × 0.001.
       /// </summary>
       public void UseActualLengthCommandExecute()
      {
            foreach (System.Data.DataRow row in m_loadBasicData.Rows)
            {
                // Each grid row refers back to its MEP load by parent index and to the basic load
                // inside it by type index. Both index straight into the model lists.
                int loadParentIndex = (int)row[TK.LOAD_BASIC_PARENT_NO];
                MEPLoad load = m_CalModel.m_mepLoadList[loadParentIndex];

                int basicIndex = (int)row[TK.MEP_BASIC_LOAD_Type];
                MEPBasicLoad basicLoad = load.m_loadList[basicIndex];

                double dDefaultLength = -1;
                if (!GetMepDefalutLengthByHistoryData(load.MepModelData.UniqueIdentify(), basicIndex, out dDefaultLength))
                {
                    continue;
                }

                double newLength = dDefaultLength;
                if (basicLoad.LoadSpace == Math.Round(newLength, 3))
                {
                    continue;
                }

                // The grid shows the length divided by 1000 and rounded to three places, while the
                // model keeps the unscaled value.
                row[TK.MEP_LOAD_SPACE] = Math.Round(newLength / 1000.0, 3);
                basicLoad.LoadSpace = newLength;
                basicLoad.LoadMass = load.loadUnitMass.GetUnitMass() * basicLoad.LoadSpace * basicLoad.LoadFactor * 0.001;
                row[TK.MEP_LOAD_MASS] = Math.Round(basicLoad.LoadMass, 3);

                double value = 0;
                string units = "";
                // The value cell is rewritten only when GetLoadValue succeeds. Otherwise the
                // previous text stays.
                if (basicLoad.GetLoadValue(load.LoadRange, ref value, ref units))
                {
                    row[TK.MEP_LOAD_VALUE] = Math.Round(value, 3) + units;
                }
                // Records the change in the length history for this load before moving to the next
                // row.
                SaveMepLengthHistoryData(loadParentIndex, load.MepModelData.UniqueIdentify(), basicIndex, false, true);
            }
            ReCalculateAndCheck();
        }
        /// <summary>
        /// Applies BasicUniformLength to every basic load row and then recalculates. A length of
        /// zero or less does nothing. For example, a uniform length of 2 writes 2 into each row and
        /// sets LoadSpace to 2000 wherever it differs.
        /// </summary>
        public void UseUniformLengthCommandExecute()
        {
            if (BasicUniformLength <= 0)
            {
                return;
            }

            foreach (System.Data.DataRow row in m_loadBasicData.Rows)
            {
                // The grid cell is overwritten on every row, even where the model already holds
                // the same length.
                row[TK.MEP_LOAD_SPACE] = m_BasicUniformLength;
                int loadParentIndex = (int)row[TK.LOAD_BASIC_PARENT_NO];
                MEPLoad load = m_CalModel.m_mepLoadList[loadParentIndex];

                int basicIndex = (int)row[TK.MEP_BASIC_LOAD_Type];
                MEPBasicLoad basicLoad = load.m_loadList[basicIndex];


                double newLength = m_BasicUniformLength;
                if (basicLoad.LoadSpace != Math.Round(newLength * 1000, 3))
                {
                    basicLoad.LoadSpace = newLength * 1000;

                    basicLoad.LoadMass = load.loadUnitMass.GetUnitMass() * basicLoad.LoadSpace * basicLoad.LoadFactor * 0.001;
                    row[TK.MEP_LOAD_MASS] = Math.Round(basicLoad.LoadMass, 3);

                    double value = 0;
                    string units = "";
                    if (basicLoad.GetLoadValue(load.LoadRange, ref value, ref units))
                    {
                        row[TK.MEP_LOAD_VALUE] = Math.Round(value, 3) + units;
                    }
                    SaveMepLengthHistoryData(loadParentIndex, load.MepModelData.UniqueIdentify(), basicIndex, false, true);
                }
            }
            ReCalculateAndCheck();
        }
        #endregion

        #region ModelSelectionCommand
        public ICommand ModelSelectionCommand
        {
            get { return m_ModelSelectionCommand; }
        }

        /// <summary>
        /// Checks the stored cloud token by requesting the user endpoint with a bearer header. It
        /// returns true only when the HTTP status is OK. An empty token, a missing response or any
        /// exception gives false.
        /// </summary>
        private bool VertifyColudUserID()
        {
            if (string.IsNullOrEmpty(SHCommonSettings.CloudTokenID))
            {
                return false;
            }
            try
            {
                WebClient webClient = new WebClient();
                webClient.Proxy = null;
                webClient.Headers.Add("Authorization", "Bearer " + SHCommonSettings.CloudTokenID);
                webClient.DownloadString("https://userinfo.cloud-account.example/api/User");

                // WebClient does not expose the status code, so the response is read from its
                // non-public m_WebResponse field by reflection. If that field is not present, the
                // method returns false.
                FieldInfo fieldInfo = webClient.GetType().GetField("m_WebResponse", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fieldInfo != null)
                {
                    HttpWebResponse httpWebResponse = fieldInfo.GetValue(webClient) as HttpWebResponse;
                    if (httpWebResponse != null && httpWebResponse.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }
        /// <summary>
        /// Writes the current cloud user name and token into the settings file. If access is
        /// denied, a warning naming the configuration path is shown; other exceptions from saving
        /// are not caught here.
        /// </summary>
        private void SaveUserInfo()
        {
            SHSettingsConfig cfg = SHSettingsLogic.ReadSettings(SHCommonSettings.SHConfigFileName());
            cfg.CloudUserName = SHCommonSettings.CloudUserName;
            cfg.CloudTokenID = SHCommonSettings.CloudTokenID;

            ResourceManager rm = SHCommonSettings.SHResourceManager;
            string msg = string.Format(rm.GetString("Warning_NoWriteAccess"), SHCommonSettings.SHConfigurationsPath);
            try
            {
                SHSettingsLogic.SaveSettings(cfg, true, true, SHCommonSettings.SHConfigFileName());
            }
            catch (UnauthorizedAccessException ex)
            {
                System.Windows.Forms.MessageBox.Show(msg, rm.GetString("UI_WaringTitle"));
            }

            catch (System.Security.SecurityException ex)
            {
                System.Windows.Forms.MessageBox.Show(msg, rm.GetString("UI_WaringTitle"));
            }
        }
        /// <summary>
        /// Shows the cloud login dialog owned by the calculation window. When the dialog does not
        /// return false, it stores the returned user and token, updates the title and login
        /// buttons, and persists them.
        /// </summary>
        private void LoginUi()
        {
            // The browser component licence is set before the login dialog is created.
            EoWebBrowserDeploymentLicense.SetLicense();

            DalneNexLogin cloudLogin = new DalneNexLogin();
            cloudLogin.Owner = m_installWnd;

            cloudLogin.ShowDialog();

            if (cloudLogin.DialogResult == false)
            {
                return;
            }

            SHCommonSettings.CloudUserName = cloudLogin.AuthUserName;
            SHCommonSettings.CloudTokenID = cloudLogin.AuthID;
            CalWindowTitle = GetCalWindowTitle();
            IsLogoutEnable = true;
            IsLoginEnable = false;
            OnPropertyChanged("CalWindowTitle");
            OnPropertyChanged("IsLogoutEnable");
            OnPropertyChanged("IsLoginEnable");

            SaveUserInfo();
        }
        public void OnLoginClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            LoginUi();
        }

        /// <summary>
        /// Applies a JSON cloud response to the model. First it changes element sections, then it
        /// writes through the base ApplyToModel. After that it updates board sizes, scales bolt
        /// layouts to match, updates bolt specs and counts, pushes the joints to the affected
        /// instances, and finally modifies the parameters of each affected instance once. A
        /// response that deserialises to null does nothing.
        /// </summary>
        public void CloudApplyToModel(string strSpecList)
        {
            CloudResponseToClient res = JsonConvert.DeserializeObject<CloudResponseToClient>(strSpecList);
            if (res == null)
            {
                return;
            }
            Dictionary<string, string> resElementList = res.ResponseElements;

            // Response elements are keyed by the 1-based position of the grid row as a string. The
            // first row is "1", the second "2", and so on.
            int eleIndex = 0;
            foreach (ElementGridData elementGrid in ElementGridDatas)
            {
                eleIndex++;

                string indexStr = eleIndex.ToString();
                if (!resElementList.ContainsKey(indexStr))
                {
                    continue;
                }

                string spec = resElementList[indexStr];

                if (elementGrid.NewSpecification == spec)
                {
                    continue;
                }

                SHInstance instance = null;

                SHSteel targetSteel = null;
                string eleNoString = elementGrid.NoString;
                if (elementGrid.BusiEle != null)
                {
                    instance = elementGrid.BusiEle.HostSH;
                    if (elementGrid.BusiEle.PartNoList != null)
                    {
                        // Looks for a steel with the requested specification first among the
                        // steels listed for instance ID plus part number, and stops at the first
                        // part that yields one.
                        foreach (int partNo in elementGrid.BusiEle.PartNoList)
                        {
                            string key = instance.InstanceID + partNo;
                            if (m_partNoStrToSteelList.ContainsKey(key))
                            {
                                foreach (SHSteel steel in m_partNoStrToSteelList[key])
                                {
                                    if (steel.SymbolData.Specification == spec)
                                    {
                                        targetSteel = steel;
                                        break;
                                    }
                                }
                            }
                            if (targetSteel != null)
                            {
                                break;
                            }
                        }
                    }

                    // Falls back to the steels listed for the grid row's number string when no
                    // part number produced a match.
                    if (m_eleGridNoStrToSteelList.ContainsKey(eleNoString) && targetSteel == null)
                    {
                        foreach (SHSteel steel in m_eleGridNoStrToSteelList[eleNoString])
                        {
                            if (steel.SymbolData.Specification == spec)
                            {
                                targetSteel = steel;
                                break;
                            }
                        }
                    }
                }
                // A specification with no matching steel leaves the element unchanged.
                if (targetSteel != null)
                {
                    if (elementGrid.BusiEle.SteelData.SymbolData.ID != targetSteel.SymbolData.ID)
                    {
                        elementGrid.BusiEle.SteelData = targetSteel;
                    }
                    elementGrid.NewSpecification = elementGrid.BusiEle.SteelData.SymbolData.Specification;
                }
            }
            ApplyToModel();
            m_applyToModelSHList.Clear();
            // Maps instance ID to instance so joints can be tied to instances in the current list.
            // Dictionary.Add throws if two instances share an ID.
            Dictionary<string, SHInstance> dictSH = new Dictionary<string, SHInstance>();
            foreach (SHInstance shInstance in m_SHList)
            {
                dictSH.Add(shInstance.InstanceID, shInstance);
            }
            
            foreach (KeyValuePair<string, CloudResponseBoard> boardRes in res.ResponseBoards)
            {
                // Board and bolt keys are the instance ID and part ID concatenated as text,
                // matching the keys of the root board and bolt dictionaries.
                string key = boardRes.Value.InstanceId + boardRes.Value.boardPartId;
                if (m_dictRootBoardInfomation.ContainsKey(key))
                {
                    double dRateLength = 1.0;
                    double dRateWidth = 1.0;

                    // Scale ratios are taken against the old board size before it is overwritten
                    // below, so the order here matters. A new size of 0.001 or less keeps the
                    // ratio at 1. For example, a length going from 200 to 300 gives 1.5.
                    if (boardRes.Value.dBoardLength > 0.001)
                    {
                        dRateLength = Math.Abs(boardRes.Value.dBoardLength) / m_dictRootBoardInfomation[key].dLength;
                    }
                    if (boardRes.Value.dBoardWidth > 0.001)
                    {
                        dRateWidth = Math.Abs(boardRes.Value.dBoardWidth) / m_dictRootBoardInfomation[key].dWidth;
                    }

                    m_dictRootBoardInfomation[key].dLength = boardRes.Value.dBoardLength;
                    m_dictRootBoardInfomation[key].dHeight = boardRes.Value.dBoardHeight;
                    m_dictRootBoardInfomation[key].dWidth = boardRes.Value.dBoardWidth;
                    if (m_dictBoardBolts.ContainsKey(key))
                    {
                        // Bolt layouts are rescaled only when a ratio differs from 1 by more than
                        // 0.001. Margins and spacings along the length are multiplied by the
                        // length ratio, and those along the width by the width ratio. With a ratio
                        // of 1.5, a left margin of 20 becomes 30.
                        if (Math.Abs(dRateLength - 1) > 0.001 || Math.Abs(dRateWidth - 1) > 0.001)
                        {
                            foreach (string boltKey in m_dictBoardBolts[key])
                            {
                                if (m_dictRootBoltInfomation.ContainsKey(boltKey))
                                {
                                    JointLayout jointLayout = m_dictRootBoltInfomation[boltKey].jointLayout;
                                    m_dictRootBoltInfomation[boltKey].jointLayout.dLeftMargin = jointLayout.dLeftMargin  * dRateLength;
                                    m_dictRootBoltInfomation[boltKey].jointLayout.iColDis = jointLayout.iColDis  * dRateLength;
                                    m_dictRootBoltInfomation[boltKey].jointLayout.dTopMargin = jointLayout.dTopMargin * dRateWidth ;
                                    m_dictRootBoltInfomation[boltKey].jointLayout.iRowDis = jointLayout.iRowDis *  dRateWidth;
                                }
                            }
                        }
                    }
                }
            }

            foreach (KeyValuePair<string, CloudResponseBolt> boltRes in res.ResponseBolts)
            {
                string key = boltRes.Value.InstanceId + boltRes.Value.boltPartId;
                if (m_dictRootBoltInfomation.ContainsKey(key))
                {
                    m_dictRootBoltInfomation[key].strBoltSpec = boltRes.Value.NewSpecification;
                    m_dictRootBoltInfomation[key].iBoltNum = boltRes.Value.BoltNum;
                }
            }


            // Walks every calculation node that has a joint in one of the current instances. It
            // swaps in the updated root board and bolt entries where they exist, and skips joints
            // that have neither.
            foreach(KeyValuePair<int, NodeData> kv in m_CalModel.m_nodeList)
            {
                JointData joint = kv.Value.jointPoint;
                if (joint == null)
                {
                    continue;
                }

                string instanceId = joint.instanceId;
                if (!dictSH.ContainsKey(instanceId))
                {
                    continue;
                }

                JointBoard board = joint.jointBoard;
                JointBolt bolt = joint.jointBolt;

                if (board != null)
                {
                    string key = instanceId + joint.jointBoard.boardPartId;
                    if (m_dictRootBoardInfomation.ContainsKey(key))
                    {
                        board = m_dictRootBoardInfomation[key];
                    }
                }
                if (bolt != null)
                {
                    string key = instanceId + joint.jointBolt.BoltPartId;
                    if (m_dictRootBoltInfomation.ContainsKey(key))
                    {
                        bolt = m_dictRootBoltInfomation[key];
                    }
                }

                if (board == null && bolt == null)
                {
                    continue;
                }
                // Each instance is recorded once, so ModifySHParameters below runs once per
                // touched instance however many of its joints changed.
                if (!m_applyToModelSHList.Contains(dictSH[instanceId]))
                {
                    m_applyToModelSHList.Add(dictSH[instanceId]);
                }
                JointUtil.UpdateJointInfo(dictSH[instanceId], joint.rootPoint, board, bolt);
            }

            foreach(SHInstance sh in m_applyToModelSHList)
            {
                SHInstallLogic.ModifySHParameters(sh);
            }
        }
        
        /// <summary>
        /// Automatic section selection. Elements parallel or opposite to any support direction get
        /// zero rigidity at both ends; all others get RigidValue. StressCalLogic.ModelSelection
        /// then picks one specification per section group, and the matching steel from that group's
        /// candidates is assigned to every element in the group. Afterwards the grid is synced, the
        /// model is recalculated and telemetry is sent.
        /// </summary>
        public void ModelSelectionCommandExecute()
        {
            ResourceManager rm = SHCommonSettings.SHResourceManager;
            XMLCheckConfig cfg = GetCurrentCheckConfig() as XMLCheckConfig;
            double rigid = RigidValue;
            foreach (KeyValuePair<int, CalModelElement> element in m_CalModel.m_calElements)
            {
                BrabeRex.Vector3D elementDir = StressCalLogic.GetElementDir(element.Value.BusiEle.StartNode.NodePos, element.Value.BusiEle.EndNode.NodePos);
                bool found = false;
                foreach(BrabeRex.Vector3D dir in m_supportDirList)
                {
                    // Directions count as matching within a tolerance of 0.001, in either sense,
                    // so a support along +X also matches an element along −X.
                    if (SHGeometryUitl.IsParallel(dir, elementDir, 0.001) ||
                        SHGeometryUitl.IsOpposite(dir, elementDir, 0.001))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                        element.Value.StartRigidValue = rigid;
                        element.Value.EndRigidValue = rigid;
                }
                else
                {
                        element.Value.StartRigidValue = 0;
                        element.Value.EndRigidValue = 0;
                }
            }

            // The window shows the busy cursor while selection runs and is set back to the arrow
            // cursor afterwards, also on the failure path.
            System.Windows.Input.Cursor hisCursor = System.Windows.Input.Cursors.Arrow;
            if (m_installWnd != null)
            {
                m_installWnd.Cursor = m_BusyCursor;
            }

            try
            {
                List<string> strArray = null;
                strArray = StressCalLogic.ModelSelection(m_CalModel, m_MaterialData, cfg, m_AvailableSectDblList, m_idxAvailbleSectList);

                // A null result means selection failed. The method warns and returns without
                // recalculating.
                if (strArray == null)
                {
                    if (m_installWnd != null && hisCursor != null)
                    {
                        m_installWnd.Cursor = hisCursor;
                    }

                    System.Windows.Forms.MessageBox.Show(rm.GetString("UI_SelectionFail"), rm.GetString("UI_WaringTitle"));
                    return ;
                }

                // Position i of strArray is the specification chosen for candidate group i, and
                // m_AvailableSectDblList[i] holds that group's steels. A specification not found
                // in its group is skipped.
                int curSteelNum = -1;
                foreach (string _steelSpecName in strArray)
                {
                    curSteelNum++;
                    SHSteel _steel = null;
                    foreach (SHSteel _tempsteel in m_AvailableSectDblList[curSteelNum])
                    {
                        if (_tempsteel.SymbolData.Specification.Equals(_steelSpecName))
                        {
                            _steel = _tempsteel;
                            break;
                        }
                    }

                    if(_steel == null)
                    {
                        continue;
                    }
                    // m_idxAvailbleSectList gives each element's group by its position in the
                    // m_calElements enumeration. For example, groups [0,1,0] with choices
                    // ["A","B"] give steel A to the first and third elements and steel B to the
                    // second.
                    int idxEle = -1;
                    foreach (KeyValuePair<int, CalModelElement> elementPair in m_CalModel.m_calElements)
                    {

                        CalModelElement ele = elementPair.Value;
                        idxEle++;
                        if (m_idxAvailbleSectList[idxEle] != curSteelNum)
                        {
                            continue;
                        }
                        if (ele.BusiEle.SteelData.SymbolData.ID != _steel.SymbolData.ID)
                        {
                            ele.BusiEle.SteelData = _steel;
                        }
                    }

                    // Copies each element's current specification into its grid row, so the
                    // displayed new specification follows the assignment just made.
                    foreach (ElementGridData elementGridData in ElementGridDatas)
                    {
                        if (elementGridData.NewSpecification != elementGridData.BusiEle.SteelData.SymbolData.Specification)
                        {
                            elementGridData.NewSpecification = elementGridData.BusiEle.SteelData.SymbolData.Specification;
                        }
                    }
                }
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_SelectionSuccess"), rm.GetString("UI_WaringTitle"));
            }
            finally
            {
            }

            if (m_installWnd != null && hisCursor != null)
            {
                m_installWnd.Cursor = hisCursor;
            }
            // Recalculates with the new sections and rigidities so the results and checks reflect
            // the selection.
            ReCalculateAndCheck();

            if (SHTelemetrySettings.sTelemetryFlag != 0)
            {
                SHCommonLogic.SendSHTelemetry(SHTelemetryEventName.Calculate_Event_UI, new { mac_hash = SHTelemetrySettings.sMACHashCode, cmd_name = SHTelemetryCmdName.SpecificationOptimitionBtn.ToString(), manufacturer_code = GetManufacturerCode() });
            }
        }
        public bool CanModelSelectionCommand()
        {
            return m_bCanModelSelection;
        }
        #endregion
        #region CommandAction
        /// <summary>
        /// Closes the calculation window with a false dialog result. This does nothing if the
        /// loaded window was not captured.
        /// </summary>
        public void OnCancelClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_installWnd != null)
            {
                m_installWnd.DialogResult = false;
                m_installWnd.Close();
            }
        }
        #endregion

    }
}
