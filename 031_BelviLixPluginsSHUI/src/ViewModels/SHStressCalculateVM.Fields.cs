using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using BrabeRex;
using QuanoZo;
using ZalveZo;
using XMLCheckConfig = QuanoZo.XMLCheckConfig;
using Verification;
using BelviLix.Plugins.SH.UI.Views;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// The stress calculation view model's state, its bound properties and its start: the supports
    /// calculated, the calculation model and result, the load and check tables the grids show, the
    /// material and section choices, and the commands.
    /// </summary>
    internal partial class SHStressCalculateVM
    {
        #region state
        private List<SHInstance> m_SHList;
        private SHStressCalculate m_stressCalUI;
        private Window m_installWnd;
        private Window m_lenCoeffiWnd;
        private Cursor m_BusyCursor = Cursors.Wait;

        private CalculationModel m_CalModel;
        private CalculationResult m_CalResult;
        private MechanicalProperty m_MaterialData;
        private XMLCheckMaterialConfig m_MaterialCofigList;
        private Dictionary<int, XMLElemCheckResult> m_checkResultList;
        private Dictionary<SHCheckStandard, object> m_CheckConfigList = new Dictionary<SHCheckStandard, object>();
        private SHCheckStandard m_curCheckStandard;
        private bool m_bClcLenCoeffi;
        private bool m_bSeismicCal;
        private bool m_bSeismicSh;
        private double m_SeismicFactor;
        private double m_HorizLoadFactor;
        private double m_RigidValue;
        private List<Vector3D> m_supportDirList = new List<Vector3D>();

        private CGeometryModel m_CalModelGeo;
        private CGeometryModel m_CalCoordinateModelGeo;

        private DataSet m_LoadDataSet;
        private DataTable m_mepLoadData;
        private DataTable m_loadBasicData;
        private DataTable m_loadDetaildata;
        private DataView m_LoadBasicView;
        private DataRowView m_selectedRow;
        private DataRowView m_SelectedLoadBasicRow;
        private DataRowView m_selectedLoadDetailRow;
        private string m_curSelectedColumn;
        private string m_curSelectedBasicColumn;
        private bool m_mepLoadDetailDataChanged;
        private bool m_bCanCheck = true;
        private double m_BasicUniformLength;

        private DataSet m_CheckDataSet;
        private DataTable m_shCheckData;
        private DataTable m_shCheckDetailData;
        private DataView m_CheckDataView;
        private int m_shIsSatisfied = -1;
        private bool m_CanExportFlag;
        private bool m_bCanModelSelection;

        /// <summary>Materials offered per MEP type and per load-detail kind, by their unique ids.</summary>
        private Dictionary<string, ObservableCollection<MaterialProperty>> m_dicMepTypeToMaterail = new Dictionary<string, ObservableCollection<MaterialProperty>>();
        private Dictionary<string, ObservableCollection<MaterialProperty>> m_dicDetailTypeToMaterail = new Dictionary<string, ObservableCollection<MaterialProperty>>();
        private Dictionary<string, List<string>> m_dicMepTypeToUniqueIDs = new Dictionary<string, List<string>>();
        private ObservableCollection<MaterialProperty> m_MaterialDataList;
        public static Dictionary<string, MaterialProperty> m_dicUniqueIDToMaterial = new Dictionary<string, MaterialProperty>();
        public static Dictionary<int, bool> m_loadUnitFlags = new Dictionary<int, bool>();
        public static Dictionary<int, bool> m_loadUnitReadOnlyFlags = new Dictionary<int, bool>();

        /// <summary>Sections offered per support part ("instance id" + part number) and per element grid row, and the rows' choices.</summary>
        private Dictionary<string, List<SHSteel>> m_partNoStrToSteelList = new Dictionary<string, List<SHSteel>>();
        private Dictionary<string, List<SHSteel>> m_eleGridNoStrToSteelList = new Dictionary<string, List<SHSteel>>();
        private List<List<SHSteel>> m_AvailableSectDblList = new List<List<SHSteel>>();
        private List<int> m_idxAvailbleSectList = new List<int>();
        private Dictionary<ElementData, string> m_calEleToEleGrid = new Dictionary<ElementData, string>();
        private ObservableCollection<ElementGridData> m_eleGridDatas = new ObservableCollection<ElementGridData>();
        private ObservableCollection<LengthCoefficientlItem> m_LenCoeffiItems;

        /// <summary>The root boards and bolts of the supports, by key, as the plates were sized before the check.</summary>
        private Dictionary<string, JointBoard> m_dictRootBoardInfomation = new Dictionary<string, JointBoard>();
        private Dictionary<string, JointBolt> m_dictRootBoltInfomation = new Dictionary<string, JointBolt>();
        private Dictionary<string, List<string>> m_dictBoardBolts = new Dictionary<string, List<string>>();

        private List<SHInstance> m_applyToModelSHList = new List<SHInstance>();

        private RelayCommand m_DiagramsCommand;
        private RelayCommand m_ExportCommand;
        private RelayCommand m_ExportWordCommand;
        private RelayCommand m_ActualCommand;
        private RelayCommand m_UniformCommand;
        private RelayCommand m_ModelSelectionCommand;

        /// <summary>The cloud calculation server (a placeholder .example host, as the other cloud addresses).</summary>
        private string serverAddress = "https://calculation.cloud.example/";

        [DllImport("user32.dll")]
        private static extern bool SetCursorPos(int x, int y);

        [DllImport("user32.dll")]
        private static extern void mouse_event(int dwFlags, int dx, int dy, int cButtons, IntPtr dwExtraInfo);
        #endregion

        /// <summary>
        /// Takes the supports of one calculation group, builds their calculation model and loads,
        /// and calculates and checks them at once.
        /// </summary>
        public SHStressCalculateVM(List<SHInstance> shList, SHStressCalculate view = null, bool inBatchCalCommand = false)
        {
            m_SHList = shList ?? new List<SHInstance>();
            m_stressCalUI = view;
            InBatchCalCommand = inBatchCalCommand;
            m_DiagramsCommand = new RelayCommand(ExecuteDiagrams, CanExecuteDiagrams);
            m_ExportCommand = new RelayCommand(ExecuteExportWithFlag, CanExecuteExportWithFlag);
            m_ExportWordCommand = new RelayCommand(ExecuteExportWithoutFlag, CanExecuteExportWithoutFlag);
            m_ActualCommand = new RelayCommand(p => UseActualLengthCommandExecute());
            m_UniformCommand = new RelayCommand(p => UseUniformLengthCommandExecute());
            m_ModelSelectionCommand = new RelayCommand(ExecuteModelSelection, p => CanModelSelectionCommand());

            m_curCheckStandard = (SHCheckStandard)SHCommonSettings.CurrentCheckCode;
            m_MaterialCofigList = XMLCheckMaterialConfig.Deserialize();
            UpdateMechanicalProperty();
            // The factors come from the current code's configuration, as after the code settings.
            XMLCheckConfig checkConfig = GetCurrentCheckConfig() as XMLCheckConfig;
            if (checkConfig != null)
            {
                m_RigidValue = checkConfig.RigidValue;
                m_HorizLoadFactor = checkConfig.FrictionCoeff;
                m_SeismicFactor = checkConfig.GetSeismicFactor();
            }
            m_bSeismicCal = SHCommonSettings.SeismicCalculate;
            m_bSeismicSh = m_SHList.Exists(sh => sh.FamilyData.InstallMode == SHInstallMode.AntiSeismic);
            List<ElementData> elements = new List<ElementData>();
            new CalBusinessModel(m_SHList).GetBusinessModel(ref elements);
            SHGenMepLoad genMepLoad = new SHGenMepLoad(m_SHList, m_HorizLoadFactor, m_bSeismicCal, m_SeismicFactor);
            m_CalModel = StressCalLogic.GetCalculationModel(m_SHList, elements, genMepLoad.GetMepLoads());
            m_bCanModelSelection = m_CalModel != null;
            InitSupportDirList();
            InitializeCheckTable();
            InitializeMEPLoadDatas();
            InitElementGridData();
            ReCalculateAndCheck();
            CalWindowTitle = GetCalWindowTitle();
        }

        #region bound properties
        public List<SHInstance> ApplyToModelSHList => m_applyToModelSHList;

        public CalculateSHTelemetryInfo TelemetryInfo { get; } = new CalculateSHTelemetryInfo();

        /// <summary>Whether the group is calculated by the batch command (no history is written back from it).</summary>
        public bool InBatchCalCommand { get; set; }

        public bool IsApplytoModelBtnClicked { get; set; }

        public bool IsApplyToModelEnable => CanApplyToModelCommand();

        /// <summary>Whether the supports' manufacturer allows the check (a manufacturer not listed does).</summary>
        public bool IsSupportCheck
        {
            get
            {
                SHManufacturer manufacturer = null;
                return m_SHList.Count == 0 || SHCommonSettings.ManuCodeToManufacturerData == null
                    || !SHCommonSettings.ManuCodeToManufacturerData.TryGetValue(m_SHList[0].FamilyData.ManufacturerCode, out manufacturer)
                    || manufacturer.IsSupportCheck;
            }
        }

        public bool MepLoadCheckFlag { get; set; } = true;

        public bool CanExportFlag => m_CanExportFlag;

        public bool IsLoginEnable { get; set; } = true;

        public bool IsLogoutEnable { get; set; }

        public string CalWindowTitle { get; set; }

        public double RigidValue
        {
            get { return m_RigidValue; }
            set { m_RigidValue = value; OnPropertyChanged("RigidValue"); }
        }

        /// <summary>1 when every check passed, 0 when one failed, -1 before a check.</summary>
        public int SHIsSatisfied
        {
            get { return m_shIsSatisfied; }
            set { m_shIsSatisfied = value; OnPropertyChanged("SHIsSatisfied"); }
        }

        public double CheckResultPercent { get; set; }

        public DataSet LoadDataSet { get; set; }

        public DataView MepLoadView { get; set; }

        public DataRowView SelectedLoadDataRow { get; set; }

        public DataView LoadBasicView
        {
            get { return m_LoadBasicView; }
            set { m_LoadBasicView = value; }
        }

        public DataSet CheckDataSet { get; set; }

        public DataView CheckDataView
        {
            get { return m_CheckDataView; }
            set { m_CheckDataView = value; }
        }


        /// <summary>Called after a load change asks the pipes' data to be read again before recalculating.</summary>
        public Action SyncPipeLineInfosToRecal { get; set; }

        /// <summary>Called each time the calculation result changes.</summary>
        public Action RecalUpdateCalResult { get; set; }
        #endregion

        /// <summary>"Stress calculation - family name", or the plain title with no support.</summary>
        public string GetCalWindowTitle()
        {
            string title = SHCommonSettings.SHResourceManager?.GetString("UI_StressCalculateTitle") ?? "";
            return m_SHList.Count > 0 ? title + " - " + m_SHList[0].GetFamilyName() : title;
        }

        /// <summary>Whether every load row has a unit mass, length and factor the calculation can use.</summary>
        private bool CheckUserMepLoad()
        {
            if (m_mepLoadData == null)
                return true;
            foreach (DataRow row in m_mepLoadData.Rows)
            {
                if (row[TK.MEP_LOAD_UNIT_MASS] is double mass && mass < 0)
                    return false;
            }
            return true;
        }

        /// <summary>Opens the detail rows of the load row being edited, the others closed.</summary>
        private void UpdateMepLoadDetailExpand()
        {
            if (m_stressCalUI == null)
                return;
            ExpandOneItem(Xceed.Wpf.DataGrid.DataGridControl.GetDataGridContext(m_stressCalUI.MepLoadGrid), m_mepLoadIndex);
        }

        /// <summary>
        /// Sends the group's calculation model to the cloud calculation server as JSON and gives the
        /// model id it answers with; null when the upload fails.
        /// </summary>
        public string UploadModelToCloud()
        {
            if (m_CalModel == null)
                return null;
            var model = new CloudData.CloudCalculationModel(m_CalModel, GetCalWindowTitle(), m_bSeismicSh && m_bSeismicCal,
                new Dictionary<string, string>(), null, IsSupportCheck, CanApplyToModelCommand(), IsSupportCheck);
            try
            {
                System.Net.WebClient client = new System.Net.WebClient();
                client.Headers[System.Net.HttpRequestHeader.ContentType] = "application/json";
                client.Headers.Add("Authorization", "Bearer " + SHCommonSettings.CloudTokenID);
                return client.UploadString(serverAddress + "api/model/upload", Newtonsoft.Json.JsonConvert.SerializeObject(model)).Trim('"');
            }
            catch (System.Net.WebException)
            {
                return null;
            }
        }
    }
}
