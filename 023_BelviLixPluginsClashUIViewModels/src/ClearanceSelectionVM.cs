/*
 * A WPF view model behind a Revit dialog that chooses which elements a clearance check covers and
 * saves that choice. The constructor reads category, family and MEP system data for every project
 * the document reports, then builds one check tree per discipline plus ventilation and piping
 * system lists, limited to the checked projects. It then restores the checked state from a
 * TreeFilterCollector kept per document in ClearanceSettingData. UpdateFilter turns the current
 * checks back into TreeFilter objects, which the OK, Save and Save As commands store or serialize
 * together with the configure data, level settings and flags. Loading a .scf file or changing the
 * project selection rebuilds the trees and reapplies the filters, always in the same order.
 */
using System;
using System.Windows;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RalreRen;

namespace BelviLix.Plugins.Clash.UI.ViewModels
{
    /// <summary>
    /// Holds the dialog window and UIDocument for its whole life; the public fields
    /// m_treeFilterCollector, m_clearanceConfigureData, m_levelIdAndCheckStatusDic and iRetType
    /// hold the result once the window closes.
    /// </summary>
    class ClearanceSelectionVM : CBaseViewModel
    {
        #region Constructor

        /// <summary>
        /// The order of steps matters: InitProjectInfo and SetProjectInfoStatus must run before
        /// GetElementTree, because GetElementTree keeps only data from checked projects.
        /// initCommandData and InitTreeIndex must run before WPF asks any command whether it can
        /// execute, because ClashSelectionIsOK reads m_allTreeIndex.
        /// </summary>
        public ClearanceSelectionVM(UIDocument _uiDoc, ClearanceSettingData clearanceSettingData,
            Views.ClearanceSelectionUI selectDisciplinesUI, bool bEnableRun)
        {
            m_clearanceSettingData = clearanceSettingData;

            // Hidden keeps the button's layout space, so the dialog looks the same whether or not
            // running is allowed.
            RunClashCheckingVisibility = System.Windows.Visibility.Visible;
            if (!bEnableRun)
            {
                RunClashCheckingVisibility = System.Windows.Visibility.Hidden;
            }

            InitPictureData();

            // DoNothing stays the result if the window is closed without OK or Cancel, since only
            // those two handlers change iRetType.
            iRetType = UIReturnType.DoNothing;

            // The full per-project data is fetched once here; later rebuilds in GetElementTree
            // only filter these cached dictionaries by the checked projects.
            GetCategoryData(_uiDoc);

            // The document's hash code is the key for every per-document value in
            // ClearanceSettingData; FloorSettingCommandExecute and GetConfigureData build the same
            // key again from m_uiDoc.Document.
            int uidocGuidHash = _uiDoc.Document.GetHashCode();
            TreeFilterCollector treeFilterCollector = clearanceSettingData.GetTreeFilterCollector(uidocGuidHash);
            m_treeFilterCollector = treeFilterCollector;
            m_levelIdAndCheckStatusDic = clearanceSettingData.GetFloorSettingData(uidocGuidHash);
            m_uiDoc = _uiDoc;

            m_clearanceSelectionUI = selectDisciplinesUI;

            initCommandData();

            InitTreeIndex();

            IsRealTimeChecked = clearanceSettingData.GetRealTimeON(uidocGuidHash);

            m_isRoomChecked = clearanceSettingData.GetRoomChecked(uidocGuidHash);
            m_isSpaceChecked = clearanceSettingData.GetSpaceChecked(uidocGuidHash);
            m_isRegionChecked = clearanceSettingData.GetRegionChecked(uidocGuidHash);

            // InitProjectInfo checks every project first; SetProjectInfoStatus then narrows the
            // checks to the saved SelectionProject filter, if the collector holds one.
            InitProjectInfo();
            SetProjectInfoStatus(m_treeFilterCollector);
            // GetElementTree returns false only when no category data exists. In that case neither
            // the category trees nor the system lists are loaded, and ClashSelectionIsOK returns
            // false because m_dicTreeIndexToTrees stays null.
            if (GetElementTree())
            {
                LoadAllTreeViewData();
                SetTreeViewDataStatus(m_treeFilterCollector);
                // InitTreeExtendStatus must follow LoadAllTreeViewData, because it walks
                // AllCategoryTreeNodes, which LoadAllTreeViewData replaces.
                InitTreeExtendStatus();

                LoadSystemData();
                SetSystemDataStatus(m_treeFilterCollector);
            }
        }

        /// <summary>
        /// These six indexes are the discipline trees of the Selection B view; ClashSelectionIsOK
        /// needs a checked leaf in at least one of them.
        /// </summary>
        private void InitTreeIndex()
        {
            m_allTreeIndex = new List<TreeIndex>
            {
                TreeIndex.SelectionBVentilation,
                TreeIndex.SelectionBPiping,
                TreeIndex.SelectionBElectrical,
                TreeIndex.SelectionBOther,
                TreeIndex.SelectionBArchitectural,
                TreeIndex.SelectionBStructural
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Written by ClashSelectionIsOK each time it runs, so the message shown always reflects
        /// the last can-execute check.
        /// </summary>
        public string ClashSelectionTip { get { return m_ClashSelectionTip; } set { m_ClashSelectionTip = value; OnPropertyChanged("ClashSelectionTip"); } }

        /// <summary>
        /// Remembered between save and load, so the file dialogs open in the folder of the last
        /// file used.
        /// </summary>
        public string ClashSelectionFilePath { get { return m_ClashSelectionFilePath; } set { m_ClashSelectionFilePath = value; OnPropertyChanged("ClashSelectionFilePath"); } }

        public Visibility RunClashCheckingVisibility { get; set; }

        public bool IsRealTimeChecked
        {
            get { return m_IsRealTimeChecked; }
            set
            {
                m_IsRealTimeChecked = value;
                OnPropertyChanged("IsRealTimeChecked");
            }
        }

        public List<TreeNode> AllCategoryTreeNodes
        {
            get { return m_AllCategoryTreeNodes; }
            set
            {
                m_AllCategoryTreeNodes = value;
                OnPropertyChanged("AllCategoryTreeNodes");
            }
        }

        /// <summary>
        /// The setter writes the list into m_dicTreeIndexToSystemData under SystemPiping, so
        /// ConvertSystemStatusToFilters and ClashSelectionIsOK read the same list the view is bound
        /// to. Callers pass a new list instance so the binding sees a changed reference.
        /// </summary>
        public List<CheckBoxItem> PipingSystemTreeItems
        {
            get { return m_PipingSystemTreeItems; }
            set
            {
                m_PipingSystemTreeItems = value;
                if (!m_dicTreeIndexToSystemData.ContainsKey(TreeIndex.SystemPiping))
                {
                    m_dicTreeIndexToSystemData.Add(TreeIndex.SystemPiping, value);
                }
                else
                {
                    m_dicTreeIndexToSystemData[TreeIndex.SystemPiping] = value;
                }
                OnPropertyChanged("PipingSystemTreeItems");
            }
        }

        /// <summary>
        /// Works like PipingSystemTreeItems, but for the SystemVentilation key.
        /// </summary>
        public List<CheckBoxItem> VentilationSystemItems
        {
            get { return m_VentilationSystemItems; }
            set
            {
                m_VentilationSystemItems = value;
                if (!m_dicTreeIndexToSystemData.ContainsKey(TreeIndex.SystemVentilation))
                {
                    m_dicTreeIndexToSystemData.Add(TreeIndex.SystemVentilation, value);
                }
                else
                {
                    m_dicTreeIndexToSystemData[TreeIndex.SystemVentilation] = value;
                }
                OnPropertyChanged("VentilationSystemItems");
            }
        }

        public CheckBoxItem SelectedVentilationItem
        {
            get { return m_SelectedVentilationItem; }
            set
            {
                m_SelectedVentilationItem = value;
                OnPropertyChanged("SelectedVentilationItem");
            }
        }

        public CheckBoxItem SelectedPipingItem
        {
            get { return m_SelectedPipingItem; }
            set
            {
                m_SelectedPipingItem = value;
                OnPropertyChanged("SelectedPipingItem");
            }
        }

        public List<CheckBoxItem> ClashProjectItems { get { return m_ClashProjectItems; } set { m_ClashProjectItems = value; OnPropertyChanged("ClashProjectItems"); } }

        public CheckBoxItem SelectedClashProjectItem
        {
            get { return m_SelectedClashProjectItem; }
            set { m_SelectedClashProjectItem = value; OnPropertyChanged("SelectedClashProjectItem"); }
        }

        public ICommand SaveClashSelectionCommand
        {
            get
            {
                return m_SaveClashSelectionCommand;
            }
        }

        public ICommand FloorSettingCommand
        {
            get
            {
                return m_FloorSettingCommand;
            }
        }

        public ICommand SaveSelectionFileCommand
        {
            get
            {
                return m_SaveSelectionFileCommand;
            }
        }

        public ICommand SaveAsSelectionFileCommand
        {
            get
            {
                return m_SaveAsSelectionFileCommand;
            }
        }

        public ICommand CancelSelectionCommand
        {
            get
            {
                return m_CancelSelectionCommand;
            }
        }

        public ICommand ConfigureCommand
        {
            get
            {
                return m_ConfigureCommand;
            }
        }

        public ICommand UnCheckAllVentilationSystemCommand
        {
            get
            {
                return m_UnCheckAllVentilationSystemCommand;
            }
        }

        public ICommand CheckAllVentilationSystemCommand
        {
            get
            {
                return m_CheckAllVentilationSystemCommand;
            }
        }

        public ICommand UnCheckAllPipingSystemCommand
        {
            get
            {
                return m_UnCheckAllPipingSystemCommand;
            }
        }

        public ICommand CheckAllPipingSystemCommand
        {
            get
            {
                return m_CheckAllPipingSystemCommand;
            }
        }

        public ICommand MEPSegmentCategoryCheckedBtnCommand
        {
            get
            {
                return m_mepSegmentCategoryCheckedBtnCommand;
            }
        }

        public ICommand BeamCategoryCheckedBtnCommand
        {
            get
            {
                return m_beamCategoryCheckedBtnCommand;
            }
        }

        public ICommand HangerCategoryCheckedBtnCommand
        {
            get
            {
                return m_hangerCategoryCheckedBtnCommand;
            }
        }

        public ICommand AllCategoryInvertBtnCommand
        {
            get
            {
                return m_AllCategoryInvertBtnCommand;
            }
        }

        public ICommand AllCategoryFoldBtnCommand
        {
            get
            {
                return m_AllCategoryFoldBtnCommand;
            }
        }

        public ICommand AllCategoryExpandBtnCommand
        {
            get
            {
                return m_AllCategoryExpandBtnCommand;
            }
        }

        public ICommand ClashSelectionLoadBtnCommand
        {
            get
            {
                return m_ClashSelectionLoadBtnCommand;
            }
        }

        public ICommand ProjectCheckCommand
        {
            get
            {
                return m_ProjectCheckCommand;
            }
        }

        /// <summary>
        /// Plus and minus images for the expand and collapse glyphs; InitPictureData fills them
        /// from resource bitmaps in the constructor.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage PlusAlt { get; set; }
        public System.Windows.Media.Imaging.BitmapImage MinusAlt { get; set; }

        #endregion Properties

        #region Commands

        /// <summary>
        /// OK, Save and Save As share ClashSelectionIsOK as their can-execute test. They are
        /// disabled until the selection is complete, and the tip text is refreshed each time that
        /// test runs. The other commands have no can-execute test.
        /// </summary>
        private void initCommandData()
        {
            m_FloorSettingCommand = new RelayCommand(param => FloorSettingCommandExecute());
            m_SaveClashSelectionCommand = new RelayCommand(param => SaveClashSelectionExecute(), param => CanSaveClashSelection());
            m_SaveSelectionFileCommand = new RelayCommand(param => SaveSelectionFileExecute(), param => CanSaveSelection());
            m_SaveAsSelectionFileCommand = new RelayCommand(param => SaveAsSelectionFileExecute(), param => CanSaveAsSelection());
            m_CancelSelectionCommand = new RelayCommand(param => ClashDisciplinesCancelBtn_Click());
            m_ConfigureCommand = new RelayCommand(param => ClashDisciplinesConfigureBtn_Click());
            m_UnCheckAllVentilationSystemCommand = new RelayCommand(param => UnCheckAllVentilationSystemBtn_Click());
            m_CheckAllVentilationSystemCommand = new RelayCommand(param => CheckAllVentilationSystemBtn_Click());
            m_UnCheckAllPipingSystemCommand = new RelayCommand(param => UnCheckAllPipingSystemBtn_Click());
            m_CheckAllPipingSystemCommand = new RelayCommand(param => CheckAllPipingSystemBtn_Click());
            m_mepSegmentCategoryCheckedBtnCommand = new RelayCommand(param => MEPSegmentCategoryCheckedBtn_Click());
            m_beamCategoryCheckedBtnCommand = new RelayCommand(param => BeamCategoryCheckedBtn_Click());
            m_hangerCategoryCheckedBtnCommand = new RelayCommand(param => HangerCategoryCheckedBtn_Click());
            m_AllCategoryInvertBtnCommand = new RelayCommand(param => AllCategoryInvertBtn_Click());
            m_AllCategoryFoldBtnCommand = new RelayCommand(param => AllCategoryFoldBtn_Click());
            m_AllCategoryExpandBtnCommand = new RelayCommand(param => AllCategoryExpandBtn_Click());
            m_ClashSelectionLoadBtnCommand = new RelayCommand(param => ClashSelectionLoadBtn_Click());
            m_ProjectCheckCommand = new RelayCommand(param => ProjectItems_DropDownClosed());
        }

        private void InitPictureData()
        {
            PlusAlt = CommonFunction.BitmapToBitmapImage(MCClashRes.plus_alt);
            MinusAlt = CommonFunction.BitmapToBitmapImage(MCClashRes.minus_alt);
        }

        /// <summary>
        /// iRetType is set before UpdateFilter, so the result is DoOK even if later steps fail.
        /// m_clearanceConfigureData is filled here when the Configure dialog was never confirmed,
        /// so the public field never comes back null after OK.
        /// </summary>
        public void SaveClashSelectionExecute()
        {
            iRetType = UIReturnType.DoOK;

            UpdateFilter();

            if (m_clearanceConfigureData == null)
            {
                m_clearanceConfigureData = GetConfigureData();
            }

            // Setting DialogResult on a window shown with ShowDialog already closes it in WPF; the
            // Close call follows that.
            m_clearanceSelectionUI.DialogResult = true;
            m_clearanceSelectionUI.Close();
        }

        public bool CanSaveClashSelection()
        {
            return ClashSelectionIsOK();
        }

        /// <summary>
        /// Passes the current level dictionary to the floor dialog. Only when the dialog returns
        /// true is the edited dictionary taken back and stored in ClearanceSettingData under the
        /// document's hash key; on cancel both stay as they were.
        /// </summary>
        public void FloorSettingCommandExecute()
        {
            Document doc = m_uiDoc.Document;

            ClearanceFloorSettingDirector floorSettingDirector = new ClearanceFloorSettingDirector();

            // The window handle makes the floor dialog the owner's child; it stays zero when no
            // window is attached.
            IntPtr hwnd = IntPtr.Zero;
            if (m_clearanceSelectionUI != null)
            {
                hwnd = new System.Windows.Interop.WindowInteropHelper(m_clearanceSelectionUI).Handle;
            }

            bool bRet = floorSettingDirector.showDialog(doc, m_levelIdAndCheckStatusDic, hwnd);

            if (bRet)
            {
                m_levelIdAndCheckStatusDic = floorSettingDirector.m_levelIdAndCheckStatusDic;
                m_clearanceSettingData.SetFloorSettingData(doc.GetHashCode(), m_levelIdAndCheckStatusDic);
            }
        }

        /// <summary>
        /// Save writes over the remembered file without asking. The save dialog opens only when no
        /// path is remembered or the file no longer exists. Example: if "D:\cfg\a.scf" was deleted,
        /// the dialog opens in "D:\cfg", and the chosen name becomes the new remembered path.
        /// </summary>
        public void SaveSelectionFileExecute()
        {
            string path = null;

            if (string.IsNullOrWhiteSpace(ClashSelectionFilePath) || !System.IO.File.Exists(ClashSelectionFilePath))
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "SelectionConfigure|*.scf";
                saveFileDialog.FilterIndex = 1;

                if (!string.IsNullOrWhiteSpace(ClashSelectionFilePath))
                {
                    // Takes everything before the last backslash as the folder, e.g.
                    // "D:\cfg\a.scf" gives "D:\cfg"; a folder that no longer exists is simply not
                    // used as the start folder.
                    string directoryPath = ClashSelectionFilePath.Substring(0, ClashSelectionFilePath.LastIndexOf("\\"));
                    if (System.IO.Directory.Exists(directoryPath))
                    {
                        saveFileDialog.InitialDirectory = directoryPath;
                    }
                }
                saveFileDialog.RestoreDirectory = true;
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                path = saveFileDialog.FileName.ToString();
                if (path == null)
                {
                    System.Windows.Forms.MessageBox.Show(MCClashRes.UI_ErrorFilePath, "BelviLix");
                    return;
                }

                ClashSelectionFilePath = path;
            }
            else
            {
                path = ClashSelectionFilePath;
            }

            // 保存文件前更新TreeFilterCollector
            UpdateFilter();

            // Serialize reports success as a bool, and the confirmation message appears only when
            // it returns true. The room, space and region flags are written as they came from the
            // settings or the last loaded file.
            if (XMLTreeFilterAndConfig_Clearance.Serialize(m_treeFilterCollector, GetConfigureData(),
            m_levelIdAndCheckStatusDic, IsRealTimeChecked, m_isRoomChecked, m_isSpaceChecked, m_isRegionChecked, path))
            {
                System.Windows.Forms.MessageBox.Show(MCClashRes.UI_ClearanceSettingSavePrompt, "BelviLix");
            }
        }

        public bool CanSaveSelection()
        {
            return ClashSelectionIsOK();
        }

        /// <summary>
        /// Always asks for a target file, even when a path is remembered. Unlike Save, it shows no
        /// confirmation after writing.
        /// </summary>
        public void SaveAsSelectionFileExecute()
        {
            string path = null;

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "SelectionConfigure|*.scf";
            saveFileDialog.FilterIndex = 1;

            if (!string.IsNullOrWhiteSpace(ClashSelectionFilePath))
            {
                string directoryPath = ClashSelectionFilePath.Substring(0, ClashSelectionFilePath.LastIndexOf("\\"));
                if (System.IO.Directory.Exists(directoryPath))
                {
                    saveFileDialog.InitialDirectory = directoryPath;
                }
            }
            saveFileDialog.RestoreDirectory = true;
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            path = saveFileDialog.FileName.ToString();
            if (path == null)
            {
                System.Windows.Forms.MessageBox.Show(MCClashRes.UI_ErrorFilePath, "BelviLix");
                return;
            }

            ClashSelectionFilePath = path;

            // 保存文件前更新TreeFilterCollector
            UpdateFilter();

            XMLTreeFilterAndConfig_Clearance.Serialize(m_treeFilterCollector, GetConfigureData(),
                m_levelIdAndCheckStatusDic, IsRealTimeChecked, m_isRoomChecked, m_isSpaceChecked, m_isRegionChecked, path);
        }

        public bool CanSaveAsSelection()
        {
            return ClashSelectionIsOK();
        }

        /// <summary>
        /// 检查Selection页面中的内容是否存在对应的filter
        /// </summary>
        /// <returns></returns>
        private bool ClashSelectionIsOK()
        {
            // Before the category trees are built there is nothing to judge, so the three save
            // commands stay disabled and the tip keeps its old text.
            if (m_dicTreeIndexToTrees == null)
            {
                return false;
            }

            // Holds, for each discipline tree that has a root, whether any leaf under it is
            // checked; trees with no nodes get no entry at all.
            Dictionary<TreeIndex, bool> dicFilterExistingStatus = new Dictionary<TreeIndex, bool>();
            foreach (KeyValuePair<TreeIndex, List<TreeNode>> item in m_dicTreeIndexToTrees)
            {
                TreeIndex treeIndex = item.Key;
                List<TreeNode> treeNodes = item.Value;
                if (treeNodes == null || treeNodes.Count < 1)
                {
                    continue;
                }
                // LoadTreeViewData puts exactly one root into each list, so the first node stands
                // for the whole discipline.
                TreeNode root = treeNodes[0];

                dicFilterExistingStatus.Add(treeIndex, TreeIsChecked(root));
            }

            bool bExistFilter = false;
            foreach (KeyValuePair<TreeIndex, bool> item in dicFilterExistingStatus)
            {
                if (m_allTreeIndex.Contains(item.Key) && item.Value) // 视图树所有种类中存在至少一个filter即不为空
                {
                    bExistFilter = true;
                }

                if (bExistFilter)
                {
                    break;
                }
            }

            #region 若存在暖通filter则其System子树中需要存在对应filter
            List<TreeIndex> systemTreeIndex = new List<TreeIndex>
            {
                TreeIndex.SelectionBVentilation,
                TreeIndex.SelectionBPiping
            };

            // The system rules start as true. A rule becomes false only when its discipline tree
            // has a checked leaf and a system list exists for it with no item checked. Example: if
            // a ventilation leaf is checked and every ventilation system is unchecked,
            // bVentiSytemFilter becomes false. If no ventilation system list exists at all, it
            // stays true.
            bool bVentiSytemFilter = true;
            bool bPipeSystemFilter = true;
            foreach (TreeIndex item in systemTreeIndex)
            {
                if (item == TreeIndex.SelectionBVentilation)
                {
                    if (dicFilterExistingStatus.ContainsKey(item) && dicFilterExistingStatus[item])
                    {
                        if (m_dicTreeIndexToSystemData.ContainsKey(TreeIndex.SystemVentilation))
                        {
                            bVentiSytemFilter = SystemFilterIsChecked(m_dicTreeIndexToSystemData[TreeIndex.SystemVentilation]);
                        }
                    }
                }
                else if (item == TreeIndex.SelectionBPiping)
                {
                    if (dicFilterExistingStatus.ContainsKey(item) && dicFilterExistingStatus[item])
                    {
                        if (m_dicTreeIndexToSystemData.ContainsKey(TreeIndex.SystemPiping))
                        {
                            bPipeSystemFilter = SystemFilterIsChecked(m_dicTreeIndexToSystemData[TreeIndex.SystemPiping]);
                        }
                    }
                }
            }
            #endregion

            #region Project树中至少一个filter
            // No project items, or none checked, fails the selection. The tip then names only the
            // project problem and hides the other missing parts.
            bool bProjectFilter = true;
            List<CheckBoxItem> projectItems = ClashProjectItems;
            if (projectItems != null && projectItems.Count > 0)
            {
                bool bHasFilter = false;
                foreach (CheckBoxItem projectItem in projectItems)
                {
                    if (projectItem.IsChecked)
                    {
                        bHasFilter = true;
                        break;
                    }
                }
                if (!bHasFilter)
                {
                    bProjectFilter = false;
                }
            }
            else
            {
                bProjectFilter = false;
            }
            #endregion

            // Example: projects are fine, nothing in the discipline trees is checked, and the
            // piping systems are all unchecked. Then the tip is UI_AskSetTip followed by the
            // quoted UI_Selection name and then "!". The piping rule stays true here, because the
            // piping tree itself has no checked leaf.
            ClashSelectionTip = "";
            if (!bExistFilter || !bVentiSytemFilter || !bPipeSystemFilter || !bProjectFilter)
            {
                if (!bProjectFilter)
                {
                    ClashSelectionTip += MCClashRes.UI_ProjectTip;
                }
                else
                {
                    ClashSelectionTip += MCClashRes.UI_AskSetTip;
                    if (!bExistFilter)
                    {
                        ClashSelectionTip = ClashSelectionTip + "\"" + MCClashRes.UI_Selection + "\" ";
                    }
                    if (!bVentiSytemFilter)
                    {
                        ClashSelectionTip = ClashSelectionTip + "\"" + MCClashRes.System_Ventilation + "\" ";
                    }
                    if (!bPipeSystemFilter)
                    {
                        ClashSelectionTip = ClashSelectionTip + "\"" + MCClashRes.System_Piping + "\" ";
                    }
                }
                ClashSelectionTip += "!";
            }

            return bExistFilter && bVentiSytemFilter && bPipeSystemFilter && bProjectFilter;
        }

        #endregion

        #region Function

        /// <summary>
        /// Each result is a dictionary keyed by the same project key that CheckBoxItem.CheckValue
        /// holds, which lets GetElementTree filter them by the checked projects.
        /// </summary>
        private void GetCategoryData(UIDocument _uiDoc)
        {
            m_CataAndFamliyData = ClearanceInteractionManager.GetCategoryAndFamilyData(_uiDoc);
            m_ventiSystems = ClearanceInteractionManager.GetMepSystems(_uiDoc, ClashDiscipline.Ventilation);
            m_pipeSystems = ClearanceInteractionManager.GetMepSystems(_uiDoc, ClashDiscipline.Piping);
        }

        /// <summary>
        /// Rebuilds the element trees from the cached data. First it merges the lists of every
        /// checked project into one list per discipline. It then builds the trees with TreeCreator
        /// and does the same for the ventilation and piping system data. The result reflects only
        /// whether category data existed; the system trees are built in both cases.
        /// </summary>
        private bool GetElementTree()
        {
            // 获取选择的项目
            List<CheckBoxItem> projectItems = ClashProjectItems;

            // With no project checked this set is empty, so every discipline is skipped and the
            // category and system trees come out empty, while the method still returns true.
            HashSet<string> hashProjectNames = new HashSet<string>();
            if (projectItems != null && projectItems.Count > 0)
            {
                foreach (CheckBoxItem projectItem in projectItems)
                {
                    if (projectItem.IsChecked)
                    {
                        hashProjectNames.Add(projectItem.CheckValue);
                    }
                }
            }

            bool bRet = true;
            #region 按照构件树获取数据
            if (m_CataAndFamliyData != null && m_CataAndFamliyData.Count > 0)
            {
                m_dicDisciTotreeElements = new Dictionary<ClashDiscipline, List<TreeElement>>();

                List<TreeOption> keepEmptyValueOptions, cutEmptyValueOptions, TreeOptions;
                foreach (KeyValuePair<string, Dictionary<ClashDiscipline, List<TreeElement>>> item in m_CataAndFamliyData)
                {
                    if (!hashProjectNames.Contains(item.Key))
                    {
                        continue;
                    }

                    foreach (KeyValuePair<ClashDiscipline, List<TreeElement>> item1 in item.Value)
                    {
                        // The same discipline can come from several projects; lists are appended,
                        // so the elements of two checked projects end up in one tree.
                        if (!m_dicDisciTotreeElements.ContainsKey(item1.Key))
                        {
                            m_dicDisciTotreeElements.Add(item1.Key, new List<TreeElement>());
                        }
                        m_dicDisciTotreeElements[item1.Key].AddRange(item1.Value);
                    }
                }

                m_dicDisciToElementTree = new Dictionary<ClashDiscipline, TreeEleNode>();
                // MEP, electrical and other disciplines are grouped by Type and then Family.
                // Architectural and structural disciplines are grouped by Type only.
                // CreatTreeFilter uses the same split when it builds filter options.
                keepEmptyValueOptions = new List<TreeOption>
                {
                    TreeOption.Type,
                    TreeOption.Family
                };
                cutEmptyValueOptions = new List<TreeOption>
                {
                    TreeOption.Type
                };
                TreeOptions = null;
                foreach (KeyValuePair<ClashDiscipline, List<TreeElement>> item in m_dicDisciTotreeElements)
                {
                    if (item.Key == ClashDiscipline.Structural || item.Key == ClashDiscipline.Architectural)
                    {
                        TreeOptions = cutEmptyValueOptions;
                    }
                    else
                    {
                        TreeOptions = keepEmptyValueOptions;
                    }

                    // Any discipline not listed below keeps the unknown label, yet it still gets a
                    // tree here. LoadAllTreeViewData later gives it no TreeIndex.
                    string displayName = MCClashRes.Discipline_Unkown;
                    if (item.Key == ClashDiscipline.Structural)
                    {
                        displayName = MCClashRes.Discipline_Structural;
                    }
                    else if (item.Key == ClashDiscipline.Architectural)
                    {
                        displayName = MCClashRes.Discipline_Architectural;
                    }
                    else if (item.Key == ClashDiscipline.Piping)
                    {
                        displayName = MCClashRes.Discipline_Piping;
                    }
                    else if (item.Key == ClashDiscipline.Ventilation)
                    {
                        displayName = MCClashRes.Discipline_Ventilation;
                    }
                    else if (item.Key == ClashDiscipline.Electrical)
                    {
                        displayName = MCClashRes.Discipline_Electrical;
                    }
                    else if (item.Key == ClashDiscipline.Other)
                    {
                        displayName = MCClashRes.Discipline_Other;
                    }

                    TreeEleNode root = null;
                    TreeCreator.GetElementTree(displayName, item.Value, TreeOptions, ref root); ;
                    m_dicDisciToElementTree.Add(item.Key, root);
                }
            }
            else
            {
                bRet = false;
            }
            #endregion

            #region 按照系统树获取数据
            // Rebuilt on every call, so system lists from projects that are no longer checked
            // disappear. A discipline gets an entry, possibly empty, whenever its cache holds any
            // project.
            m_dicDisciToSystemTreeElements = new Dictionary<ClashDiscipline, List<TreeElement>>();
            if (m_ventiSystems != null && m_ventiSystems.Count > 0)
            {
                List<TreeElement> ventiSystemTreeNotes = new List<TreeElement>();
                foreach (KeyValuePair<string, List<TreeElement>> item in m_ventiSystems)
                {
                    if (hashProjectNames.Contains(item.Key))
                    {
                        ventiSystemTreeNotes.AddRange(item.Value);
                    }
                }
                m_dicDisciToSystemTreeElements.Add(ClashDiscipline.Ventilation, ventiSystemTreeNotes);
            }
            if (m_pipeSystems != null && m_pipeSystems.Count > 0)
            {
                List<TreeElement> pipeSystemTreeNotes = new List<TreeElement>();
                foreach (KeyValuePair<string, List<TreeElement>> item in m_pipeSystems)
                {
                    if (hashProjectNames.Contains(item.Key))
                    {
                        pipeSystemTreeNotes.AddRange(item.Value);
                    }
                }
                m_dicDisciToSystemTreeElements.Add(ClashDiscipline.Piping, pipeSystemTreeNotes);
            }

            m_dicSystemDisciToElementTree = new Dictionary<ClashDiscipline, TreeEleNode>();
            List<TreeOption> systemTreeOptions = new List<TreeOption>
            {
                TreeOption.System
            };
            foreach (KeyValuePair<ClashDiscipline, List<TreeElement>> item in m_dicDisciToSystemTreeElements)
            {
                TreeEleNode root = null;
                // The system tree root is named after the discipline enum value; only its child
                // nodes become the check items in LoadSystemData.
                TreeCreator.GetElementTree(item.Key.ToString(), item.Value, systemTreeOptions, ref root);
                m_dicSystemDisciToElementTree.Add(item.Key, root);
            }
            #endregion

            return bRet;
        }

        /// <summary>
        /// 获取文件中的项目信息
        /// </summary>
        private bool InitProjectInfo()
        {
            // Every project reported for the document starts checked, both in the bound list and
            // in m_projectCheckedStatus; the first one becomes the selected item. This always
            // returns true.
            Dictionary<string, string> projectGUIDToNames = ClearanceInteractionManager.GetProjectGUIDToNames(m_uiDoc);
            m_ClashProjectItems = new List<CheckBoxItem>();

            m_projectCheckedStatus = new Dictionary<string, bool>();
            foreach (KeyValuePair<string, string> item in projectGUIDToNames)
            {
                m_ClashProjectItems.Add(new CheckBoxItem(item.Key, item.Value, true));
                m_projectCheckedStatus.Add(item.Key, true);
            }

            ClashProjectItems = m_ClashProjectItems;

            if (m_ClashProjectItems.Count > 0)
            {
                SelectedClashProjectItem = m_ClashProjectItems[0];
            }
            return true;
        }

        /// <summary>
        /// Applies a saved project filter to the project check list. It returns early and keeps the
        /// current checks when the collector has no SelectionProject filter.
        /// </summary>
        private void SetProjectInfoStatus(TreeFilterCollector treeFilterCollector)
        {
            if (ClashProjectItems == null)
            {
                return;
            }

            if (treeFilterCollector == null)
            {
                return;
            }

            Dictionary<TreeIndex, TreeFilter> allTreeFilters = treeFilterCollector.m_allFilters;
            if (treeFilterCollector.m_allFilters == null || treeFilterCollector.m_allFilters.Count == 0)
            {
                return;
            }

            if (allTreeFilters == null || !allTreeFilters.ContainsKey(TreeIndex.SelectionProject))
            {
                return;
            }

            // All checks are cleared before matching, so projects not named in the filter end up
            // unchecked. Example: projects A, B and C with filter values {B} leave only B checked,
            // and B becomes the selected item.
            foreach (CheckBoxItem item in m_ClashProjectItems)
            {
                m_projectCheckedStatus[item.CheckValue] = false;
                item.IsChecked = false;
            }

            TreeFilter authorFilter = allTreeFilters[TreeIndex.SelectionProject];
            if (authorFilter == null)
            {
                return;
            }

            List<string> values = authorFilter.GetValuesByTreeOption(TreeOption.Project);
            List<CheckBoxItem> items = new List<CheckBoxItem>();
            CheckBoxItem selectedItem = null;
            foreach (CheckBoxItem item in m_ClashProjectItems)
            {
                if (values.Contains(item.CheckValue))
                {
                    item.IsChecked = true;
                    m_projectCheckedStatus[item.CheckValue] = true;
                    if (selectedItem == null)
                    {
                        selectedItem = item;
                    }
                }
                items.Add(item);
            }
            // The selection may become null when no listed project matches. Assigning a new list
            // makes the bound list refresh.
            SelectedClashProjectItem = selectedItem;
            ClashProjectItems = items;
        }

        /// <summary>
        /// Converts each discipline tree into TreeNode objects for the view. Each root is recorded
        /// under its TreeIndex, and all roots are then wrapped in a single "Selection B" node. The
        /// discipline roots are the same objects in both places, so a check made in the view is
        /// what ConvertTreeStatusToFilters and ClashSelectionIsOK later read.
        /// </summary>
        private void LoadAllTreeViewData()
        {
            if (m_dicDisciToElementTree != null)
            {
                m_AllCategoryTreeNodes = new List<TreeNode>();
                List<TreeNode> treeNodes = new List<TreeNode>();
                // Replaced on every rebuild, so nodes from an earlier project selection can no
                // longer feed filters.
                m_dicTreeIndexToTrees = new Dictionary<TreeIndex, List<TreeNode>>();
                foreach (KeyValuePair<ClashDiscipline, TreeEleNode> item in m_dicDisciToElementTree)
                {
                    List<TreeNode> itemTree = null;
                    LoadTreeViewData(item.Value, ref itemTree);
                    if (itemTree != null)
                    {
                        treeNodes.AddRange(itemTree);

                        if (item.Key == ClashDiscipline.Architectural)
                        {
                            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionBArchitectural, itemTree);
                        }
                        else if (item.Key == ClashDiscipline.Structural)
                        {
                            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionBStructural, itemTree);
                        }
                        else if (item.Key == ClashDiscipline.Ventilation)
                        {
                            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionBVentilation, itemTree);
                        }
                        else if (item.Key == ClashDiscipline.Piping)
                        {
                            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionBPiping, itemTree);
                        }
                        else if (item.Key == ClashDiscipline.Electrical)
                        {
                            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionBElectrical, itemTree);
                        }
                        else if (item.Key == ClashDiscipline.Other)
                        {
                            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionBOther, itemTree);
                        }
                    }
                }
                // 根节点
                {
                    TreeNode rootNode = new TreeNode();
                    rootNode.DisplayName = MCClashRes.UI_Selection;
                    rootNode.Value = "Selection B";
                    // Invalid marks this wrapper as a grouping node. SetTreeNodeInitExtendedStatus
                    // relies on that marker, and CheckMEPSegmentCategory and CheckBeamCategory
                    // never treat it as a Type.
                    rootNode.Option = TreeOption.Invalid;
                    rootNode.Children = treeNodes;
                    m_AllCategoryTreeNodes.Add(rootNode);
                    AllCategoryTreeNodes = m_AllCategoryTreeNodes;
                }
            }
        }

        /// <summary>
        /// Turns each system under a discipline root into a CheckBoxItem, checked by default. The
        /// property setters then publish the lists and keep the dictionary entries pointing at the
        /// bound list.
        /// </summary>
        private void LoadSystemData()
        {
            if (m_dicSystemDisciToElementTree != null)
            {
                // A fresh dictionary drops system lists from an earlier build; a discipline with
                // an empty system tree still gets an empty list.
                m_dicTreeIndexToSystemData = new Dictionary<TreeIndex, List<CheckBoxItem>>();
                foreach (KeyValuePair<ClashDiscipline, TreeEleNode> item in m_dicSystemDisciToElementTree)
                {
                    List<CheckBoxItem> systemItems = new List<CheckBoxItem>();
                    if (item.Value != null && item.Value.ChildNodes != null && item.Value.ChildNodes.Count != 0)
                    {
                        foreach (TreeEleNode systemNode in item.Value.ChildNodes)
                        {
                            systemItems.Add(new CheckBoxItem(systemNode.Value, systemNode.DisplayName, true));
                        }
                    }

                    if (item.Key == ClashDiscipline.Ventilation)
                    {
                        m_dicTreeIndexToSystemData.Add(TreeIndex.SystemVentilation, systemItems);
                        VentilationSystemItems = systemItems;
                    }
                    if (item.Key == ClashDiscipline.Piping)
                    {
                        m_dicTreeIndexToSystemData.Add(TreeIndex.SystemPiping, systemItems);
                        PipingSystemTreeItems = systemItems;
                    }
                }
            }
        }

        /// <summary>
        /// Applies each saved filter to the tree with the same TreeIndex. It starts from the
        /// children of each discipline root, so the root itself is never matched against filter
        /// values. Filters for system or project indexes find no tree here and are skipped.
        /// </summary>
        private void SetTreeViewDataStatus(TreeFilterCollector treeFilterCollector)
        {
            if (treeFilterCollector == null)
            {
                return;
            }
            Dictionary<TreeIndex, TreeFilter> allTreeFilters = treeFilterCollector.m_allFilters;
            if (allTreeFilters == null || allTreeFilters.Count == 0)
            {
                return;
            }
            foreach (KeyValuePair<TreeIndex, TreeFilter> item in allTreeFilters)
            {
                TreeFilter treeFilter = item.Value;
                if (treeFilter != null && m_dicTreeIndexToTrees.ContainsKey(item.Key))
                {
                    List<TreeNode> treeNodes = m_dicTreeIndexToTrees[item.Key];
                    foreach (TreeNode treeNode in treeNodes)
                    {
                        if (treeNode.Children != null && treeNode.Children.Count != 0)
                        {
                            foreach (TreeNode node in treeNode.Children)
                            {
                                SetTreeNodeStatus(node, treeFilter);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the system checks from the saved filters. Every item is unchecked first, so a
        /// discipline whose filter is missing or names no listed system ends up with nothing
        /// checked.
        /// </summary>
        private void SetSystemDataStatus(TreeFilterCollector treeFilterCollector)
        {
            if (m_dicTreeIndexToSystemData == null)
            {
                return;
            }

            if (treeFilterCollector == null)
            {
                return;
            }

            Dictionary<TreeIndex, TreeFilter> allTreeFilters = treeFilterCollector.m_allFilters;
            if (treeFilterCollector.m_allFilters == null || treeFilterCollector.m_allFilters.Count == 0)
            {
                return;
            }

            foreach (KeyValuePair<TreeIndex, List<CheckBoxItem>> item in m_dicTreeIndexToSystemData)
            {
                foreach (CheckBoxItem systemItem in item.Value)
                {
                    systemItem.IsChecked = false;
                }
            }

            foreach (KeyValuePair<TreeIndex, TreeFilter> item in allTreeFilters)
            {
                TreeIndex treeIndex = item.Key;
                TreeFilter treeFilter = item.Value;

                if (treeFilter != null && m_dicTreeIndexToSystemData.ContainsKey(treeIndex))
                {
                    bool bFilterFound = false;
                    List<CheckBoxItem> systemItems = m_dicTreeIndexToSystemData[treeIndex];
                    List<string> systemFilter = treeFilter.GetValuesByTreeOption(TreeOption.System);
                    foreach (CheckBoxItem systemItem in systemItems)
                    {
                        if (systemFilter.Contains(systemItem.CheckValue))
                        {
                            systemItem.IsChecked = true;
                            bFilterFound = true;
                        }
                    }

                    // A new list instance is published only when something matched. When nothing
                    // matched, the items are unchecked in place without a property change.
                    if (bFilterFound)
                    {
                        systemItems = UpdateSystemItems(systemItems);
                        if (treeIndex == TreeIndex.SystemVentilation)
                        {
                            VentilationSystemItems = systemItems;
                        }
                        if (treeIndex == TreeIndex.SystemPiping)
                        {
                            PipingSystemTreeItems = systemItems;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置指定树节点中的edit框的初始状态
        /// </summary>
        /// <param name="treeNode"></param>
        private void SetTreeNodeStatus(TreeNode treeNode, TreeFilter treeFilter)
        {
            if (treeNode == null || treeFilter == null)
            {
                return;
            }
            if (treeNode.Option == TreeOption.Invalid)//说明是根节点
            {
                if (treeNode.Children.Count > 0)
                {
                    foreach (TreeNode node in treeNode.Children)
                    {
                        SetTreeNodeStatus(node, treeFilter);
                    }
                }
            }

            // A node is kept only if its Value appears among the filter's values for the node's
            // own option (Type or Family); otherwise its whole subtree is left untouched. A
            // matching leaf is checked, and a matching inner node passes the test down. Example:
            // Type "T" and Family "F" both listed means leaf F under T is checked.
            List<string> allString = treeFilter.GetValuesByTreeOption(treeNode.Option);
            if (allString == null || !allString.Contains(treeNode.Value))
            {
                return;
            }

            if (treeNode.Children.Count == 0)
            {
                treeNode.IsChecked = true;
                return;
            }
            foreach (TreeNode node in treeNode.Children)
            {
                SetTreeNodeStatus(node, treeFilter);
            }
        }

        /// <summary>
        /// Sets the starting expansion: a node whose first child is a grouping node (Option
        /// Invalid) opens, and every other node starts closed. Example: the "Selection B" wrapper
        /// has discipline roots as children, so it opens only if those roots are marked Invalid.
        /// </summary>
        private void SetTreeNodeInitExtendedStatus(TreeNode treeNode)
        {
            if (treeNode == null)
            {
                return;
            }

            if (treeNode.Children.Count > 0 && treeNode.Children[0].Option == TreeOption.Invalid)//类别节点
            {
                treeNode.IsExtended = true;
            }
            else//系统节点
            {
                treeNode.IsExtended = false;
            }

            if (treeNode.Children != null && treeNode.Children.Count > 0)
            {
                foreach (TreeNode childNode in treeNode.Children)
                {
                    SetTreeNodeInitExtendedStatus(childNode);
                }
            }
        }

        private List<TreeNode> GetTreeIndexToTree(TreeIndex treeIndex)
        {
            if (m_dicTreeIndexToTrees == null || !m_dicTreeIndexToTrees.ContainsKey(treeIndex))
            {
                return null;
            }
            return m_dicTreeIndexToTrees[treeIndex];
        }

        /// <summary>
        /// Returns null, not an empty list, for null or empty input. Each copied child gets its
        /// Parent set to its copied parent, but the top-level copies keep whatever Parent a new
        /// TreeNode has.
        /// </summary>
        private List<TreeNode> DeepCopyTreeNodeList(List<TreeNode> treeNodes)
        {
            if (treeNodes == null || treeNodes.Count == 0)
            {
                return null;
            }

            List<TreeNode> newTree = new List<TreeNode>();
            foreach (TreeNode treeNode in treeNodes)
            {
                newTree.Add(DeepCopyTreeNode(treeNode));
            }

            return newTree;
        }

        /// <summary>
        /// Copies value, name, option, check state and the hanger flag, and rebuilds the Parent
        /// links. The IsExtended and IsAddToFilter states are not copied.
        /// </summary>
        private TreeNode DeepCopyTreeNode(TreeNode srcNode)
        {
            if (srcNode == null)
            {
                return null;
            }
            TreeNode desNode = new TreeNode();
            desNode.Value = srcNode.Value;
            desNode.DisplayName = srcNode.DisplayName;
            desNode.Option = srcNode.Option;
            desNode.IsChecked = srcNode.IsChecked;
            desNode.IsSupportHangerType = srcNode.IsSupportHangerType;
            if (srcNode.Children != null && srcNode.Children.Count > 0)
            {
                foreach (TreeNode srcChild in srcNode.Children)
                {
                    TreeNode desChild = DeepCopyTreeNode(srcChild);
                    desChild.Parent = desNode;
                    desNode.Children.Add(desChild);
                }
            }

            return desNode;
        }

        /// <summary>
        /// TreeNodes stays null when the element tree is null, which is how LoadAllTreeViewData
        /// knows to skip that discipline.
        /// </summary>
        private void LoadTreeViewData(TreeEleNode elementTree, ref List<TreeNode> TreeNodes)
        {
            if (elementTree != null)
            {
                TreeNodes = new List<TreeNode>();
                TreeNode root = ConvertToTreeNode(elementTree);
                TreeNodes.Add(root);
                AddChildNode(root, elementTree.ChildNodes);
            }
        }

        private void AddChildNode(TreeNode rootNode, List<TreeEleNode> childEleNodes)
        {
            if (childEleNodes != null && rootNode != null)
            {
                foreach (TreeEleNode elenode in childEleNodes)
                {
                    TreeNode node = ConvertToTreeNode(elenode);
                    node.Parent = rootNode;

                    // Only a true check is copied, so a node whose source is unchecked keeps
                    // whatever default a new TreeNode has.
                    if (elenode.IsChecked)
                    {
                        node.IsChecked = elenode.IsChecked;
                    }

                    rootNode.Children.Add(node);
                    AddChildNode(node, elenode.ChildNodes);
                }
            }
        }

        /// <summary>
        /// Copies the fields without children or Parent. AddChildNode and LoadTreeViewData attach
        /// those, so this alone yields a detached node.
        /// </summary>
        private TreeNode ConvertToTreeNode(TreeEleNode eleNode)
        {
            if (eleNode == null)
            {
                return null;
            }

            TreeNode newNode = new TreeNode();
            newNode.Value = eleNode.Value;
            newNode.DisplayName = eleNode.DisplayName;
            newNode.Option = eleNode.Option;
            newNode.IsSupportHangerType = eleNode.m_isSupportHangerType;
            return newNode;
        }

        /// <summary>
        /// The Configure dialog edits a ClearanceConfigureData taken from GetConfigureData, which
        /// may be freshly loaded rather than the cached copy. Only on OK does the dialog's result
        /// become the cached m_clearanceConfigureData that OK and Save use.
        /// </summary>
        public void ClashDisciplinesConfigureBtn_Click()
        {
            ClearanceConfigureDirector clearanceConfigureDirector = new ClearanceConfigureDirector();

            ClearanceConfigureData clearanceConfigureData = GetConfigureData();
            IntPtr hwnd = IntPtr.Zero;
            if (m_clearanceSelectionUI != null)
            {
                hwnd = new System.Windows.Interop.WindowInteropHelper(m_clearanceSelectionUI).Handle;
            }

            bool bRet = clearanceConfigureDirector.showDialog(clearanceConfigureData, hwnd);
            if (bRet)
            {
                m_clearanceConfigureData = clearanceConfigureDirector.m_clearanceConfigureData;
            }
        }

        /// <summary>
        /// Builds a new TreeFilterCollector from the three kinds of checks. The category trees use
        /// SelectionB indexes, the systems use System indexes and the projects use
        /// SelectionProject, so the merge never adds the same key twice. With nothing checked
        /// anywhere, m_allFilters ends up null.
        /// </summary>
        private void UpdateFilter()
        {
            Dictionary<TreeIndex, TreeFilter> treeTreeFilters = ConvertTreeStatusToFilters();

            Dictionary<TreeIndex, TreeFilter> treeSystemFilters = ConvertSystemStatusToFilters();

            TreeFilter projectFilter = ConvertProjectStatusToFilters();

            Dictionary<TreeIndex, TreeFilter> allTreeFilters = null;
            if (treeTreeFilters != null)
            {
                allTreeFilters = treeTreeFilters;
            }
            if (treeSystemFilters != null)
            {
                if (allTreeFilters == null)
                {
                    allTreeFilters = treeSystemFilters;
                }
                else
                {
                    foreach (KeyValuePair<TreeIndex, TreeFilter> item in treeSystemFilters)
                    {
                        allTreeFilters.Add(item.Key, item.Value);
                    }
                }
            }
            if (projectFilter != null)
            {
                if (allTreeFilters == null)
                {
                    allTreeFilters = new Dictionary<TreeIndex, TreeFilter>();
                }
                allTreeFilters.Add(TreeIndex.SelectionProject, projectFilter);
            }

            TreeFilterCollector treeFilterCollector = new TreeFilterCollector();
            treeFilterCollector.m_allFilters = allTreeFilters;
            m_treeFilterCollector = treeFilterCollector;
        }

        /// <summary>
        /// Optionsdialog中的cancel button实现
        /// </summary>
        public void ClashDisciplinesCancelBtn_Click()
        {
            // Only sets the Cancel result and closes the window; filters, configure data and level
            // settings edited in this session are not persisted by this handler.
            iRetType = UIReturnType.DoCancel;
            m_clearanceSelectionUI.DialogResult = false;
            m_clearanceSelectionUI.Close();
        }

        /// <summary>
        /// 加载按钮实现
        /// </summary>
        public void ClashSelectionLoadBtn_Click()
        {
            // FilterIndex is set to zero while the filter has one entry; the save dialogs use one.
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Filter = "SelectionConfigure|*.scf";
            openFileDialog.FilterIndex = 0;
            openFileDialog.RestoreDirectory = true;

            if (!string.IsNullOrWhiteSpace(ClashSelectionFilePath))
            {
                string directoryPath = ClashSelectionFilePath.Substring(0, ClashSelectionFilePath.LastIndexOf("\\"));
                if (System.IO.Directory.Exists(directoryPath))
                {
                    openFileDialog.InitialDirectory = directoryPath;
                }
            }

            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            string path = openFileDialog.FileName.ToString();
            if (path == null)
            {
                System.Windows.Forms.MessageBox.Show(MCClashRes.UI_ErrorFilePath, "BelviLix");
                return;
            }

            ClashSelectionFilePath = path;

            TreeFilterCollector treeFilterCollector = null;
            ClearanceConfigureData configureData = null;
            bool bSaveIsRealTimeChecked = false;
            bool bSaveIsRoomChecked = false;
            bool bSaveIsSpaceChecked = false;
            bool bSaveIsRegionChecked = false;
            // Deserialize writes the level dictionary straight into the field, and every flag
            // starts false, so a flag absent from the file reads as false. The flags and configure
            // data are applied even when the filter part fails to load.
            XMLTreeFilterAndConfig_Clearance.Deserialize(path, ref treeFilterCollector, ref configureData, ref m_levelIdAndCheckStatusDic, 
                ref bSaveIsRealTimeChecked, ref bSaveIsRoomChecked, ref bSaveIsSpaceChecked, ref bSaveIsRegionChecked);
            if (configureData != null)
            {
                m_clearanceConfigureData = configureData;
            }
            IsRealTimeChecked = bSaveIsRealTimeChecked;

            m_isRoomChecked = bSaveIsRoomChecked;
            m_isSpaceChecked = bSaveIsSpaceChecked;
            m_isRegionChecked = bSaveIsRegionChecked;

            if (treeFilterCollector != null)
            {
                m_treeFilterCollector = treeFilterCollector;

                // Project checks come first, because GetElementTree keeps only the projects they
                // leave checked; the trees are then rebuilt and the loaded filters applied in the
                // constructor's order.
                SetProjectInfoStatus(treeFilterCollector);

                if (GetElementTree())
                {
                    LoadAllTreeViewData();
                    SetTreeViewDataStatus(treeFilterCollector);
                    InitTreeExtendStatus();

                    LoadSystemData();
                    SetSystemDataStatus(treeFilterCollector);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(MCClashRes.UI_LoadScfFailed, "BelviLix");
            }
        }

        /// <summary>
        /// Runs when the project drop-down closes. It snapshots the checks, moves the selected item
        /// to a checked project when the current one is unchecked, and rebuilds the trees only when
        /// some project's check differs from the last snapshot. Example: stored A=true, B=true; the
        /// user unchecks B, so the trees are rebuilt without B's data.
        /// </summary>
        public void ProjectItems_DropDownClosed()
        {
            Dictionary<string, bool> checkedStatus = new Dictionary<string, bool>();
            foreach (CheckBoxItem item in ClashProjectItems)
            {
                checkedStatus.Add(item.CheckValue, item.IsChecked);
                if (item.IsChecked)
                {
                    if (SelectedClashProjectItem == null || !SelectedClashProjectItem.IsChecked)
                    {
                        SelectedClashProjectItem = item;
                    }
                }
            }

            bool bIsChanged = false;
            foreach (KeyValuePair<string, bool> item in m_projectCheckedStatus)
            {
                if (checkedStatus[item.Key] != item.Value)
                {
                    bIsChanged = true;
                    break;
                }
            }

            if (bIsChanged)
            {
                m_projectCheckedStatus = checkedStatus;

                // The first UpdateFilter captures the current tree and system checks before
                // GetElementTree replaces the nodes, so they can be reapplied to the rebuilt
                // trees. The second records what the rebuilt trees actually hold under the new
                // project set.
                UpdateFilter();
                if (GetElementTree())
                {
                    LoadAllTreeViewData();
                    SetTreeViewDataStatus(m_treeFilterCollector);
                    InitTreeExtendStatus();

                    LoadSystemData();
                    SetSystemDataStatus(m_treeFilterCollector);
                }

                UpdateFilter();
            }
        }

        public void InitTreeExtendStatus()
        {
            if (AllCategoryTreeNodes == null)
            {
                return;
            }
            foreach (TreeNode treeNode in AllCategoryTreeNodes)
            {
                SetTreeNodeInitExtendedStatus(treeNode);
            }
        }

        /// <summary>
        /// 价施筛选按钮按下后，筛选所需要的类别
        /// </summary>
        public void MEPSegmentCategoryCheckedBtn_Click()
        {
            // Clears every leaf, then marks the Type nodes whose Value parses to one of the listed
            // Revit built-in category ids; nodes under such a Type are not visited.
            if (AllCategoryTreeNodes == null)
            {
                return;
            }
            foreach (TreeNode treeNode in AllCategoryTreeNodes)
            {
                SetTreeCheck(treeNode, false);
                CheckMEPSegmentCategory(treeNode);
            }
        }

        /// <summary>
        /// Like the MEP filter, but keeps only the Type nodes of structural framing, floors and
        /// roofs.
        /// </summary>
        public void BeamCategoryCheckedBtn_Click()
        {
            if (AllCategoryTreeNodes == null)
            {
                return;
            }
            foreach (TreeNode treeNode in AllCategoryTreeNodes)
            {
                SetTreeCheck(treeNode, false);
                CheckBeamCategory(treeNode);
            }
        }

        /// <summary>
        /// Marks the MEP segment types first, then every Family node flagged as support or hanger,
        /// wherever it sits in a tree.
        /// </summary>
        public void HangerCategoryCheckedBtn_Click()
        {
            if (AllCategoryTreeNodes == null)
            {
                return;
            }
            foreach (TreeNode treeNode in AllCategoryTreeNodes)
            {
                SetTreeCheck(treeNode, false);
                CheckMEPSegmentCategory(treeNode);
                CheckSupportAndHanger(treeNode);
            }
        }

        /// <summary>
        /// 反转选择
        /// </summary>
        public void AllCategoryInvertBtn_Click()
        {
            // Flips only leaves; inner nodes are not set directly.
            if (AllCategoryTreeNodes == null)
            {
                return;
            }
            foreach (TreeNode treeNode in AllCategoryTreeNodes)
            {
                InverCheck(treeNode);
            }
        }

        /// <summary>
        /// 全部展开
        /// </summary>
        public void AllCategoryExpandBtn_Click()
        {
            // Works on the view's tree control, not on the bound data, so it reaches only items
            // whose containers WPF has created.
            SetNodeExpandedState(m_clearanceSelectionUI.AllCategoryTree, true, true);
        }

        /// <summary>
        /// 全部折叠
        /// </summary>
        public void AllCategoryFoldBtn_Click()
        {
            // Passing true for the first level keeps the top items as they are while every deeper
            // level is collapsed.
            SetNodeExpandedState(m_clearanceSelectionUI.AllCategoryTree, false, true);
        }

        public void CheckAllVentilationSystemBtn_Click()
        {
            // The same items are reused with their checks changed; the new list instance makes the
            // bound view refresh.
            VentilationSystemItems = SetSystemItemStatus(VentilationSystemItems, true);
        }

        public void UnCheckAllVentilationSystemBtn_Click()
        {
            VentilationSystemItems = SetSystemItemStatus(VentilationSystemItems, false);
        }

        public void CheckAllPipingSystemBtn_Click()
        {
            PipingSystemTreeItems = SetSystemItemStatus(PipingSystemTreeItems, true);
        }

        public void UnCheckAllPipingSystemBtn_Click()
        {
            PipingSystemTreeItems = SetSystemItemStatus(PipingSystemTreeItems, false);
        }

        /// <summary>
        /// Returns null for a null or empty list. The property setter then stores null in
        /// m_dicTreeIndexToSystemData, which SystemFilterIsChecked treats as nothing checked.
        /// </summary>
        private List<CheckBoxItem> SetSystemItemStatus(List<CheckBoxItem> systemItems, bool bIsChecked)
        {
            if (systemItems == null || systemItems.Count == 0)
            {
                return null;
            }

            List<CheckBoxItem> updateItems = new List<CheckBoxItem>();
            foreach (CheckBoxItem item in systemItems)
            {
                item.IsChecked = bIsChecked;
                updateItems.Add(item);
            }
            return updateItems;
        }

        /// <summary>
        /// A shallow copy: the items are shared and only the list is new, which is enough to make
        /// the setter raise a change the binding reacts to.
        /// </summary>
        private List<CheckBoxItem> UpdateSystemItems(List<CheckBoxItem> srcSystemItems)
        {
            if (srcSystemItems == null)
            {
                return null;
            }

            List<CheckBoxItem> desSystemItems = new List<CheckBoxItem>();
            foreach (CheckBoxItem item in srcSystemItems)
            {
                desSystemItems.Add(item);
            }
            return desSystemItems;
        }

        /// <summary>
        /// Type node Values hold category ids as text. A Value that does not parse as an integer is
        /// left unchecked. Recursion stops at every Type node, so Family nodes below are never
        /// visited.
        /// </summary>
        private void CheckMEPSegmentCategory(TreeNode treeNode)
        {
            if (treeNode == null)
            {
                return;
            }
            if (treeNode.Option == TreeOption.Type)
            {
                int id = 0;
                bool b_check = int.TryParse(treeNode.Value, out id);
                if (b_check && (id == (int)BuiltInCategory.OST_DuctCurves
                    || id == (int)BuiltInCategory.OST_DuctFitting
                    || id == (int)BuiltInCategory.OST_PipeCurves
                    || id == (int)BuiltInCategory.OST_PipeFitting
                    || id == (int)BuiltInCategory.OST_DuctAccessory
                    || id == (int)BuiltInCategory.OST_PipeAccessory
                    || id == (int)BuiltInCategory.OST_CableTray
                    || id == (int)BuiltInCategory.OST_CableTrayFitting
                    || id == (int)BuiltInCategory.OST_Conduit
                    || id == (int)BuiltInCategory.OST_ConduitFitting
                    || id == (int)BuiltInCategory.OST_FlexDuctCurves
                    || id == (int)BuiltInCategory.OST_FlexPipeCurves
                    || id == (int)BuiltInCategory.OST_StructuralFraming
                    || id == (int)BuiltInCategory.OST_Floors
                    || id == (int)BuiltInCategory.OST_Roofs))
                {
                    treeNode.IsChecked = true;
                }
            }
            else
            {
                if (treeNode.Children != null)
                {
                    foreach (TreeNode itemNode in treeNode.Children)
                    {
                        CheckMEPSegmentCategory(itemNode);
                    }
                }
            }
        }

        private void CheckBeamCategory(TreeNode treeNode)
        {
            if (treeNode == null)
            {
                return;
            }
            if (treeNode.Option == TreeOption.Type)
            {
                int id = 0;
                bool b_check = int.TryParse(treeNode.Value, out id);
                if (b_check && (id == (int)BuiltInCategory.OST_StructuralFraming
                    || id == (int)BuiltInCategory.OST_Floors
                    || id == (int)BuiltInCategory.OST_Roofs))
                {
                    treeNode.IsChecked = true;
                }
            }
            else
            {
                if (treeNode.Children != null)
                {
                    foreach (TreeNode itemNode in treeNode.Children)
                    {
                        CheckBeamCategory(itemNode);
                    }
                }
            }
        }

        /// <summary>
        /// Recursion stops at the first flagged Family on each path; any other node passes the
        /// search down to its children.
        /// </summary>
        private void CheckSupportAndHanger(TreeNode treeNode)
        {
            if (treeNode == null)
            {
                return;
            }
            if (treeNode.Option == TreeOption.Family && treeNode.IsSupportHangerType)
            {
                treeNode.IsChecked = true;
            }
            else
            {
                if (treeNode.Children != null)
                {
                    foreach (TreeNode itemNode in treeNode.Children)
                    {
                        CheckSupportAndHanger(itemNode);
                    }
                }
            }
        }

        /// <summary>
        /// Leaves flip one by one, so a Type with two checked leaves and one unchecked ends up with
        /// one checked and two unchecked.
        /// </summary>
        private void InverCheck(TreeNode treeNode)
        {
            if (treeNode == null)
            {
                return;
            }

            if (treeNode.Children == null || treeNode.Children.Count == 0)
            {
                treeNode.IsChecked = !treeNode.IsChecked;
                return;
            }

            foreach (TreeNode node in treeNode.Children)
            {
                InverCheck(node);
            }
        }

        /// <summary>
        /// Sets only leaves, like InverCheck; the button handlers call it with false to clear a
        /// tree before marking a preset.
        /// </summary>
        private void SetTreeCheck(TreeNode treeNode, bool bIsCheck)
        {
            if (treeNode == null)
            {
                return;
            }
            if (treeNode.Children == null || treeNode.Children.Count == 0)
            {
                treeNode.IsChecked = bIsCheck;
                return;
            }

            foreach (TreeNode node in treeNode.Children)
            {
                SetTreeCheck(node, bIsCheck);
            }
        }

        /// <summary>
        /// Walks the item containers depth first. When a node's children have not been generated
        /// yet, UpdateLayout is called to create them, so the walk can go deeper. Items without a
        /// container are skipped, and any exception ends the walk silently.
        /// </summary>
        private void SetNodeExpandedState(ItemsControl control, bool expandNode, bool notTreatFirstLevel)
        {
            try
            {
                if (control != null)
                {
                    foreach (object obj in control.Items)
                    {
                        TreeViewItem treeNode = control.ItemContainerGenerator.ContainerFromItem(obj) as TreeViewItem;
                        if (treeNode != null)
                        {
                            if (treeNode.HasItems)
                            {
                                // The first level is changed only when expanding; nested calls
                                // pass false, so every lower level is changed either way.
                                if (!notTreatFirstLevel | expandNode)
                                    treeNode.IsExpanded = expandNode;
                                if (treeNode.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                                    treeNode.UpdateLayout();
                                SetNodeExpandedState(treeNode, expandNode, false);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Falls back through three sources: the cached data, then data loaded from file through
        /// ClearanceSettingData, then the document's own settings. For the last source an empty
        /// header text colour or height is filled from resources. The result is never written to
        /// the cache here.
        /// </summary>
        private ClearanceConfigureData GetConfigureData()
        {
            ClearanceConfigureData clearanceConfigureData = null;
            if (m_clearanceConfigureData == null)
            {
                clearanceConfigureData = m_clearanceSettingData.LoadConfigureDataFromFile();
                if (clearanceConfigureData == null)
                {
                    bool bRetIsDefault = false;
                    clearanceConfigureData = m_clearanceSettingData.GetConfigureData(m_uiDoc.Document.GetHashCode(), ref bRetIsDefault);
                    if (string.IsNullOrEmpty(clearanceConfigureData.m_headerTextColor))
                    {
                        clearanceConfigureData.m_headerTextColor = MCClashRes.ColorText;
                    }
                    if (string.IsNullOrEmpty(clearanceConfigureData.m_headerTextHeight))
                    {
                        clearanceConfigureData.m_headerTextHeight = MCClashRes.ClearanceHeight;
                    }
                }
            }
            else
            {
                clearanceConfigureData = m_clearanceConfigureData;
            }

            return clearanceConfigureData;
        }

        /// <summary>
        /// Returns null when the trees are missing or no tree has a checked leaf, so UpdateFilter
        /// can tell there is nothing to add.
        /// </summary>
        private Dictionary<TreeIndex, TreeFilter> ConvertTreeStatusToFilters()
        {
            if (m_dicTreeIndexToTrees == null)
            {
                return null;
            }
            Dictionary<TreeIndex, TreeFilter> treeTreeFilter = null;
            foreach (KeyValuePair<TreeIndex, List<TreeNode>> item in m_dicTreeIndexToTrees)
            {
                TreeIndex treeIndex = item.Key;
                List<TreeNode> treeNodes = item.Value;

                if (treeNodes == null || treeNodes.Count < 1)
                {
                    continue;
                }
                // one tree node = one tree type
                TreeNode treeRoot = treeNodes[0];

                TreeFilter filter = CreatTreeFilter(treeRoot, treeIndex);
                if (filter != null)
                {
                    if (treeTreeFilter == null)
                    {
                        treeTreeFilter = new Dictionary<TreeIndex, TreeFilter>();
                    }
                    treeTreeFilter.Add(treeIndex, filter);
                }
            }
            if (treeTreeFilter != null && treeTreeFilter.Count > 0)
            {
                return treeTreeFilter;
            }
            return null;
        }

        /// <summary>
        /// 创建TreeFilter
        /// </summary>
        /// <param name="treeRoot"></param>
        /// <param name="treeIndex"></param>
        /// <returns></returns>
        private TreeFilter CreatTreeFilter(TreeNode treeRoot, TreeIndex treeIndex)//统一（Visibility/Clash/Clearance树结构）
        {
            if (treeRoot == null)
            {
                return null;
            }
            // The options match the grouping used to build each tree; an index outside the six
            // disciplines leaves options null.
            Dictionary<TreeOption, bool> options = null;
            if (treeIndex == TreeIndex.SelectionBVentilation ||
                treeIndex == TreeIndex.SelectionBPiping ||
                treeIndex == TreeIndex.SelectionBElectrical ||
                treeIndex == TreeIndex.SelectionBOther)
            {
                options = new Dictionary<TreeOption, bool> {
                        { TreeOption.Type,   true },  { TreeOption.Family, true }
                };
            }
            else if (treeIndex == TreeIndex.SelectionBArchitectural ||
                   treeIndex == TreeIndex.SelectionBStructural)
            {
                options = new Dictionary<TreeOption, bool> {
                        { TreeOption.Type,   true }
                };
            }

            TreeFilterValueNode root = CreateFilterValueRoot(treeRoot);
            if (root == null)
            {
                return null;
            }

            TreeFilter treefilter = new TreeFilter();
            treefilter.m_treeIdx = treeIndex;
            treefilter.m_options = options;
            treefilter.m_valueRoot = root;
            return treefilter;
        }

        /// <summary>
        /// 创建TreeNode树的FilterValue
        /// </summary>
        /// <param name="treeRoot"></param>
        /// <returns></returns>
        private TreeFilterValueNode CreateFilterValueRoot(TreeNode treeRoot)//统一（Visibility/Clash/Clearance树结构）
        {
            SetIsAddToFilterFlag(treeRoot, false);//初始都是false

            // Three passes: clear every flag, flag each checked leaf together with all its
            // ancestors, then copy only the flagged nodes. The root comes back null when no leaf
            // is checked.
            UpdateIsAddToFilterStatus(treeRoot);

            TreeFilterValueNode eleRoot = CreateTreeFilterValueNode(treeRoot);

            return eleRoot;
        }

        private void SetIsAddToFilterFlag(TreeNode treeNode, bool bIsAddToFilter)//统一（Visibility/Clash/Clearance树结构）
        {
            if (treeNode == null)
            {
                return;
            }
            treeNode.IsAddToFilter = bIsAddToFilter;
            if (treeNode.Children != null)
            {
                foreach (TreeNode node in treeNode.Children)
                {
                    SetIsAddToFilterFlag(node, bIsAddToFilter);
                }
            }
        }

        private void UpdateIsAddToFilterStatus(TreeNode treeNode)//统一（Visibility/Clash/Clearance树结构）
        {
            if (treeNode == null)
            {
                return;
            }
            if (treeNode.Children == null || treeNode.Children.Count == 0)//说明是Leaf
            {
                // Reads IsChecked.Value, so every leaf reached here must hold a definite check
                // state.
                if (treeNode.IsChecked.Value)
                {
                    SetParentFlilterFlag(treeNode);
                }
            }
            else
            {
                foreach (TreeNode node in treeNode.Children)
                {
                    UpdateIsAddToFilterStatus(node);
                }
            }
        }

        /// <summary>
        /// True as soon as any leaf below is checked. Example: a tree whose only checked leaf is
        /// one Family under the third Type returns true after visiting the first three Type
        /// branches.
        /// </summary>
        private bool TreeIsChecked(TreeNode treeNode)
        {
            if (treeNode == null)
            {
                return false;
            }

            if (treeNode.Children == null || treeNode.Children.Count == 0)
            {
                if (treeNode.IsChecked.Value)
                {
                    return true;
                }
                return false;
            }

            foreach (TreeNode node in treeNode.Children)
            {
                if (TreeIsChecked(node))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Null and empty lists both count as nothing checked.
        /// </summary>
        private bool SystemFilterIsChecked(List<CheckBoxItem> systemItems)
        {
            if (systemItems == null)
            {
                return false;
            }
            foreach (CheckBoxItem item in systemItems)
            {
                if (item.IsChecked)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Climbs the Parent links to the root, so one checked leaf F under Type T under root R
        /// flags F, T and R.
        /// </summary>
        private void SetParentFlilterFlag(TreeNode treeNode)//统一（Visibility/Clash/Clearance树结构）
        {
            if (treeNode == null)
            {
                return;
            }
            treeNode.IsAddToFilter = true;

            if (treeNode.Parent != null)
            {
                SetParentFlilterFlag(treeNode.Parent);
            }
        }

        /// <summary>
        /// Children are keyed by their node Value, so siblings must have distinct Values. A flagged
        /// leaf gets a node whose m_childs stays null. Example: root R with Type T1 holding checked
        /// Family F1 and unchecked F2 yields R → {T1 → {F1}}.
        /// </summary>
        private TreeFilterValueNode CreateTreeFilterValueNode(TreeNode treeRoot)
        {
            if (treeRoot == null || !treeRoot.IsAddToFilter)
            {
                return null;
            }
            TreeFilterValueNode result = new TreeFilterValueNode();

            if (treeRoot.IsAddToFilter && treeRoot.Children.Count > 0)
            {
                result.m_childs = new Dictionary<string, TreeFilterValueNode>();
                foreach (TreeNode child in treeRoot.Children)
                {
                    TreeFilterValueNode childvalueNode = CreateTreeFilterValueNode(child);
                    if (childvalueNode != null)
                    {
                        result.m_childs.Add(child.Value, childvalueNode);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Each discipline's checked systems become the direct children of a value root with null
        /// subtrees. A discipline with no checked system contributes no filter.
        /// </summary>
        private Dictionary<TreeIndex, TreeFilter> ConvertSystemStatusToFilters()
        {
            if (m_dicTreeIndexToSystemData == null)
            {
                return null;
            }
            Dictionary<TreeIndex, TreeFilter> treeSystemFilter = null;
            foreach (KeyValuePair<TreeIndex, List<CheckBoxItem>> item in m_dicTreeIndexToSystemData)
            {
                TreeIndex treeIndex = item.Key;
                List<CheckBoxItem> systemItems = item.Value;

                if (systemItems == null || systemItems.Count < 1)
                {
                    continue;
                }

                TreeFilterValueNode root = new TreeFilterValueNode();
                root.m_childs = new Dictionary<string, TreeFilterValueNode>();
                foreach (CheckBoxItem systemItem in systemItems)
                {
                    if (systemItem.IsChecked)
                    {
                        root.m_childs.Add(systemItem.CheckValue, null);
                    }
                }

                TreeFilter filter = null;
                if (root.m_childs.Count > 0)
                {
                    filter = new TreeFilter();
                    filter.m_treeIdx = treeIndex;
                    filter.m_options = new Dictionary<TreeOption, bool> { { TreeOption.System, true } };
                    filter.m_valueRoot = root;
                }

                if (filter != null)
                {
                    if (treeSystemFilter == null)
                    {
                        treeSystemFilter = new Dictionary<TreeIndex, TreeFilter>();
                    }
                    treeSystemFilter.Add(treeIndex, filter);
                }
            }
            if (treeSystemFilter != null && treeSystemFilter.Count > 0)
            {
                return treeSystemFilter;
            }
            return null;
        }

        /// <summary>
        /// Checked projects are stored by their CheckValue with the Project option; with none
        /// checked the result is null, and UpdateFilter then writes no SelectionProject entry.
        /// </summary>
        private TreeFilter ConvertProjectStatusToFilters()
        {
            if (ClashProjectItems == null || ClashProjectItems.Count == 0)
            {
                return null;
            }

            TreeIndex treeIndex = TreeIndex.SelectionProject;
            List<CheckBoxItem> projectItems = ClashProjectItems;
            TreeFilterValueNode root = new TreeFilterValueNode();
            root.m_childs = new Dictionary<string, TreeFilterValueNode>();
            foreach (CheckBoxItem projectItem in projectItems)
            {
                if (projectItem.IsChecked)
                {
                    root.m_childs.Add(projectItem.CheckValue, null);
                }
            }

            TreeFilter filter = null;
            if (root.m_childs.Count > 0)
            {
                filter = new TreeFilter();
                filter.m_treeIdx = treeIndex;
                filter.m_options = new Dictionary<TreeOption, bool> { { TreeOption.Project, true } };
                filter.m_valueRoot = root;
            }

            if (filter != null)
            {
                return filter;
            }
            return null;
        }
        #endregion

        #region Field

        /// <summary>
        /// Replaced by the floor dialog on OK or by a loaded file, and passed on to Serialize as it
        /// stands.
        /// </summary>
        public Dictionary<string, bool> m_levelIdAndCheckStatusDic;
        /// <summary>
        /// Set from saved settings at start, then replaced by each UpdateFilter or successful load.
        /// </summary>
        public TreeFilterCollector m_treeFilterCollector;

        private Views.ClearanceSelectionUI m_clearanceSelectionUI;

        private UIDocument m_uiDoc;

        private Dictionary<ClashDiscipline, List<TreeElement>> m_dicDisciTotreeElements;

        private Dictionary<ClashDiscipline, List<TreeElement>> m_dicDisciToSystemTreeElements;

        private Dictionary<ClashDiscipline, TreeEleNode> m_dicDisciToElementTree;
        private Dictionary<ClashDiscipline, TreeEleNode> m_dicSystemDisciToElementTree;

        private Dictionary<TreeIndex, List<TreeNode>> m_dicTreeIndexToTrees;
        /// <summary>
        /// Created at construction so the system list setters can write into it before
        /// LoadSystemData first replaces it.
        /// </summary>
        private Dictionary<TreeIndex, List<CheckBoxItem>> m_dicTreeIndexToSystemData = new Dictionary<TreeIndex, List<CheckBoxItem>>();

        private List<TreeIndex> m_allTreeIndex;

        /// <summary>
        /// Outer key is the project key, inner key the discipline; GetElementTree merges the
        /// entries of checked projects.
        /// </summary>
        private Dictionary<string, Dictionary<ClashDiscipline, List<TreeElement>>> m_CataAndFamliyData;

        private Dictionary<string, List<TreeElement>> m_ventiSystems;
        private Dictionary<string, List<TreeElement>> m_pipeSystems;

        public ClearanceConfigureData m_clearanceConfigureData;

        /// <summary>
        /// The project checks from the last rebuild; ProjectItems_DropDownClosed compares against
        /// it to skip rebuilds when nothing changed.
        /// </summary>
        private Dictionary<string, bool> m_projectCheckedStatus;

        private ClearanceSettingData m_clearanceSettingData;

        /// <summary>
        /// DoNothing until the OK or Cancel handler runs.
        /// </summary>
        public UIReturnType iRetType;

        private bool m_IsRealTimeChecked;

        private List<TreeNode> m_AllCategoryTreeNodes;
        private List<CheckBoxItem> m_PipingSystemTreeItems;
        private List<CheckBoxItem> m_VentilationSystemItems;

        private CheckBoxItem m_SelectedVentilationItem;
        private CheckBoxItem m_SelectedPipingItem;

        private List<CheckBoxItem> m_ClashProjectItems;
        private CheckBoxItem m_SelectedClashProjectItem;

        public RelayCommand m_SaveClashSelectionCommand;
        public RelayCommand m_FloorSettingCommand;
        public RelayCommand m_SaveSelectionFileCommand;
        public RelayCommand m_SaveAsSelectionFileCommand;
        public RelayCommand m_CancelSelectionCommand;
        public RelayCommand m_ConfigureCommand;
        public RelayCommand m_UnCheckAllVentilationSystemCommand;
        public RelayCommand m_CheckAllVentilationSystemCommand;
        public RelayCommand m_UnCheckAllPipingSystemCommand;
        public RelayCommand m_CheckAllPipingSystemCommand;
        public RelayCommand m_mepSegmentCategoryCheckedBtnCommand;
        public RelayCommand m_beamCategoryCheckedBtnCommand;
        public RelayCommand m_hangerCategoryCheckedBtnCommand;
        public RelayCommand m_AllCategoryInvertBtnCommand;
        public RelayCommand m_AllCategoryFoldBtnCommand;
        public RelayCommand m_AllCategoryExpandBtnCommand;
        public RelayCommand m_ClashSelectionLoadBtnCommand;
        public RelayCommand m_ProjectCheckCommand;

        private string m_ClashSelectionTip;

        private string m_ClashSelectionFilePath;

        /// <summary>
        /// These three flags are never edited in this view model; they come from settings or a
        /// loaded file and are written back by the save commands.
        /// </summary>
        bool m_isRoomChecked = true;    // 是否勾画房间设备
        bool m_isSpaceChecked = true; // 是否勾画空间设备
        bool m_isRegionChecked = true; // 是否勾画区域设备

        #endregion

    }
}
