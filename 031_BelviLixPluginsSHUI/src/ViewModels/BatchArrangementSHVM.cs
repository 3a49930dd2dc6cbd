/*
 * Backs a batch-arrangement window for support/hanger instances that sets spacing rules for three
 * categories (duct, pipe and cable tray), one tab and one SHBatchArrangeData object each. Saved
 * settings are loaded from XML at construction and written back when an install runs. The spacing
 * table read through SHCommonLogic fills the support-system and material pick lists shown for the
 * current tab. The user picks a template instance (ModelSelecting), which is checked, previewed in
 * 3D and copied once for each position that SHEditLogic returns. m_installWnd is set only in
 * Window_Loaded, and the dialogs, picking and closing all depend on it. The OK command runs
 * GetArrangementData and OnInstallSHInstance, leaving three index-aligned result lists (instances,
 * MEP data, insert points) for the caller to read.
 */
using BelviLix.Plugins.SH.UI.Views;
using ZalveZo;
using BrabeRex;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using static RenroTix.SHGeometryUitl;
using static ZalveZo.SHInstallLogic;
using BeldeNia;
using Qdraw;
using BelviLix.Plugins.SH.UI.XmlSerialization;
using System.Windows.Forms;
using System.Collections.ObjectModel;
namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// View model bound to the BatchArrangementSH window; the caller constructs it, supplies the
    /// pipe endpoints through SetPointAndPipe and shows it through showUI.
    /// </summary>
    class BatchArrangementSHVM : CBaseViewModel
    {
        /// <summary>
        /// Created lazily by showUI and reused on later calls, so a second showUI shows the same
        /// window again rather than building a new one.
        /// </summary>
        BatchArrangementSH m_view = null;
        IntPtr m_hwnd;
        /// <summary>
        /// Window that raised Loaded; it owns the child dialogs, is hidden and shown again during
        /// picking, and is closed by the OK and Cancel commands.
        /// </summary>
        Window m_installWnd;
        /// <summary>
        /// Template instance chosen by the user; CanOk needs it non-null, and every installed
        /// instance is copied from it.
        /// </summary>
        SHInstance m_shSelected = null;
        /// <summary>
        /// Preview model exposed as CalcuationModel; InitialGeometry replaces the object and raises
        /// the change itself.
        /// </summary>
        CGeometryModel m_CalModelGeo = new CGeometryModel();

        private RelayCommand m_SelSHCommand = null;
        private RelayCommand m_OtherSetCommand = null;
        private RelayCommand m_OkCodeCommand = null;
        private RelayCommand m_CancelCodeCommand = null;
        private RelayCommand m_EditSpaceDuct = null;
        private RelayCommand m_EditSpacePipe = null;
        private RelayCommand m_EditSpaceCabletray = null;

        /// <summary>
        /// Start pipe and point, set by SetPointAndPipe; GetSystemType reads the pipe's system
        /// type, and GetArrangementData passes both to the position search.
        /// </summary>
        private MEPModelData m_pipedata;
        private Point3D m_outPipePt;
        /// <summary>
        /// End pipe and point, used only for the branch way (m_iSelectedWay 2) to seed
        /// m_PostionToMEPIds.
        /// </summary>
        private MEPModelData m_pipedataEnd;
        private Point3D m_outPipePtEnd;

        public List<SHInstance> m_InstalledSHInstance;          //最终安装的吊架实例集合 界面最终确定安装的单架
        public List<MEPDataList> m_AllMEPDataList;              //对应安装的所有的管线 界面最终确定安装的单架依附管线
        /// <summary>
        /// Insert point for each installed instance; entry i pairs with entry i of the two lists
        /// above.
        /// </summary>
        public List<Point3D> m_AllInsertPoint; 

        /// <summary>
        /// Mirror the fixed-spacing radio buttons for each category; GetArrangementData passes them
        /// to SetIsFixedSpace.
        /// </summary>
        public bool m_IsFixedSpaceDuct;
        public bool m_IsFixedSpacePipe;
        public bool m_IsFixedSpaceCabletray;
        
        /// <summary>
        /// Set through IsSelectedBranch and IsSelectedRange, whose setters also update
        /// m_iSelectedWay.
        /// </summary>
        public bool m_IsSelectedBranch;
        public bool m_IsSelectedRange;

        public int m_iSelectedWay;          //0为整体，1为单管，2为支管
        public MEPSystem m_SysType;
        /// <summary>
        /// Status code from GetArrangementData; 2 means no template instance was selected, and any
        /// other value comes from SHEditLogic.
        /// </summary>
        public int m_iOutType;

        /// <summary>
        /// Last settings read from or written to the XML store; null until a read succeeds or
        /// saveUItoXml creates one.
        /// </summary>
        private BatchArrangementUIXml m_uiXml;

        /// <summary>
        /// Zero-based tab index; adding one gives the outer key of m_SHSpacingDict and the
        /// MEPSystem code the lists are routed by.
        /// </summary>
        private int m_tabIndex = 0;
        /// <summary>
        /// Defaults given to each category's data object in InitialDlgDatas before saved XML values
        /// can overwrite them.
        /// </summary>
        double m_dFixedDistance = 2000;        //定距间距
        double m_dDisToPipeStart = 200;        //与管Start点间距
        double m_dLengthDevAccess = 300;       //设备接口长度
        double m_dLengthPipeFitting = 300;     //管件长度
        double m_dLengthStartEnd = 200;       //与支管约束点两端间距
        double m_dLengthConnecter = 200;       // 连接件长度

        /// <summary>
        /// Values edited in the OtherSetting dialog; they are pushed into each category's data
        /// through SetSettingData and saved by saveUItoXml.
        /// </summary>
        double m_dDuctLength = 300;
        double m_dPipeLength = 300;
        double m_dCabletrayLength = 300;
        double m_dDuctWidth = 100;
        double m_dPipeDn = 50;
        double m_dCabletrayWidth = 100;
        double m_dDuctAcceWidth = 1250;
        double m_dCabletrayAcceWidth = 200;
        double m_dPipeAcceWidth = 800;

        /// <summary>
        /// Ignore option edited in OtherSetting and saved to XML; it is exposed read-only through
        /// IsIgnoreSelected.
        /// </summary>
        bool m_isIgnore = true;
 
        /// <summary>
        /// These initial objects are replaced in InitialDlgDatas, so the objects that reach the UI
        /// and the XML are the ones created there.
        /// </summary>
        SHBatchArrangeData m_dtBathcArrangeDuct = new SHBatchArrangeData();
        SHBatchArrangeData m_dtBathcArrangePipe = new SHBatchArrangeData();
        SHBatchArrangeData m_dtBathcArrangeCabletray = new SHBatchArrangeData();

        /// <summary>
        /// Radio state for spacing by scheme (from the spacing table) versus fixed spacing; each
        /// pair of scheme and fixed flags should hold opposite values.
        /// </summary>
        public bool m_IsSpaceSchemeCabletray = true;
        public bool m_IsSpaceSchemePipe = true;
        public bool m_IsSpaceSchemeDuct = true;
        /// <summary>
        /// Selection-way radio flags; only a setter receiving true changes m_iSelectedWay, so
        /// clearing one flag leaves the way unchanged.
        /// </summary>
        public bool m_IsSelectedNetwork = true;
        /// <summary>
        /// Maps each insert point to the pipe it attaches to; OnInstallSHInstance creates one
        /// instance for each entry after GetArrangementData has run.
        /// </summary>
        Dictionary<Point3D, MEPModelData> m_PostionToMEPIds = new Dictionary<Point3D, MEPModelData>();
        /// <summary>
        /// Spacing table keyed by category code (tab index + 1 / MEPSystem value), then
        /// support-system id, then material id; each innermost list gives the names shown in the
        /// pick lists from its first element.
        /// </summary>
        public Dictionary<int, Dictionary<int, Dictionary<int, List<SHSupportSpacing>>>> m_SHSpacingDict
                = new Dictionary<int, Dictionary<int, Dictionary<int, List<SHSupportSpacing>>>>();

        /// <summary>
        /// Pick-list sources and selections for each category; the selected-system setters rebuild
        /// the matching material list.
        /// </summary>
        private ObservableCollection<SupportSystem> m_ductSupportSystem;
        private SupportSystem m_ductSelectedSystem;

        private ObservableCollection<SupportMaterial> m_ductSupportMaterial;
        private SupportMaterial m_ductSelectedMaterial;

        private ObservableCollection<SupportSystem> m_pipeSupportSystem;
        private SupportSystem m_pipeSelectedSystem;

        private ObservableCollection<SupportMaterial> m_pipeSupportMaterial;
        private SupportMaterial m_pipeSelectedMaterial;

        private ObservableCollection<SupportSystem> m_cableSupportSystem;
        private SupportSystem m_cableSelectedSystem;

        private ObservableCollection<SupportMaterial> m_cableSupportMaterial;
        private SupportMaterial m_cableSelectedMaterial;
        /// <summary>
        /// Current support system and material ids per category; -1 means none chosen yet, which
        /// makes the list code fall back to the first entry.
        /// </summary>
        public int m_ductCurSystem = -1;
        public int m_ductCurMaterial = -1;
        public int m_pipeCurSystem = -1;
        public int m_pipeCurMaterial = -1;
        public int m_cableCurSystem = -1;
        public int m_cableCurMaterial = -1;

        /// <summary>
        /// The order of these calls matters: the data objects must exist before XML values are
        /// copied into them, and the radios must read m_IsFixedSpace after that copy.
        /// </summary>
        public BatchArrangementSHVM(MEPModelData pipedata, Point3D outPipePt)
        {
            // Builds the three category data objects from the field defaults; the current system
            // and material ids are still -1 here.
            InitialDlgDatas();
            // m_pipedata has not been set yet at this point, so m_SysType comes out as MEPOTHER
            // until GetArrangementData calls this again.
            GetSystemType();
            // Overwrites the defaults with saved values and may restore the system and material
            // ids that the pick lists then look for.
            initDataFromXml();

            // Derives the radio and enable flags from the loaded m_IsFixedSpace values without
            // raising change events, since the view is not bound yet.
            InitialRadios();
            m_SelSHCommand = new RelayCommand(param => this.ModelSelecting());
            m_OtherSetCommand = new RelayCommand(param => this.OtherSetting());
            // The OK command is enabled only once a template instance is selected (CanOk).
            m_OkCodeCommand = new RelayCommand(param => this.CalculateAllSH(),
                                            param => this.CanOk());
            m_CancelCodeCommand = new RelayCommand(param => this.OnCancel());
            m_EditSpaceDuct = new RelayCommand(param => this.EditSpaceDuct());
            m_EditSpacePipe = new RelayCommand(param => this.EditSpacePipe());
            m_EditSpaceCabletray = new RelayCommand(param => this.EditSchemeCabletray());

            // The collections must exist before initialSHSpacingDatas runs, because the list
            // builder clears and fills them.
            m_ductSupportSystem = new ObservableCollection<SupportSystem>();
            m_ductSupportMaterial = new ObservableCollection<SupportMaterial>();

            m_pipeSupportSystem = new ObservableCollection<SupportSystem>();
            m_pipeSupportMaterial = new ObservableCollection<SupportMaterial>();

            m_cableSupportSystem = new ObservableCollection<SupportSystem>();
            m_cableSupportMaterial = new ObservableCollection<SupportMaterial>();
            // Loads the spacing table if needed and fills the pick lists for tab 0.
            initialSHSpacingDatas();
        }


        /// <summary>
        /// Restores saved settings; when the XML read yields null, every default set by
        /// InitialDlgDatas stays in place.
        /// </summary>
        private void initDataFromXml()
        {
            m_uiXml = BatchArrangementXmlUtility.ReadXml();
     
            if (m_uiXml != null)
            {
                CopyTwoData(m_uiXml.m_dtDuct, m_dtBathcArrangeDuct);
                CopyTwoData(m_uiXml.m_dtPipe, m_dtBathcArrangePipe);
                CopyTwoData(m_uiXml.m_dtCabletray, m_dtBathcArrangeCabletray);           

                // The scalar fields are refreshed from the data objects so that OtherSetting and a
                // later save start from the loaded values.
                m_isIgnore = m_uiXml.m_isIgnore;
                m_dDuctWidth = m_dtBathcArrangeDuct.m_dWidth;
                m_dDuctLength = m_dtBathcArrangeDuct.m_dLength;
                m_dDuctAcceWidth = m_dtBathcArrangeDuct.m_dAcceWidth;

                m_dPipeDn = m_dtBathcArrangePipe.m_dWidth;
                m_dPipeLength = m_dtBathcArrangePipe.m_dLength;
                m_dPipeAcceWidth = m_dtBathcArrangePipe.m_dAcceWidth;

                m_dCabletrayWidth = m_dtBathcArrangeCabletray.m_dWidth;
                m_dCabletrayLength = m_dtBathcArrangeCabletray.m_dLength;
                m_dCabletrayAcceWidth = m_dtBathcArrangeCabletray.m_dAcceWidth;

                // A stored id of 0 is treated as 'not saved' and leaves the current id at -1; e.g.
                // a saved duct system of 0 keeps m_ductCurSystem at -1, so the first listed system
                // is chosen later.
                if (m_dtBathcArrangeDuct.m_ischemaSystem != 0)
                {
                    m_ductCurSystem = m_dtBathcArrangeDuct.m_ischemaSystem;
                }
                if (m_dtBathcArrangeDuct.m_imaterial != 0)
                {
                    m_ductCurMaterial = m_dtBathcArrangeDuct.m_imaterial;
                }
                if (m_dtBathcArrangePipe.m_ischemaSystem != 0)
                {
                    m_pipeCurSystem = m_dtBathcArrangePipe.m_ischemaSystem;
                }
                if (m_dtBathcArrangePipe.m_imaterial != 0)
                {
                    m_pipeCurMaterial = m_dtBathcArrangePipe.m_imaterial;
                }
                if (m_dtBathcArrangeCabletray.m_ischemaSystem != 0)
                {
                    m_cableCurSystem = m_dtBathcArrangeCabletray.m_ischemaSystem;
                }
                if (m_dtBathcArrangeCabletray.m_imaterial != 0)
                {
                    m_cableCurMaterial = m_dtBathcArrangeCabletray.m_imaterial;
                }
            }
        }

        /// <summary>
        /// Copies every setting field from dtOri into the existing dtNew, overwriting all of its
        /// values; dtNew must not be null.
        /// </summary>
        private void CopyTwoData(SHBatchArrangeData dtOri,SHBatchArrangeData dtNew)
        {
            // A missing source (for example an XML file without a pipe section) leaves the
            // target's current values untouched.
            if (dtOri == null)
            {
                return;
            }
            dtNew.m_imaterial = dtOri.m_imaterial;
            dtNew.m_ischemaSystem = dtOri.m_ischemaSystem;
            dtNew.m_imepSystem = dtOri.m_imepSystem;
            dtNew.m_IsFixedSpace = dtOri.m_IsFixedSpace;

            dtNew.m_dFixedDistance = dtOri.m_dFixedDistance;        
            dtNew.m_dDisToPipeStart = dtOri.m_dDisToPipeStart;
            dtNew.m_dLengthDevAccess = dtOri.m_dLengthDevAccess;
            dtNew.m_dLengthPipeFitting = dtOri.m_dLengthPipeFitting;
            dtNew.m_dLengthStartEnd = dtOri.m_dLengthStartEnd;
            dtNew.m_dLengthConnecter = dtOri.m_dLengthConnecter;

            dtNew.m_dLength = dtOri.m_dLength;
            dtNew.m_dWidth = dtOri.m_dWidth;
            dtNew.m_dAcceWidth = dtOri.m_dAcceWidth;         
        }

        /// <summary>
        /// Persists the current UI state: the scalar fields go into the three category objects, and
        /// these are copied into new XML objects before writing.
        /// </summary>
        private void saveUItoXml(bool bAll = true)
        {
            if (m_uiXml == null)
            {
                m_uiXml = new BatchArrangementUIXml();
            }
            // New objects are created each time, so nothing left over from a previous read remains
            // in the XML sections.
            m_uiXml.m_dtDuct = new SHBatchArrangeData();
            m_uiXml.m_dtPipe = new SHBatchArrangeData();
            m_uiXml.m_dtCabletray = new SHBatchArrangeData();

            m_uiXml.m_isIgnore = m_isIgnore;
            // The scalar fields are the working copies edited by OtherSetting; they are written
            // back into the category data before copying so the file matches the dialog.
            m_dtBathcArrangeDuct.m_dWidth = m_dDuctWidth;
            m_dtBathcArrangeDuct.m_dLength = m_dDuctLength;
            m_dtBathcArrangeDuct.m_dAcceWidth = m_dDuctAcceWidth;

            m_dtBathcArrangePipe.m_dWidth = m_dPipeDn;
            m_dtBathcArrangePipe.m_dLength = m_dPipeLength;
            m_dtBathcArrangePipe.m_dAcceWidth = m_dPipeAcceWidth;

            m_dtBathcArrangeCabletray.m_dWidth = m_dCabletrayWidth;
            m_dtBathcArrangeCabletray.m_dLength = m_dCabletrayLength;
            m_dtBathcArrangeCabletray.m_dAcceWidth = m_dCabletrayAcceWidth;


            CopyTwoData(m_dtBathcArrangeDuct, m_uiXml.m_dtDuct);
            CopyTwoData(m_dtBathcArrangePipe, m_uiXml.m_dtPipe);
            CopyTwoData(m_dtBathcArrangeCabletray, m_uiXml.m_dtCabletray);

            // Called from OnInstallSHInstance, so settings are saved only when an install actually
            // runs, not on Cancel.
            BatchArrangementXmlUtility.WriteXml(m_uiXml);
        }
        /// <summary>
        /// Defaults to MEPOTHER and takes the start pipe's system type only after SetPointAndPipe
        /// has supplied one.
        /// </summary>
        private void GetSystemType()
        {
            m_SysType = MEPSystem.MEPOTHER;
            if(m_pipedata != null)
            {
                m_SysType = m_pipedata.SystemType;
            }
        }

        /// <summary>
        /// Switching tabs rebuilds the pick lists for the newly shown category, because the list
        /// code routes by m_tabIndex + 1.
        /// </summary>
        public int TabIndex
        {
            get
            {
                return m_tabIndex;
            }
            set
            {
                m_tabIndex = value;
                initialSHSpacingDatas();
                this.OnPropertyChanged("TabIndex");
            }
        }
        /// <summary>
        /// Whole-network selection; setting true sets m_iSelectedWay to 0.
        /// </summary>
        public bool IsSelectedNetwork
        {
            get
            {
                return m_IsSelectedNetwork;
            }
            set
            {
                m_IsSelectedNetwork = value;
                if (value)
                {
                    m_iSelectedWay = 0;
                }
            }
        }
        public bool IsSelectedBranch
        {
            get
            {
                return m_IsSelectedBranch;
            }
            set
            {
                m_IsSelectedBranch = value;
                if (value)
                {
                    m_iSelectedWay = 1;
                }
            }
        }
        public bool IsSelectedRange
        {
            get
            {
                return m_IsSelectedRange;
            }
            set
            {
                m_IsSelectedRange = value;
                if (value)
                {
                    m_iSelectedWay = 2;
                }
            }
        }
        public bool IsSpaceSchemeCabletray
        {
            get
            {
                return m_IsSpaceSchemeCabletray;
            }
            set
            {
                m_IsSpaceSchemeCabletray = value;
                IsUseSpaceSchemeCabletray = m_IsSpaceSchemeCabletray;
                IsFixedSpacingEnabledCabletray = !m_IsSpaceSchemeCabletray;
                // The data object's fixed flag is the inverse of the scheme choice; e.g. choosing
                // scheme spacing (true) stores m_IsFixedSpace = false.
                m_dtBathcArrangeCabletray.m_IsFixedSpace = !m_IsSpaceSchemeCabletray;
                this.OnPropertyChanged("IsUseSpaceSchemeCabletray");
                this.OnPropertyChanged("IsFixedSpacingEnabledCabletray");
            }
        }
        public bool IsSpaceSchemePipe
        {
            get
            {
                return m_IsSpaceSchemePipe;
            }
            set
            {
                m_IsSpaceSchemePipe = value;
                IsUseSpaceSchemePipe = m_IsSpaceSchemePipe;
                IsFixedSpacingEnabledPipe = !m_IsSpaceSchemePipe;
                m_dtBathcArrangePipe.m_IsFixedSpace = !m_IsSpaceSchemePipe;
                this.OnPropertyChanged("IsUseSpaceSchemePipe");
                this.OnPropertyChanged("IsFixedSpacingEnabledPipe");
            }
        }
        public bool IsSpaceSchemeDuct
        {
            get
            {
                return m_IsSpaceSchemeDuct;
            }
            set
            {
                m_IsSpaceSchemeDuct = value;
                IsUseSpaceSchemeDuct = m_IsSpaceSchemeDuct;
                IsFixedSpacingEnabledDuct = !m_IsSpaceSchemeDuct;
                m_dtBathcArrangeDuct.m_IsFixedSpace = !m_IsSpaceSchemeDuct;
                this.OnPropertyChanged("IsUseSpaceSchemeDuct");
                this.OnPropertyChanged("IsFixedSpacingEnabledDuct");
            }
        }
        /// <summary>
        /// Fixed-spacing setters store the value as given, set IsUseSpaceScheme* to its inverse and
        /// enable the fixed-distance inputs to match.
        /// </summary>
        public bool IsFixedSpaceDuct
        {
            get
            {
                return m_IsFixedSpaceDuct;
            }
            set
            {
                m_IsFixedSpaceDuct = value;
                IsUseSpaceSchemeDuct = !m_IsFixedSpaceDuct;
                IsFixedSpacingEnabledDuct = m_IsFixedSpaceDuct;
                m_dtBathcArrangeDuct.m_IsFixedSpace = m_IsFixedSpaceDuct;
                this.OnPropertyChanged("IsUseSpaceSchemeDuct");
                this.OnPropertyChanged("IsFixedSpacingEnabledDuct");
            }
        }
        public bool IsFixedSpacePipe
        {
            get
            {
                return m_IsFixedSpacePipe;
            }
            set
            {
                m_IsFixedSpacePipe = value;
                IsUseSpaceSchemePipe = !m_IsFixedSpacePipe;
                IsFixedSpacingEnabledPipe = m_IsFixedSpacePipe;
                m_dtBathcArrangePipe.m_IsFixedSpace = m_IsFixedSpacePipe;
                this.OnPropertyChanged("IsUseSpaceSchemePipe");
                this.OnPropertyChanged("IsFixedSpacingEnabledPipe");
            }
        }
        public bool IsFixedSpaceCabletray
        {
            get
            {
                return m_IsFixedSpaceCabletray;
            }
            set
            {
                m_IsFixedSpaceCabletray = value;
                IsUseSpaceSchemeCabletray = !m_IsFixedSpaceCabletray;
                IsFixedSpacingEnabledCabletray = m_IsFixedSpaceCabletray;
                m_dtBathcArrangeCabletray.m_IsFixedSpace = m_IsFixedSpaceCabletray;
                this.OnPropertyChanged("IsUseSpaceSchemeCabletray");
                this.OnPropertyChanged("IsFixedSpacingEnabledCabletray");
            }
        }

        /// <summary>
        /// Opens the spacing editor modally with the duct part of the table, the current tab code
        /// and the current duct system and material, then takes back the edited table whatever the
        /// dialog result.
        /// </summary>
        public void EditSpaceDuct()
        {
            SHSpacingSettings shView = new SHSpacingSettings();
            // The indexer throws when the table has no entry for MEPAIR, so the table must hold
            // that category before this command runs.
            SHSpacingSettingsVM shVM = new SHSpacingSettingsVM(shView, m_SHSpacingDict[(int)BrabeRex.MEPSystem.MEPAIR], m_tabIndex + 1,m_ductCurSystem,m_ductCurMaterial);
            shView.Owner = m_installWnd;
            shView.DataContext = shVM;
            shView.ShowDialog();
            // Replaces the category's entry with the editor's dictionary, so edits apply for the
            // rest of this window's life.
            m_SHSpacingDict[(int)MEPSystem.MEPAIR] = shVM.m_supportSpacingDict;
            // The rebuild routes to lists by m_tabIndex, not by which category was edited, so it
            // refreshes the lists of the tab currently shown.
            initialSHSpacingSystemAndMaterialList(shVM.m_supportSpacingDict);
        }
        public void EditSpacePipe()
        {
            SHSpacingSettings shView = new SHSpacingSettings();
            SHSpacingSettingsVM shVM = new SHSpacingSettingsVM(shView, m_SHSpacingDict[(int)BrabeRex.MEPSystem.MEPWATER], m_tabIndex + 1,m_pipeCurSystem,m_pipeCurMaterial);
            shView.Owner = m_installWnd;
            shView.DataContext = shVM;
            shView.ShowDialog();
            m_SHSpacingDict[(int)MEPSystem.MEPWATER] = shVM.m_supportSpacingDict;
            initialSHSpacingSystemAndMaterialList(shVM.m_supportSpacingDict);
        }
        public void EditSchemeCabletray()
        {
            SHSpacingSettings shView = new SHSpacingSettings();
            SHSpacingSettingsVM shVM = new SHSpacingSettingsVM(shView, m_SHSpacingDict[(int)BrabeRex.MEPSystem.MEPELE], m_tabIndex + 1, m_cableCurSystem, m_cableCurMaterial);
            shView.Owner = m_installWnd;
            shView.DataContext = shVM;
            shView.ShowDialog();
            m_SHSpacingDict[(int)MEPSystem.MEPELE] = shVM.m_supportSpacingDict;
            initialSHSpacingSystemAndMaterialList(shVM.m_supportSpacingDict);
        }

        /// <summary>
        /// Command properties bound to the edit-scheme buttons of the three tabs.
        /// </summary>
        public ICommand OnEditSchemeDuct
        {
            get
            {
                return m_EditSpaceDuct;
            }
        }
        public ICommand OnEditSchemePipe
        {
            get
            {
                return m_EditSpacePipe;
            }
        }
        public ICommand OnEditSchemeCabletray
        {
            get
            {
                return m_EditSpaceCabletray;
            }
        }
        /// <summary>
        /// Enable flags bound by the view; they raise no change events themselves, so the scheme
        /// and fixed setters raise them explicitly.
        /// </summary>
        public bool IsUseSpaceSchemeDuct { get; set; }
        public bool IsFixedSpacingEnabledDuct { get; set; }

        public bool IsUseSpaceSchemePipe { get; set; }
        public bool IsFixedSpacingEnabledPipe { get; set; }

        public bool IsUseSpaceSchemeCabletray { get; set; }
        public bool IsFixedSpacingEnabledCabletray { get; set; }

        /// <summary>
        /// Sets the backing fields directly rather than through the setters, so no change events
        /// fire and the data objects are not written again.
        /// </summary>
        private void InitialRadios()
        {
            m_IsFixedSpaceDuct = m_dtBathcArrangeDuct.m_IsFixedSpace;
            m_IsSpaceSchemeDuct = !m_IsFixedSpaceDuct;
            IsUseSpaceSchemeDuct = m_IsSpaceSchemeDuct;
            IsFixedSpacingEnabledDuct = m_IsFixedSpaceDuct;

            m_IsFixedSpacePipe = m_dtBathcArrangePipe.m_IsFixedSpace;
            m_IsSpaceSchemePipe = !m_IsFixedSpacePipe;
            IsUseSpaceSchemePipe = m_IsSpaceSchemePipe;
            IsFixedSpacingEnabledPipe = m_IsFixedSpacePipe;

            m_IsFixedSpaceCabletray = m_dtBathcArrangeCabletray.m_IsFixedSpace;
            m_IsSpaceSchemeCabletray = !m_IsFixedSpaceCabletray;
            IsUseSpaceSchemeCabletray = m_IsSpaceSchemeCabletray;
            IsFixedSpacingEnabledCabletray = m_IsFixedSpaceCabletray;
        }
        /// <summary>
        /// Creates the three category objects from the field defaults; the duct object differs from
        /// the others only in its fifth constructor argument (1000 versus 300).
        /// </summary>
        private void InitialDlgDatas()
        {
            m_dtBathcArrangeDuct = new SHBatchArrangeData(m_dFixedDistance, m_dDisToPipeStart, 300, 500, 1000, 200);
            m_dtBathcArrangeDuct.SetSettingData(m_dDuctLength,m_dDuctWidth,m_dDuctAcceWidth);
            m_dtBathcArrangeDuct.SetSelectedWay(0);
            // The first argument tags the category (1 duct, 2 pipe, 3 cable tray);
            // GetArrangementData passes the same tags again before each run.
            m_dtBathcArrangeDuct.SetSystemImformation(1, m_ductCurSystem, m_ductCurMaterial);

            m_dtBathcArrangePipe = new SHBatchArrangeData(m_dFixedDistance, m_dDisToPipeStart, 300, 500, 300, 200);
            m_dtBathcArrangePipe.SetSettingData(m_dPipeLength, m_dPipeDn, m_dPipeAcceWidth);
            m_dtBathcArrangePipe.SetSelectedWay(0);
            m_dtBathcArrangePipe.SetSystemImformation(2, m_pipeCurSystem, m_pipeCurMaterial);

            m_dtBathcArrangeCabletray = new SHBatchArrangeData(m_dFixedDistance, m_dDisToPipeStart, 300, 500, 300, 200);
            m_dtBathcArrangeCabletray.SetSettingData(m_dCabletrayLength, m_dCabletrayWidth,m_dCabletrayAcceWidth);
            m_dtBathcArrangeCabletray.SetSelectedWay(0);
            m_dtBathcArrangeCabletray.SetSystemImformation(3, m_cableCurSystem, m_cableCurMaterial);
        }

        /// <summary>
        /// Loads the spacing table once, then fills the pick lists for the category of the current
        /// tab.
        /// </summary>
        private void initialSHSpacingDatas()
        {
            // Reads the table only while it is empty, so edits taken back from the spacing editor
            // are not reloaded over.
            if (m_SHSpacingDict == null || m_SHSpacingDict.Count == 0)
            {
                m_SHSpacingDict = SHCommonLogic.readSupportSpacingQPD(false);
            }
            // A category missing from the table leaves its pick lists as they were.
            if (m_SHSpacingDict.ContainsKey(m_tabIndex + 1))
            {
                Dictionary<int, Dictionary<int, List<SHSupportSpacing>>> oneSystemSpacingDict = m_SHSpacingDict[m_tabIndex + 1];
                 initialSHSpacingSystemAndMaterialList(oneSystemSpacingDict);
            }
        }


        /// <summary>
        /// Rebuilds one category's system list from the given table, selects the current or first
        /// system (which refills materials through its setter) and then selects the current or
        /// first material.
        /// </summary>
        private void initialSHSpacingSystemAndMaterialList(Dictionary<int, Dictionary<int, List<SHSupportSpacing>>> oneSystemSpacingDict)
        {
            // An empty table returns early, so the lists keep their old contents and no index [0]
            // is touched.
            if (oneSystemSpacingDict.Count == 0)
            {
                return;
            }
            // Clearing the material list here is followed by a refill only when a system gets
            // selected below, because the selected-system setter rebuilds it.
            if (m_tabIndex + 1 == (int)MEPSystem.MEPAIR)
            {
                DuctSystemTypeList.Clear();
                DuctSystemMaterialList.Clear();
            }
            else if (m_tabIndex + 1 == (int)MEPSystem.MEPWATER)
            {
                PipeSystemTypeList.Clear();
                PipeSystemMaterialList.Clear();
            }
            else if (m_tabIndex + 1 == (int)MEPSystem.MEPELE)
            {
                CableSystemTypeList.Clear();
                CableSystemMaterialList.Clear();
            }
            // Each system id is added once; the inner loop only supplies the display name, taken
            // from the first spacing row of the first material found.
            List<int> systemIdList = new List<int>();
            foreach (var systemDict in oneSystemSpacingDict)
            {
                foreach (var materialSpacingDict in systemDict.Value)
                {
                    if (!systemIdList.Contains(systemDict.Key))
                    {
                        SupportSystem system = new SupportSystem();
                        system.SystemId = systemDict.Key;
                        // Requires at least one spacing row per material; an empty list would
                        // throw here.
                        system.LocalName = materialSpacingDict.Value[0].System;
                        systemIdList.Add(systemDict.Key);
                        if (m_tabIndex + 1 == (int)MEPSystem.MEPAIR)
                        {
                            DuctSystemTypeList.Add(system);
                        }
                        else if (m_tabIndex + 1 == (int)MEPSystem.MEPWATER)
                        {
                            PipeSystemTypeList.Add(system);
                        }
                        else if (m_tabIndex + 1 == (int)MEPSystem.MEPELE)
                        {
                            CableSystemTypeList.Add(system);
                        }
                    }
                }
            }

            // System choice: a current id that is set (not -1) and differs from the table's first
            // key is looked up in the list; otherwise the first system is selected and its key
            // becomes current.
            if (m_tabIndex + 1 == (int)MEPSystem.MEPAIR)
            {
                // When a set id matches no listed system, no selection is made and the previous
                // selection stays.
                if (m_ductCurSystem != oneSystemSpacingDict.Keys.ToList()[0] && m_ductCurSystem != -1)
                {
                    foreach (var systemItem in DuctSystemTypeList)
                    {
                        if (systemItem.SystemId == m_ductCurSystem)
                        {
                            DuctSystemSelected = systemItem;
                            break;
                        }
                    }
                }
                else
                {
                    // Assigning the property runs its setter, which fills DuctSystemMaterialList
                    // and picks a material before the material step below runs.
                    DuctSystemSelected = DuctSystemTypeList[0];
                    m_ductCurSystem = oneSystemSpacingDict.Keys.ToList()[0];
                }
            }
            else if (m_tabIndex + 1 == (int)MEPSystem.MEPWATER)
            {
                if (m_pipeCurSystem != oneSystemSpacingDict.Keys.ToList()[0] && m_pipeCurSystem != -1)
                {
                    foreach (var systemItem in PipeSystemTypeList)
                    {
                        if (systemItem.SystemId == m_pipeCurSystem)
                        {
                            PipeSystemSelected = systemItem;
                            break;
                        }
                    }
                }
                else
                {
                    PipeSystemSelected = PipeSystemTypeList[0];
                    m_pipeCurSystem = oneSystemSpacingDict.Keys.ToList()[0];
                }
            }
            else if (m_tabIndex + 1 == (int)MEPSystem.MEPELE)
            {
                if (m_cableCurSystem != oneSystemSpacingDict.Keys.ToList()[0] && m_cableCurSystem != -1)
                {
                    foreach (var systemItem in CableSystemTypeList)
                    {
                        if (systemItem.SystemId == m_cableCurSystem)
                        {
                            CableSystemSelected = systemItem;
                            break;
                        }
                    }
                }
                else
                {
                    CableSystemSelected = CableSystemTypeList[0];
                    m_cableCurSystem = oneSystemSpacingDict.Keys.ToList()[0];
                }
            }
            // Material choice: a current id that is set is looked up in the material list;
            // otherwise the first material is taken and its id becomes current.
            if (m_tabIndex + 1 == (int)MEPSystem.MEPAIR)
            {
                // If the id is not in the list, the selection made by the system setter stays in
                // place.
                if (m_ductCurMaterial != -1)
                {
                    foreach (var materialItem in DuctSystemMaterialList)
                    {
                        if (materialItem.MaterialId == m_ductCurMaterial)
                        {
                            DuctMertiralSystemTypeItem = materialItem;
                            break;
                        }
                    }
                }
                else
                {
                    // Index [0] needs a non-empty material list, which holds when the system
                    // selection above filled it.
                    DuctMertiralSystemTypeItem = DuctSystemMaterialList[0];
                    m_ductCurMaterial = DuctMertiralSystemTypeItem.MaterialId;
                }

            }
            else if (m_tabIndex + 1 == (int)MEPSystem.MEPWATER)
            {
                if (m_pipeCurMaterial != -1)
                {
                    foreach (var materialItem in PipeSystemMaterialList)
                    {
                        if (materialItem.MaterialId == m_pipeCurMaterial)
                        {
                            PipeMertiralSystemTypeItem = materialItem;
                            break;
                        }
                    }
                }
                else
                {
                    PipeMertiralSystemTypeItem = PipeSystemMaterialList[0];
                    m_pipeCurMaterial = PipeMertiralSystemTypeItem.MaterialId;
                }
            }
            else if (m_tabIndex + 1 == (int)MEPSystem.MEPELE)
            {
                if (m_cableCurMaterial != -1)
                {
                    foreach (var materialItem in CableSystemMaterialList)
                    {
                        if (materialItem.MaterialId == m_cableCurMaterial)
                        {
                            CableMertiralSystemTypeItem = materialItem;
                            break;
                        }
                    }
                }
                else
                {
                    CableMertiralSystemTypeItem = CableSystemMaterialList[0];
                    m_cableCurMaterial = CableMertiralSystemTypeItem.MaterialId;                  
                }
            }
            // Raises changes for the lists and selected items of every category, since only the
            // lists were mutated in place and the view must re-read them.
            this.OnPropertyChanged("DuctSystemMaterialList");
            this.OnPropertyChanged("PipeSystemMaterialList");
            this.OnPropertyChanged("CableSystemMaterialList");
            this.OnPropertyChanged("PipeMertiralSystemTypeItem");
            this.OnPropertyChanged("DuctMertiralSystemTypeItem");
            this.OnPropertyChanged("CabletrayMertiralSystemTypeItem"); 
        }
        /// <summary>
        /// Pick-list source for duct support systems; it is mutated in place by the list-building
        /// code.
        /// </summary>
        public ObservableCollection<SupportSystem> DuctSystemTypeList
        {
            get
            {
                return m_ductSupportSystem;
            }
            set
            {
                m_ductSupportSystem = value;
                this.OnPropertyChanged("DuctSystemTypeList");
            }
        }
        public ObservableCollection<SupportMaterial> DuctSystemMaterialList
        {
            get
            {
                return m_ductSupportMaterial;
            }
            set
            {
                m_ductSupportMaterial = value;
                this.OnPropertyChanged("DuctSystemMaterialList");
            }
        }
        /// <summary>
        /// Selecting a duct system stores its id, rebuilds the material list from
        /// m_SHSpacingDict[MEPAIR][id] and keeps the current material when that system offers it,
        /// else takes the first.
        /// </summary>
        public SupportSystem DuctSystemSelected
        {
            get
            {
                return m_ductSelectedSystem;
            }
            set
            {
                m_ductSelectedSystem = value;
                if (m_ductSelectedSystem != null)
                {
                    m_ductCurSystem = m_ductSelectedSystem.SystemId;
                    // Stored in the data object at once, so GetArrangementData and saveUItoXml see
                    // the choice.
                    m_dtBathcArrangeDuct.m_ischemaSystem = m_ductCurSystem;

                    DuctSystemMaterialList.Clear();
                    // The indexers throw if the system id is missing from the MEPAIR part of the
                    // table.
                    var systemDict = m_SHSpacingDict[(int)MEPSystem.MEPAIR][m_ductCurSystem];
                    foreach (var materialSpacingDict in systemDict)
                    {
                        SupportMaterial material = new SupportMaterial();
                        material.MaterialId = materialSpacingDict.Key;
                        material.LocalName = materialSpacingDict.Value[0].Material;
                        DuctSystemMaterialList.Add(material);

                    }
                    // bHave records whether the previous material survives the system change; e.g.
                    // material 5 with the new system offering materials 3 and 5 keeps 5, and one
                    // offering only 3 switches to 3.
                    bool bHave = false;
                    if (m_ductCurMaterial != -1)
                    {
                        foreach (var materialItem in DuctSystemMaterialList)
                        {
                            if (materialItem.MaterialId == m_ductCurMaterial)
                            {
                                bHave = true;
                                DuctMertiralSystemTypeItem = materialItem;
                                break;
                            }
                        }
                        
                    }
                    // Index [0] needs the chosen system to have at least one material.
                    if(!bHave)
                    {
                        m_ductCurMaterial = DuctSystemMaterialList[0].MaterialId;
                        DuctMertiralSystemTypeItem = DuctSystemMaterialList[0];
                    }

                    this.OnPropertyChanged("DuctSystemMaterialList");
                    this.OnPropertyChanged("DuctMertiralSystemTypeItem");
                }
                this.OnPropertyChanged("DuctSystemSelected");
            }
        }
        /// <summary>
        /// Selecting a material copies its id into the current id and the duct data object; null
        /// clears the selection and leaves both ids unchanged.
        /// </summary>
        public SupportMaterial DuctMertiralSystemTypeItem
        {
            get
            {
                return m_ductSelectedMaterial;
            }
            set
            {
                m_ductSelectedMaterial = value;
                if (m_ductSelectedMaterial != null)
                {
                    m_ductCurMaterial = m_ductSelectedMaterial.MaterialId;
                    m_dtBathcArrangeDuct.m_imaterial = m_ductCurMaterial;
                }
                this.OnPropertyChanged("DuctMertiralSystemTypeItem");
            }
        }

        public ObservableCollection<SupportSystem> PipeSystemTypeList
        {
            get
            {
                return m_pipeSupportSystem;
            }
            set
            {
                m_pipeSupportSystem = value;
                this.OnPropertyChanged("PipeSystemTypeList");
            }
        }
        public ObservableCollection<SupportMaterial> PipeSystemMaterialList
        {
            get
            {
                return m_pipeSupportMaterial;
            }
            set
            {
                m_pipeSupportMaterial = value;
                this.OnPropertyChanged("PipeSystemMaterialList");
            }
        }
        /// <summary>
        /// Same flow as the duct system setter for pipes, except that the system id reaches the
        /// data object only after the material has been chosen.
        /// </summary>
        public SupportSystem PipeSystemSelected
        {
            get
            {
                return m_pipeSelectedSystem;
            }
            set
            {
                m_pipeSelectedSystem = value;
                if (m_pipeSelectedSystem != null)
                {
                    m_pipeCurSystem = m_pipeSelectedSystem.SystemId;
                    PipeSystemMaterialList.Clear();
                    var systemDict = m_SHSpacingDict[(int)MEPSystem.MEPWATER][m_pipeCurSystem];
                    foreach (var materialSpacingDict in systemDict)
                    {
                        SupportMaterial material = new SupportMaterial();
                        material.MaterialId = materialSpacingDict.Key;
                        material.LocalName = materialSpacingDict.Value[0].Material;
                        PipeSystemMaterialList.Add(material);
                    }
                    bool bHave = false;
                    if (m_pipeCurMaterial != -1)
                    {
                        foreach (var materialItem in PipeSystemMaterialList)
                        {
                            if (materialItem.MaterialId == m_pipeCurMaterial)
                            {
                                bHave = true;
                                PipeMertiralSystemTypeItem = materialItem;
                                break;
                            }
                        }
                    }
                    if(!bHave)
                    {
                        m_pipeCurMaterial = PipeSystemMaterialList[0].MaterialId;
                        PipeMertiralSystemTypeItem = PipeSystemMaterialList[0];
                    }
                    this.OnPropertyChanged("PipeSystemMaterialList");
                    this.OnPropertyChanged("PipeMertiralSystemTypeItem");
                    m_dtBathcArrangePipe.m_ischemaSystem = m_pipeCurSystem;
                }
                this.OnPropertyChanged("PipeSystemSelected");
            }
        }
        public SupportMaterial PipeMertiralSystemTypeItem
        {
            get
            {
                return m_pipeSelectedMaterial;
            }
            set
            {
                m_pipeSelectedMaterial = value;
                if (m_pipeSelectedMaterial != null)
                {
                    m_pipeCurMaterial = m_pipeSelectedMaterial.MaterialId;
                    m_dtBathcArrangePipe.m_imaterial = m_pipeCurMaterial;
                }
                this.OnPropertyChanged("PipeMertiralSystemTypeItem");
            }
        }

        public ObservableCollection<SupportSystem> CableSystemTypeList
        {
            get
            {
                return m_cableSupportSystem;
            }
            set
            {
                m_cableSupportSystem = value;
                this.OnPropertyChanged("CableSystemTypeList");
            }
        }
        public ObservableCollection<SupportMaterial> CableSystemMaterialList
        {
            get
            {
                return m_cableSupportMaterial;
            }
            set
            {
                m_cableSupportMaterial = value;
                this.OnPropertyChanged("CableSystemMaterialList");
            }
        }
        /// <summary>
        /// Same flow for cable tray systems, using the MEPELE part of the spacing table.
        /// </summary>
        public SupportSystem CableSystemSelected
        {
            get
            {
                return m_cableSelectedSystem;
            }
            set
            {
                m_cableSelectedSystem = value;
                if (m_cableSelectedSystem != null)
                {
                    m_cableCurSystem = m_cableSelectedSystem.SystemId;
                    CableSystemMaterialList.Clear();
                    var systemDict = m_SHSpacingDict[(int)MEPSystem.MEPELE][m_cableCurSystem];
                    foreach (var materialSpacingDict in systemDict)
                    {
                        SupportMaterial material = new SupportMaterial();
                        material.MaterialId = materialSpacingDict.Key;
                        material.LocalName = materialSpacingDict.Value[0].Material;
                        CableSystemMaterialList.Add(material);
                    }
                    bool bHave = false;
                    if (m_cableCurMaterial != -1)
                    {
                        foreach (var materialItem in CableSystemMaterialList)
                        {
                            if (materialItem.MaterialId == m_cableCurMaterial)
                            {
                                bHave = true;
                                CableMertiralSystemTypeItem = materialItem;
                                break;
                            }
                        }
                    }
                    if(!bHave)
                    {
                        m_cableCurMaterial = CableSystemMaterialList[0].MaterialId;
                        CableMertiralSystemTypeItem = CableSystemMaterialList[0];
                    }
                    this.OnPropertyChanged("CableSystemMaterialList");
                    this.OnPropertyChanged("CableMertiralSystemTypeItem");
                    m_dtBathcArrangeCabletray.m_ischemaSystem = m_cableCurSystem;
                }
                this.OnPropertyChanged("CableSystemSelected");
            }
        }
        /// <summary>
        /// Stores the chosen cable tray material id in the current id and the data object, as the
        /// duct and pipe versions do.
        /// </summary>
        public SupportMaterial CableMertiralSystemTypeItem
        {
            get
            {
                return m_cableSelectedMaterial;
            }
            set
            {
                m_cableSelectedMaterial = value;
                if (m_cableSelectedMaterial != null)
                {
                    m_cableCurMaterial = m_cableSelectedMaterial.MaterialId;
                    m_dtBathcArrangeCabletray.m_imaterial = m_cableCurMaterial;
                }
                this.OnPropertyChanged("CableMertiralSystemTypeItem");
            }
        }
        /// <summary>
        /// Unsuffixed spacing properties edit the duct data object; the Cabletray and Pipe suffixed
        /// sets that follow edit the other two objects.
        /// </summary>
        public double FixedDistance
        {
            get
            {
                return m_dtBathcArrangeDuct.m_dFixedDistance;
            }
            set
            {
                m_dtBathcArrangeDuct.m_dFixedDistance = value;
                OnPropertyChanged("FixedDistance");
            }
        }
        public double DisToPipeStart
        {
            get
            {
                return m_dtBathcArrangeDuct.m_dDisToPipeStart;
            }
            set
            {
                m_dtBathcArrangeDuct.m_dDisToPipeStart = value;
                OnPropertyChanged("DisToPipeStart");
            }
        }
        public double LengthDevAccess
        {
            get
            {
                return m_dtBathcArrangeDuct.m_dLengthDevAccess;
            }
            set
            {
                m_dtBathcArrangeDuct.m_dLengthDevAccess = value;
                OnPropertyChanged("LengthDevAccess");
            }
        }
        public double LengthPipeFitting
        {
            get
            {
                return m_dtBathcArrangeDuct.m_dLengthPipeFitting;
            }
            set
            {
                m_dtBathcArrangeDuct.m_dLengthPipeFitting = value;
                OnPropertyChanged("LengthPipeFitting");
            }
        }
        public double LengthStartEnd
        {
            get
            { return
                    m_dtBathcArrangeDuct.m_dLengthStartEnd;
            }
            set
            {
                m_dtBathcArrangeDuct.m_dLengthStartEnd = value;
                OnPropertyChanged("LengthStartEnd");
            }
        }
        public double LengthConnecter
        {
            get
            { return
                    m_dtBathcArrangeDuct.m_dLengthConnecter;
            }
            set
            {
                m_dtBathcArrangeDuct.m_dLengthConnecter = value;
                OnPropertyChanged("LengthConnecter");
            }
        }
        //Cabletray
        public double FixedDistanceCabletray
        {
            get
            {
                return m_dtBathcArrangeCabletray.m_dFixedDistance;
            }
            set
            {
                m_dtBathcArrangeCabletray.m_dFixedDistance = value;
                OnPropertyChanged("FixedDistanceCabletray");
            }
        }
        public double DisToPipeStartCabletray
        {
            get
            {
                return m_dtBathcArrangeCabletray.m_dDisToPipeStart;
            }
            set
            {
                m_dtBathcArrangeCabletray.m_dDisToPipeStart = value;
                OnPropertyChanged("DisToPipeStartCabletray");
            }
        }
        public double LengthDevAccessCabletray
        {
            get
            {
                return m_dtBathcArrangeCabletray.m_dLengthDevAccess;
            }
            set
            {
                m_dtBathcArrangeCabletray.m_dLengthDevAccess = value;
                OnPropertyChanged("LengthDevAccessCabletray");
            }
        }
        public double LengthPipeFittingCabletray
        {
            get
            {
                return m_dtBathcArrangeCabletray.m_dLengthPipeFitting;
            }
            set
            {
                m_dtBathcArrangeCabletray.m_dLengthPipeFitting = value;
                OnPropertyChanged("LengthPipeFittingCabletray");
            }
        }
        public double LengthStartEndCabletray
        {
            get
            { return
                    m_dtBathcArrangeCabletray.m_dLengthStartEnd;
            }
            set
            {
                m_dtBathcArrangeCabletray.m_dLengthStartEnd = value;
                OnPropertyChanged("LengthStartEndCabletray");
            }
        }
        public double LengthConnecterCabletray
        {
            get
            { return
                    m_dtBathcArrangeCabletray.m_dLengthConnecter;
            }
            set
            {
                m_dtBathcArrangeCabletray.m_dLengthConnecter = value;
                OnPropertyChanged("LengthConnecterCabletray");
            }
        }

        //pipe
        public double FixedDistancePipe
        {
            get
            {
                return m_dtBathcArrangePipe.m_dFixedDistance;
            }
            set
            {
                m_dtBathcArrangePipe.m_dFixedDistance = value;
                OnPropertyChanged("FixedDistancePipe");
            }
        }
        public double DisToPipeStartPipe
        {
            get
            {
                return m_dtBathcArrangePipe.m_dDisToPipeStart;
            }
            set
            {
                m_dtBathcArrangePipe.m_dDisToPipeStart = value;
                OnPropertyChanged("DisToPipeStartPipe");
            }
        }
        public double LengthDevAccessPipe
        {
            get
            {
                return m_dtBathcArrangePipe.m_dLengthDevAccess;
            }
            set
            {
                m_dtBathcArrangePipe.m_dLengthDevAccess = value;
                OnPropertyChanged("LengthDevAccessPipe");
            }
        }
        public double LengthPipeFittingPipe
        {
            get
            {
                return m_dtBathcArrangePipe.m_dLengthPipeFitting;
            }
            set
            {
                m_dtBathcArrangePipe.m_dLengthPipeFitting = value;
                OnPropertyChanged("LengthPipeFittingPipe");
            }
        }

        public double LengthStartEndPipe
        {
            get
            { return
                    m_dtBathcArrangePipe.m_dLengthStartEnd;
            }
            set
            {
                m_dtBathcArrangePipe.m_dLengthStartEnd = value;
                OnPropertyChanged("LengthStartEndPipe");
            }
        }
        public double LengthConnecterPipe
        {
            get
            { return
                    m_dtBathcArrangePipe.m_dLengthConnecter;
            }
            set
            {
                m_dtBathcArrangePipe.m_dLengthConnecter = value;
                OnPropertyChanged("LengthConnecterPipe");
            }
        }
        
        /// <summary>
        /// Preview model shown by the window; InitialGeometry assigns the field directly and raises
        /// this name itself.
        /// </summary>
        public CGeometryModel CalcuationModel
        {
            get
            {
                return m_CalModelGeo;
            }
            set
            {
                m_CalModelGeo = value;
                OnPropertyChanged("CalcuationModel");
            }
        }
        /// <summary>
        /// Hides the window while the user picks an instance in the model, rejects unsupported
        /// picks with a message and a new pick, then shows the window again modally.
        /// </summary>
        public void ModelSelecting()
        {
            m_installWnd.Hide();

            SHInstance shTemp = null;
            Point3D pt = new Point3D(0, 0, 0);
            // The inout point from the pick is not used further here; only the picked instance
            // matters.
            if (PickSHInstance(ref shTemp,false,ref pt))
            {
                // Loops until JudgeSHCanbeUse returns 0 or the user abandons a pick.
                int iFlag = JudgeSHCanbeUse(shTemp);
                while (iFlag != 0)
                {
                    // Without a resource manager no message can be built, so the method returns at
                    // once.
                    ResourceManager rm = BrabeRex.SHCommonSettings.SHResourceManager;
                    if (rm == null)
                    {
                        return;
                    }
                    string strShow = rm.GetString("UI_SH_NotIntergrated");
                    if (iFlag == 1)
                    {
                        strShow = rm.GetString("UI_SH_NotClamp");
                    }
                    if (iFlag == 2)
                    {
                        strShow = rm.GetString("UI_SH_NotRodnum");
                    }
                    if (iFlag == 3)
                    {
                        strShow = rm.GetString("UI_SH_NotLayernum");
                    }
                    if (iFlag == 4)
                    {
                        strShow = rm.GetString("UI_SH_NotIntergrated");
                    }
                    if (iFlag == 5)
                    {
                        strShow = rm.GetString("UI_SH_UnSupportedType");
                    }
                    // Each rejection names the first rule that failed; codes 1 to 5 map to the
                    // messages above.
                    System.Windows.Forms.MessageBox.Show(strShow, rm.GetString("UI_WaringTitle"));
                    if (PickSHInstance(ref shTemp,true,ref pt))
                    {
                        iFlag = JudgeSHCanbeUse(shTemp);
                    }
                    else
                    {
                        // An abandoned pick restores the window and keeps the previous selection
                        // and preview.
                        m_installWnd.ShowDialog();
                        return;
                    }
                }//while
                // Only an accepted instance becomes the template, and the preview is rebuilt from
                // it.
                m_shSelected = shTemp;
                InitialGeometry();
            }
            m_installWnd.ShowDialog();
        }
        /// <summary>
        /// Returns 0 for an acceptable template, otherwise the code of the first failing rule,
        /// checked in this order: vertical system 1, more than two rods 2, more than one layer 3,
        /// auto-integrated 4, install mode neither hanging nor supporting 5; e.g. a vertical
        /// two-layer instance returns 1.
        /// </summary>
        public int JudgeSHCanbeUse(SHInstance shTemp)
        {
            if (shTemp.FamilyData.SystemDirType == MEPSystemDirection.VERTICAL)
            {
                return 1;
            }
            if (shTemp.FamilyData.RodNum > 2)
            {
                return 2;
            }
            if (shTemp.FamilyData.LayerNum > 1)
            {
                return 3;
            }
            if (shTemp.InstanceData.IsAutoIntergrated)
            {
                return 4;
            }
            // Only hanging and supporting install modes pass this rule.
            if (shTemp.FamilyData.InstallMode != SHInstallMode.HANGING && shTemp.FamilyData.InstallMode != SHInstallMode.SUPPORTING)
            {
                return 5;
            }
            return 0;
        }
        
        /// <summary>
        /// Opens the extra-settings dialog seeded with the current sizes; only an OK result (true)
        /// copies the values back and pushes them into the three data objects.
        /// </summary>
        public void OtherSetting()
        {
            BatchArrangementSettingVM otherVM = new BatchArrangementSettingVM();
            BatchArrangementSetting otherView = new BatchArrangementSetting();
            if(m_installWnd != null)
            {
                otherView.Owner = m_installWnd;
            }
            otherView.DataContext = otherVM;

            otherVM.DuctLength = m_dDuctLength;
            otherVM.PipeLength = m_dPipeLength;
            otherVM.CabetrayLength = m_dCabletrayLength;
            otherVM.DuctWidth = m_dDuctWidth;
            otherVM.PipeDn = m_dPipeDn;
            otherVM.CabetrayWidth = m_dCabletrayWidth;
            otherVM.DuctAcceWidth = m_dDuctAcceWidth;
            otherVM.CabetrayAcceWidth = m_dCabletrayAcceWidth;
            otherVM.PipeAcceWidth = m_dPipeAcceWidth;
            otherVM.IsIgnoreSelected = m_isIgnore;

            bool? bresult = otherView.ShowDialog();
            // Cancel or close (false or null) leaves every value unchanged.
            if (bresult == true)
            {
                m_isIgnore = otherVM.IsIgnoreSelected;
                m_dDuctLength = otherVM.DuctLength;
                m_dPipeLength = otherVM.PipeLength;
                m_dCabletrayLength = otherVM.CabetrayLength;
                m_dDuctWidth = otherVM.DuctWidth ;
                m_dPipeDn = otherVM.PipeDn;
                m_dCabletrayWidth = otherVM.CabetrayWidth;
                m_dDuctAcceWidth = otherVM.DuctAcceWidth;
                m_dCabletrayAcceWidth = otherVM.CabetrayAcceWidth;
                m_dPipeAcceWidth = otherVM.PipeAcceWidth;
                // The argument order for SetSettingData is length, width (DN for pipe), then
                // accessory width, matching InitialDlgDatas.
                m_dtBathcArrangeDuct.SetSettingData(m_dDuctLength, m_dDuctWidth, m_dDuctAcceWidth);
                m_dtBathcArrangePipe.SetSettingData(m_dPipeLength, m_dPipeDn, m_dPipeAcceWidth);
                m_dtBathcArrangeCabletray.SetSettingData(m_dCabletrayLength, m_dCabletrayWidth, m_dCabletrayAcceWidth);
            }
        }

        /// <summary>
        /// Command properties bound to the pick, other-settings, OK and Cancel buttons.
        /// </summary>
        public ICommand OnModelSelectingClicked
        {
            get
            {
                return m_SelSHCommand;
            }
        }
        public ICommand OnOtherSelectingClicked
        {
            get
            {
                return m_OtherSetCommand;
            }
        }
        public ICommand OkCommand
        {
            get
            {
                return m_OkCodeCommand;
            }
        }
        public ICommand OnCommandCancel
        {
            get
            {
                return m_CancelCodeCommand;
            }
        }
        ////////////////////////////////////
        //使用Qmodel 预览吊架
        /////////////////////////////////////
        private void InitialGeometry()
        {
            // Builds the preview: loads the template's 3D model buffer, applies all its
            // parameters, adds the integrated part instances and centres the result on the origin.
            C3dGeometry c3dModel = new C3dGeometry();
            m_CalModelGeo = new CGeometryModel();
            // A new CGeometryModel is built on each call so the bound view gets a fresh object
            // when the change event fires.
            m_CalModelGeo.RestZoom = true;
            m_CalModelGeo.Is3dGeo = true;
            m_CalModelGeo.Geometry = c3dModel;
            if (m_shSelected != null)
            {
                // The model buffer is copied into a new stream because setQModel takes it by ref.
                MemoryStream stream = new MemoryStream(m_shSelected.FamilyData.QmodelBufferfor3D.ToArray());
                c3dModel.setQModel(ref stream);
                // Parameters must be set before updateQmodelCalculations so that the computed
                // picture reflects the instance's own sizes.
                foreach (var v in m_shSelected.GetAllParameters())
                {
                    c3dModel.setQmodelParameterValue(v.Key, v.Value);
                }
                c3dModel.useOriginalPictureOrigin();
                c3dModel.updateQmodelCalculations();
                c3dModel.calculatePictureModel();
            }
            // Dereferences m_shSelected unconditionally, so this method is meant to be called only
            // after a template has been chosen.
            var partDict = m_shSelected.PartToSHInstanceList;
            List<SHInstance> autoIntegratedInstanceList = new List<SHInstance>();
            foreach (var part in partDict.Values)
            {
                autoIntegratedInstanceList.Add(part);
            }
            // Draws the integrated parts into the same model in side view so the preview shows the
            // complete assembly.
            SHDrawingLogic.addOtherIntegratedSHModels(m_shSelected, autoIntegratedInstanceList,viewMode.viewSide, ref c3dModel);

            C3dGmodel curModel = new C3dGmodel();
            c3dModel.getPictureModel(ref curModel);
            C3dPoint ptMin = new C3dPoint();
            C3dPoint ptMax = new C3dPoint();
            curModel.getBoundingBox(ref ptMin, ref ptMax);
            C3dVector vMove = new C3dVector();
            // Moves the bounding-box centre to the origin; e.g. min (0,0,0) and max (400,200,100)
            // give a move of (-200,-100,-50).
            vMove.set(-(ptMin.x + ptMax.x) / 2, -(ptMin.y + ptMax.y) / 2, -(ptMin.z + ptMax.z) / 2);
            curModel.move(vMove);
            c3dModel.setPictureModel(curModel);
            c3dModel.enableTextVisibilityInRenderedMode(true);
            // Fixed viewing direction for the preview; the angles are passed through unchanged.
            c3dModel.setViewAngle(270, 0);

            // Needed because m_CalModelGeo was replaced without going through the CalcuationModel
            // setter.
            this.OnPropertyChanged("CalcuationModel");
        }
        
        /// <summary>
        /// Read-only way code: 0 whole network, 1 from IsSelectedBranch, 2 from IsSelectedRange.
        /// </summary>
        public int SelectedWay
        {
            get
            {
                return m_iSelectedWay;
            }
        }
        /// <summary>
        /// Direct access to the template; setting it does not rebuild the preview or raise a change
        /// event.
        /// </summary>
        public BrabeRex.SHInstance SelectedSH
        {
            get
            {
                return m_shSelected;
            }
            set
            {
                m_shSelected = value;
            }
        }
        /// <summary>
        /// Result lists; they are null until OnInstallSHInstance runs and are rebuilt on each run.
        /// </summary>
        public List<SHInstance> InstalledSHInstance
        {
            get
            {
                return m_InstalledSHInstance;
            }
        }
        /// <summary>
        /// The live data objects, not copies; callers see later UI edits made through the
        /// properties.
        /// </summary>
        public SHBatchArrangeData BathcArrangeDuct
        {
            get
            {
                return m_dtBathcArrangeDuct;
            }
        }
        public SHBatchArrangeData BathcArrangePipe
        {
            get
            {
                return m_dtBathcArrangePipe;
            }
        }
        public SHBatchArrangeData BathcArrangeCabletray
        {
            get
            {
                return m_dtBathcArrangeCabletray;
            }
        }

        /// <summary>
        /// Must be called before OK: CalculateAllSH installs only when the start pipe is non-null,
        /// and the branch way needs the end pipe and point.
        /// </summary>
        public void SetPointAndPipe(MEPModelData modtStart, Point3D ptStart, MEPModelData modtEnd, Point3D ptEnd)
        {
            m_pipedata = modtStart;
            m_outPipePt = ptStart;
            m_pipedataEnd = modtEnd;
            m_outPipePtEnd = ptEnd;
        }
        /// <summary>
        /// Entry i holds the single pipe for instance i; see OnInstallSHInstance.
        /// </summary>
        public List<MEPDataList> AllMEPDataList
        {
            get
            {
                return m_AllMEPDataList;
            }
        }
        public List<Point3D> AllInsertPoint
        {
            get
            {
                return m_AllInsertPoint;
            }
        }

        /// <summary>
        /// Turns shCopy into a copy of shCur with new instance data and emptied relationships and
        /// root planes, so the copy carries no links of the template; then sets fixed parameter
        /// values and regenerates it.
        /// </summary>
        private void CopySelectedSHInstance(SHInstance shCur, SHInstance shCopy)
        {
            if (shCopy == null)
            {
                shCopy = new SHInstance();
            }
            // Family, symbol, angle list and part map are assigned as the same references, not
            // through a copy constructor.
            shCopy.FamilyData = shCur.FamilyData;
            shCopy.SymbolData = shCur.SymbolData;
            // Instance data goes through the copy constructor so that later edits to the copy's
            // parameters do not write into the template's data.
            shCopy.InstanceData = new SHInstanceProperty(shCur.InstanceData);

            // Emptied here; ReCalculateSHVertical later fills the root planes for the new
            // position.
            shCopy.InstanceData.Relationships = new List<SHRelationship>();
            shCopy.InstanceData.RootPlanes = new Dictionary<string, PlaneReference>();
            shCopy.AvHorAngleList = shCur.AvHorAngleList;
            shCopy.PartToSHInstanceList = shCur.PartToSHInstanceList;
            // Only the parameters that exist are overwritten (pLT and pRT to 50, pVT to 0), and
            // all of them are written back through SetOutParams.
            Dictionary<string, double> dictTemp = shCopy.GetAllParameters();
            if (dictTemp.ContainsKey(SHPredefinedParam.pLT))
            {
                dictTemp[SHPredefinedParam.pLT] = 50;
            }
            if (dictTemp.ContainsKey(SHPredefinedParam.pRT))
            {
                dictTemp[SHPredefinedParam.pRT] = 50;
            }
            if (dictTemp.ContainsKey(SHPredefinedParam.pVT))
            {
                dictTemp[SHPredefinedParam.pVT] = 0;
            }
            // ModifySHParameters rebuilds the model from the updated parameters, so it must run
            // after SetOutParams.
            shCopy.SetOutParams(dictTemp);
            //生成模型
            SHInstallLogic.ModifySHParameters(shCopy);
        }

        /// <summary>
        /// Pushes the UI choices into the three category objects and asks SHEditLogic for
        /// positions, which reach m_PostionToMEPIds; returns 2 without searching when no template
        /// is selected.
        /// </summary>
        private int GetArrangementData()
        {
            // Refreshes m_SysType now that SetPointAndPipe may have supplied the start pipe.
            GetSystemType();

            // For the branch way the map is reset and seeded with the end point and its pipe
            // before the search.
            if (m_iSelectedWay == 2)
            {
                m_PostionToMEPIds.Clear();
                m_PostionToMEPIds.Add(m_outPipePtEnd, m_pipedataEnd);
            }
            // Way, fixed flag and system/material ids are applied again here so that the objects
            // match the latest UI state.
            m_dtBathcArrangePipe.SetSelectedWay(m_iSelectedWay);
            m_dtBathcArrangePipe.SetIsFixedSpace(m_IsFixedSpacePipe);
            m_dtBathcArrangePipe.SetSystemImformation(2, m_pipeCurSystem, m_pipeCurMaterial);

            m_dtBathcArrangeDuct.SetSelectedWay(m_iSelectedWay);
            m_dtBathcArrangeDuct.SetIsFixedSpace(m_IsFixedSpaceDuct);
            m_dtBathcArrangeDuct.SetSystemImformation(1, m_ductCurSystem, m_ductCurMaterial);

            m_dtBathcArrangeCabletray.SetSelectedWay(m_iSelectedWay);
            m_dtBathcArrangeCabletray.SetIsFixedSpace(m_IsFixedSpaceCabletray);
            m_dtBathcArrangeCabletray.SetSystemImformation(3, m_cableCurSystem,m_cableCurMaterial);

            // Keys here are 0 duct, 1 pipe, 2 cable tray, which differ from the 1/2/3 tags given
            // to SetSystemImformation.
            Dictionary<int, SHBatchArrangeData> shBathcDicArr = new Dictionary<int, SHBatchArrangeData>();
            shBathcDicArr.Add(1, m_dtBathcArrangePipe);
            shBathcDicArr.Add(0, m_dtBathcArrangeDuct);
            shBathcDicArr.Add(2, m_dtBathcArrangeCabletray);

            if (m_shSelected == null)
            {
                return 2;
            }
            // The template's system type and the start pipe and point drive the search;
            // m_PostionToMEPIds is the map OnInstallSHInstance then iterates.
            return SHEditLogic.getBatchArrangeSHPosition(m_shSelected.FamilyData.SystemType, m_pipedata, shBathcDicArr, m_outPipePt, m_PostionToMEPIds);
        }
        /// <summary>
        /// OK handler: installs only for the whole-network way with a start pipe, then always
        /// closes the window with DialogResult true so the caller reads the result lists.
        /// </summary>
        public void CalculateAllSH()
        {
            // 0为整体，1为单管，2为支管
            if (m_iSelectedWay == 0 && null != m_pipedata)
            {
                this.OnInstallSHInstance();
            }
            // DialogResult can be set only on a window shown modally, as ModelSelecting does with
            // ShowDialog.
            if (m_installWnd != null)
            {
                m_installWnd.DialogResult = true;
                m_installWnd.Close();
            }
        }
        /// <summary>
        /// Enables OK only after a template has been picked.
        /// </summary>
        public bool CanOk()
        {
            return m_shSelected != null;

        }
        /// <summary>
        /// Closes with DialogResult false; settings are not saved on this path.
        /// </summary>
        private void OnCancel()
        {

            m_installWnd.DialogResult = false;
            m_installWnd.Close();

        }

        /// <summary>
        /// Saves the settings, computes positions and creates one template copy per entry of
        /// m_PostionToMEPIds, filling the three result lists index by index; returns the status
        /// from GetArrangementData.
        /// </summary>
        public int OnInstallSHInstance()
        {

            // Saving comes before the position search, so settings are stored even if the search
            // places nothing.
            saveUItoXml(true);

            // A template is required here, because it is dereferenced just below.
            m_iOutType = GetArrangementData();
            m_InstalledSHInstance = new List<SHInstance>();
            m_AllMEPDataList = new List<MEPDataList>();
            m_AllInsertPoint = new List<Point3D>();
            Point3D ptUse = m_shSelected.InstancePlacement.Location;
            List<string> allMepId = new List<string>();
            foreach (var item in m_shSelected.MEPPipeNoList.Values)
            {
                allMepId.Add(item.Id);
            }
            // Iteration follows the dictionary's enumeration order, and the three lists are
            // appended together so index i matches across them; an empty map leaves all three
            // empty.
            foreach (var v in m_PostionToMEPIds)
            {
                SHInstance newInstance = new SHInstance();
                // A new instance per position, so no two installs share instance data.
                this.CopySelectedSHInstance(m_shSelected, newInstance);

                // Each instance gets a list holding exactly one pipe, the one mapped to its insert
                // point.
                MEPDataList lstMEP = new MEPDataList();
                lstMEP.Add(v.Value);
                m_InstalledSHInstance.Add(newInstance);
                m_AllMEPDataList.Add(lstMEP);
                m_AllInsertPoint.Add(v.Key);
            }
            return m_iOutType;
        }

        /// <summary>
        /// Re-roots shCur for the pipes at ptUse and recalculates it; returns false when the result
        /// stays within 300 of the template's location with both X and Y axes parallel (tolerance
        /// 0.05), true after writing the new root planes.
        /// </summary>
        private bool ReCalculateSHVertical(Point3D ptUse, SHInstance shCur, MEPDataList lstMEP)
        {
            Plane pl = new Plane();
            List<SHRootInfo> lstSHRootInfo = new List<SHRootInfo>();
            // Chooses root points and a secondary plane automatically, with no other instances to
            // avoid.
            AutoPickRootAndSecPlane(lstMEP, shCur, new List<SHInstance>(), null, ptUse, ref lstSHRootInfo, ref pl);
            // Keeps one plane per root point, namely the one for that root's current root type; a
            // duplicate root point would throw on Add.
            Dictionary<RootPoint, PlaneReference> dictTemp = new Dictionary<RootPoint, PlaneReference>();
            foreach (var item in lstSHRootInfo)
            {
                dictTemp.Add(item.RootPt, item.AvRootPlanes[item.CurRootType]);
            }
            // Sizes and places shCur against the pipes with the chosen roots and plane.
            CalculateSH(lstMEP, dictTemp, pl, false, shCur);

            //尽可能不动
            shCur.InstanceData.DistanceToMepHead = calulateDistanceMepAndSH(lstMEP[0], ptUse);
            // The comparison is against the template, so a copy that lands next to it (e.g. 200
            // apart with the same axes) counts as no new position.
            Point3D ptUseOld = m_shSelected.InstancePlacement.Location;
            Point3D ptCur = shCur.InstancePlacement.Location;
            Vector3D v1 = m_shSelected.InstancePlacement.AxisX;
            Vector3D v2 = m_shSelected.InstancePlacement.AxisY;
            Vector3D v3 = shCur.InstancePlacement.AxisX;
            Vector3D v4 = shCur.InstancePlacement.AxisY;
            // Both the distance and axis checks must pass to reject; a copy 250 away but rotated
            // is kept.
            if (Distance(ptUseOld, ptCur) < 300 && IsParallel(v1, v3, 0.05) && IsParallel(v2, v4, 0.05))
            {
                return false; //间距是是否可以继续设置
            }

            // Root install information is computed only for accepted positions.
            SHCalculateRootInstallInfo shCal = new SHCalculateRootInstallInfo(shCur);
            shCal.CalRootInstallInfo();

            // Root planes are stored by root code; an existing code is overwritten and a new one
            // is added.
            foreach (var item in dictTemp)
            {
                if (shCur.InstanceData.RootPlanes.ContainsKey(item.Key.Code))
                {
                    shCur.InstanceData.RootPlanes[item.Key.Code] = item.Value;
                }
                else
                {
                    shCur.InstanceData.RootPlanes.Add(item.Key.Code, item.Value);
                }
            }
            return true;
        }

        //再次修改吊架参数，使其计算
        public bool CalculatedEverySH(MEPDataList lstMEP, ref SHInstance newInstance, Point3D ptUse)
        {
            // Recalculates the instance when pipes are given; an empty list returns true without
            // touching the instance, and otherwise the result of ReCalculateSHVertical is passed
            // through.
            if (lstMEP.Count > 0)
            {
                bool bReCalculate = ReCalculateSHVertical(ptUse, newInstance, lstMEP);
                if (!bReCalculate)
                {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Ignore option as last confirmed in OtherSetting or loaded from XML.
        /// </summary>
        public bool IsIgnoreSelected
        {
            get
            {
                return m_isIgnore;
            }
        }

        /// <summary>
        /// Shows the window non-modally, owned by the native window handle passed in.
        /// </summary>
        public void showUI(IntPtr hwnd)
        {
            m_hwnd = hwnd;
            // The view is created and bound only once; later calls reuse it.
            if (m_view == null)
            {
                m_view = new BatchArrangementSH();
                m_view.DataContext = this;
            }
            // WindowInteropHelper gives the WPF window a native owner so it stays above the host
            // application window.
            WindowInteropHelper wih = new WindowInteropHelper(m_view);
            wih.Owner = m_hwnd;
            m_view.Show();
        }
        /// <summary>
        /// Loaded handler that records the window for later dialogs and closing, then centres it in
        /// the work area.
        /// </summary>
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the sender is not a Window, m_installWnd becomes null and centring is skipped.
            m_installWnd = sender as Window;
            System.Windows.Rect workSizeRect = System.Windows.SystemParameters.WorkArea;
            if (m_installWnd != null)
            {
                // Centres using the work-area size; e.g. a 1920x1040 area and an 800x600 window
                // give Left 560 and Top 220.
                m_installWnd.Left = (workSizeRect.Width - m_installWnd.Width) * 0.5;
                m_installWnd.Top = (workSizeRect.Height - m_installWnd.Height) * 0.5;
                m_installWnd.Activate();
            }
        }
    }
}
