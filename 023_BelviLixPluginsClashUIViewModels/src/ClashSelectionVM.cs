/*
 * Backs the Revit clash-selection dialog. From the open document it builds two checkable
 * category/family trees, "Selection A" for the MEP-style disciplines and "Selection B" for every
 * discipline, plus ventilation and piping system checklists and a project checklist. It then
 * restores their check marks from a stored TreeFilterCollector. Construction and file loading
 * share one chain: apply project checks, build element trees for checked projects only, convert
 * them to UI nodes, apply filter checks, set expansion, then load and check systems. UpdateFilter
 * turns the UI state back into per-TreeIndex TreeFilter objects, which the save, export and .scf
 * file commands write out. ClashSelectionIsOK gates those commands and rewrites ClashSelectionTip.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Clash.UI.Views;
using RalreRen;
#endregion // Namespaces

namespace BelviLix.Plugins.Clash.UI.ViewModels
{
  /// <summary>
  /// Two dictionaries carry most of the shared state. m_dicTreeIndexToTrees maps each TreeIndex to
  /// the UI root nodes of one tree, and m_dicTreeIndexToSystemData maps the two system keys to
  /// their checklists. Validation, filter conversion and status restoring all read these two maps,
  /// so they must be rebuilt whenever the trees are.
  /// </summary>
  internal class ClashSelectionVM : CBaseViewModel
  {
    /// <summary>
    /// Current filter set. UpdateFilter and a successful file load replace it with a new instance.
    /// It is public, so whoever owns the dialog can read the last applied state once the window
    /// closes.
    /// </summary>
    public TreeFilterCollector m_treeFilterCollector;
    /// <summary>
    /// Stays null until the configure dialog returns OK or a loaded .scf file carries configure
    /// data. While it is null, GetConfigureData reads the configuration from the settings store
    /// instead.
    /// </summary>
    public ConfigureData m_configureData;
    /// <summary>
    /// Backing list for ViewRangeIds; writes should go through the property so the view-range
    /// checkbox stays in step.
    /// </summary>
    private List<Int64> m_viewRangeIds;
    private ClashSelectionUI m_clashSelectionUI;
    private UIDocument m_uiDoc;
    /// <summary>
    /// Element lists per discipline, merged across every checked project; GetElementTree rebuilds
    /// this on each call.
    /// </summary>
    private Dictionary<ClashDiscipline, List<TreeElement>> m_dicDisciTotreeElements;
    /// <summary>
    /// Same merge for MEP systems, holding only the Ventilation and Piping keys and only when the
    /// document reported systems of that kind.
    /// </summary>
    private Dictionary<ClashDiscipline, List<TreeElement>> m_dicDisciToSystemTreeElements;

    /// <summary>
    /// One element tree per discipline. Structural and Architectural trees are grouped by category
    /// only; every other discipline is grouped by category and then family.
    /// </summary>
    private Dictionary<ClashDiscipline, TreeEleNode> m_dicDisciToElementTree;
    /// <summary>
    /// One single-level tree per system discipline, grouped by System only.
    /// </summary>
    private Dictionary<ClashDiscipline, TreeEleNode> m_dicSystemDisciToElementTree;
    /// <summary>
    /// Maps each TreeIndex to a one-element list holding a discipline root. A ventilation, piping,
    /// electrical or generic model tree is stored twice: the original under a SelectionB key and a
    /// deep copy under the matching SelectionA key, so the two sides can be checked independently.
    /// Architectural and Structural trees appear only under B keys.
    /// </summary>
    private Dictionary<TreeIndex, List<TreeNode>> m_dicTreeIndexToTrees;
    /// <summary>
    /// Created inline rather than left null because the PipingSystemTreeItems and
    /// VentilationSystemItems setters write into it, and those setters may run before
    /// LoadSystemData replaces the dictionary.
    /// </summary>
    private Dictionary<TreeIndex, List<CheckBoxItem>> m_dicTreeIndexToSystemData = new Dictionary<TreeIndex, List<CheckBoxItem>>();
    /// <summary>
    /// Filled by InitTreeIndex. ClashSelectionIsOK uses membership in these two lists to decide
    /// which side, A or B, a checked tree counts for.
    /// </summary>
    private List<TreeIndex> m_mepTreeIndex;
    private List<TreeIndex> m_allTreeIndex;

    /// <summary>
    /// The outer key is a project key compared with CheckBoxItem.CheckValue of the project items;
    /// the inner map holds element lists per discipline for that project.
    /// </summary>
    private Dictionary<string, Dictionary<ClashDiscipline, List<TreeElement>>> m_CataAndFamliyData;
    private Dictionary<string, List<TreeElement>> m_ventiSystems;
    private Dictionary<string, List<TreeElement>> m_pipeSystems;

    /// <summary>
    /// Project check state as last applied to the trees. ProjectItems_DropDownClosed compares the
    /// live checkboxes against it to decide whether the trees must be rebuilt.
    /// </summary>
    private Dictionary<string, bool> m_projectCheckedStatus;
    ClashSettingData m_clashSettingData;
    /// <summary>
    /// Starts as eUIReturnTypeInit. The save, BCF export and cancel handlers set it just before
    /// closing the dialog, so the caller can tell which button ended it.
    /// </summary>
    public UIReturnType iRetType;

    #region private var
    private bool m_IsRealTimeChecked;
    private bool m_IsIncludeClosedWorksetChecked;
    private bool m_IsViewRangeChecked;
    private List<TreeNode> m_MepCategoryTreeNodes;
    private List<TreeNode> m_AllCategoryTreeNodes;
    private List<CheckBoxItem> m_PipingSystemTreeItems;
    private List<CheckBoxItem> m_VentilationSystemItems;
    private CheckBoxItem m_SelectedVentilationItem;
    private CheckBoxItem m_SelectedPipingItem;
    private List<CheckBoxItem> m_ClashProjectItems;
    private CheckBoxItem m_SelectedClashProjectItem;

    public RelayCommand m_SaveClashSelectionCommand;
    public RelayCommand m_ExportToBCFCommand;
    public RelayCommand m_ViewRangeCommand;
    public RelayCommand m_SaveSelectionFileCommand;
    public RelayCommand m_SaveAsSelectionFileCommand;
    public RelayCommand m_CancelSelectionCommand;
    public RelayCommand m_ConfigureCommand;
    public RelayCommand m_UnCheckAllVentilationSystemCommand;
    public RelayCommand m_CheckAllVentilationSystemCommand;
    public RelayCommand m_UnCheckAllPipingSystemCommand;
    public RelayCommand m_CheckAllPipingSystemCommand;
    public RelayCommand m_AllCategoryInvertBtnCommand;
    public RelayCommand m_AllCategoryCheckedAllBtnCommand;
    public RelayCommand m_AllCategoryCheckedNoneBtnCommand;
    public RelayCommand m_AllCategoryFoldBtnCommand;
    public RelayCommand m_AllCategoryExpandBtnCommand;
    public RelayCommand m_MepCategoryCheckedNoneBtnCommand;
    public RelayCommand m_MepCategoryCheckedAllBtnCommand;
    public RelayCommand m_MepCategoryInvertBtnCommand;
    public RelayCommand m_MepCategoryFoldBtnCommand;
    public RelayCommand m_MepCategoryExpandBtnCommand;
    public RelayCommand m_ClashSelectionLoadBtnCommand;
    public RelayCommand m_ProjectCheckCommand;

    private string m_ClashSelectionTip;
    private string m_ClashSelectionFilePath;
    #endregion

    /// <summary>
    /// The order of steps matters. InitProjectInfo must come after m_uiDoc is assigned, because it
    /// reads that field. SetProjectInfoStatus must run before GetElementTree, because only checked
    /// projects contribute elements. When GetElementTree reports no category data, no trees or
    /// system lists are loaded and m_dicTreeIndexToTrees stays null, which makes ClashSelectionIsOK
    /// return false.
    /// </summary>
    public ClashSelectionVM(UIDocument _uiDoc, ClashSettingData clashSettingData, ClashSelectionUI selectDisciplinesUI, Boolean bEnableRun)
    {
      this.m_clashSettingData = clashSettingData;
      RunClashCheckingVisibility = Visibility.Visible;
      // Hidden rather than Collapsed keeps the run control's layout space in the window while it
      // is not shown.
      if (!bEnableRun)
      {
        RunClashCheckingVisibility = Visibility.Hidden;
      }
      // Images are loaded first so the bound PlusAlt and MinusAlt properties are set before any
      // later step raises a change.
      InitPictureData();
      iRetType = UIReturnType.eUIReturnTypeInit;
      // GetCategoryData takes the parameter directly because m_uiDoc is not assigned yet at this
      // point.
      GetCategoryData(_uiDoc);

      // The settings store is keyed by the document's hash code; the real-time, closed-workset and
      // view-range reads below use the same key.
      TreeFilterCollector treeFilterCollector = clashSettingData.GetTreeFilterCollector(_uiDoc.Document.GetHashCode());
      m_treeFilterCollector = treeFilterCollector;

      m_uiDoc = _uiDoc;
      m_clashSelectionUI = selectDisciplinesUI;
      initCommandData();
      InitTreeIndex();

      IsRealTimeChecked = clashSettingData.GetRealTimeON(_uiDoc.Document.GetHashCode());
      IsIncludeClosedWorksetChecked = clashSettingData.GetInculdeClosedWorkset(_uiDoc.Document.GetHashCode());
      // Going through the property also sets IsViewRangeChecked: true only for a non-null,
      // non-empty list.
      ViewRangeIds = clashSettingData.GetViewRange(_uiDoc.Document.GetHashCode());
      InitProjectInfo();
      // May uncheck projects that the stored filter does not list; this affects which elements the
      // next call gathers.
      SetProjectInfoStatus(m_treeFilterCollector);
      // Each following step depends on the one before. LoadAllTreeViewData fills
      // m_dicTreeIndexToTrees, SetTreeViewDataStatus reads that map, and SetSystemDataStatus only
      // clears and sets items that LoadSystemData has created.
      if (GetElementTree())
      {
        LoadAllTreeViewData();
        SetTreeViewDataStatus(m_treeFilterCollector);
        InitTreeExtendStatus();
        LoadSystemData();
        SetSystemDataStatus(m_treeFilterCollector);
      }
    }

    /// <summary>
    /// 初始化树的类型
    /// </summary>
    private void InitTreeIndex()
    {
      //注意此处的顺序要与扫描的结果对应,注意
      m_mepTreeIndex = new List<TreeIndex> { TreeIndex.SelectionAVentilation, TreeIndex.SelectionAPiping, TreeIndex.SelectionAElectrical, TreeIndex.SelectionAGenericModel };
      // Selection A holds four disciplines and Selection B adds Architectural and Structural,
      // making six. Validation tests only membership in these lists, not position.
      m_allTreeIndex = new List<TreeIndex> { TreeIndex.SelectionBVentilation, TreeIndex.SelectionBPiping, TreeIndex.SelectionBElectrical, TreeIndex.SelectionBArchitectural, TreeIndex.SelectionBStructural, TreeIndex.SelectionBGenericModel};
    }

    #region property
    /// <summary>
    /// Set only in the constructor. Unlike the other properties here, it raises no PropertyChanged.
    /// </summary>
    public Visibility RunClashCheckingVisibility
    {
      get;
      set;
    }

    public bool IsRealTimeChecked
    {
      get { return m_IsRealTimeChecked; }
      set
      {
        m_IsRealTimeChecked = value;
        OnPropertyChanged("IsRealTimeChecked");
      }
    }

    public bool IsIncludeClosedWorksetChecked
    {
      get { return m_IsIncludeClosedWorksetChecked; }
      set
      {
        m_IsIncludeClosedWorksetChecked = value;
        OnPropertyChanged("IsIncludeClosedWorksetChecked");
      }
    }

    public bool IsViewRangeChecked
    {
      get { return m_IsViewRangeChecked; }
      set
      {
        m_IsViewRangeChecked = value;
        OnPropertyChanged("IsViewRangeChecked");
      }
    }

    public List<Int64> ViewRangeIds
    {
      get { return m_viewRangeIds; }
      set
      {
        m_viewRangeIds = value;
        // Example: an empty list, or null, unticks the view-range checkbox, while a list of two
        // ids ticks it.
        IsViewRangeChecked = m_viewRangeIds != null && m_viewRangeIds.Count > 0 ? true : false;
      }
    }

    public List<TreeNode> MepCategoryTreeNodes
    {
      get { return m_MepCategoryTreeNodes; }
      set
      {
        m_MepCategoryTreeNodes = value;
        OnPropertyChanged("MepCategoryTreeNodes");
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
    /// The setter also stores the list in m_dicTreeIndexToSystemData under SystemPiping. Validation
    /// and filter conversion read the dictionary rather than this field, so both always see the
    /// list last assigned here, including null.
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
    /// Mirrors PipingSystemTreeItems for the SystemVentilation key; assign a new list instance to
    /// make the bound view refresh.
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
    /// <summary>
    /// InitProjectInfo and SetProjectInfoStatus assign the list through this setter.
    /// ProjectItems_DropDownClosed and ConvertProjectStatusToFilters read IsChecked from these
    /// items.
    /// </summary>
    public List<CheckBoxItem> ClashProjectItems
    {
      get { return m_ClashProjectItems; }
      set
      {
        m_ClashProjectItems = value;
        OnPropertyChanged("ClashProjectItems");
      }
    }

    /// <summary>
    /// Only updated so the project dropdown shows a checked project. InitProjectInfo,
    /// SetProjectInfoStatus and ProjectItems_DropDownClosed move it to a checked item, and it
    /// becomes null when none is checked.
    /// </summary>
    public CheckBoxItem SelectedClashProjectItem
    {
      get { return m_SelectedClashProjectItem; }
      set
      {
        m_SelectedClashProjectItem = value;
        OnPropertyChanged("SelectedClashProjectItem");
      }
    }

    /// <summary>
    /// The ICommand getters below each return the RelayCommand field built once by initCommandData;
    /// they do not create new instances.
    /// </summary>
    public ICommand SaveClashSelectionCommand
    {
      get
      {
        return m_SaveClashSelectionCommand;
      }
    }

    public ICommand ExportToBCFCommand
    {
      get
      {
        return m_ExportToBCFCommand;
      }
    }

    public ICommand ViewRangeCommand
    {
      get
      {
        return m_ViewRangeCommand;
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
    //取消选择过滤器文件的响应函数
    public ICommand CancelSelectionCommand
    {
      get
      {
        return m_CancelSelectionCommand;
      }
    }
    //切换到选择过滤器库的响应函数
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

    public ICommand AllCategoryInvertBtnCommand
    {
      get
      {
        return m_AllCategoryInvertBtnCommand;
      }
    }

    public ICommand AllCategoryCheckedAllBtnCommand
    {
      get
      {
        return m_AllCategoryCheckedAllBtnCommand;
      }
    }

    public ICommand AllCategoryCheckedNoneBtnCommand
    {
      get
      {
        return m_AllCategoryCheckedNoneBtnCommand;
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

    public ICommand MepCategoryCheckedNoneBtnCommand
    {
      get
      {
        return m_MepCategoryCheckedNoneBtnCommand;
      }
    }

    public ICommand MepCategoryCheckedAllBtnCommand
    {
      get
      {
        return m_MepCategoryCheckedAllBtnCommand;
      }
    }

    public ICommand MepCategoryInvertBtnCommand
    {
      get
      {
        return m_MepCategoryInvertBtnCommand;
      }
    }

    public ICommand MepCategoryFoldBtnCommand
    {
      get
      {
        return m_MepCategoryFoldBtnCommand;
      }
    }

    public ICommand MepCategoryExpandBtnCommand
    {
      get
      {
        return m_MepCategoryExpandBtnCommand;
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

    public string ClashSelectionTip
    {
      get { return m_ClashSelectionTip; }
      set
      {
        m_ClashSelectionTip = value;
        OnPropertyChanged("ClashSelectionTip");
      }
    }

    /// <summary>
    /// Remembers the last saved or loaded .scf path. The save handler overwrites it without asking,
    /// and its folder seeds the initial directory of the file dialogs.
    /// </summary>
    public string ClashSelectionFilePath
    {
      get { return m_ClashSelectionFilePath; }
      set
      {
        m_ClashSelectionFilePath = value;
        OnPropertyChanged("ClashSelectionFilePath");
      }
    }

    /// <summary>
    /// PlusAlt and MinusAlt are assigned once in InitPictureData and raise no change notification.
    /// </summary>
    public System.Windows.Media.Imaging.BitmapImage PlusAlt { get; set; }

    public System.Windows.Media.Imaging.BitmapImage MinusAlt { get; set; }

    #endregion ///<!-- property

    #region 内部方法
    /// <summary>
    /// 初始化UI控件的获取命令
    /// </summary>
    private void initCommandData()
    {
      // Only the export, save-and-close, save and save-as commands get a can-execute predicate,
      // and all four use ClashSelectionIsOK. Each evaluation of those predicates therefore also
      // rewrites ClashSelectionTip. The other commands below have no predicate.
      m_ExportToBCFCommand = new RelayCommand(
        param => this.ExportToBCFCExecute(),
        param => this.CanExportToBCF());

      m_ViewRangeCommand = new RelayCommand(
        param => this.ViewRangeExecute());

      m_SaveClashSelectionCommand = new RelayCommand(
     param => this.SaveClashSelectionExecute(),
     param => this.CanSaveClashSelection());

      m_SaveSelectionFileCommand = new RelayCommand(
        param => this.SaveSelectionFileExecute(),
        param => this.CanSaveSelection());

      m_SaveAsSelectionFileCommand = new RelayCommand(
       param => this.SaveAsSelectionFileExecute(),
       param => this.CanSaveAsSelection());

      m_CancelSelectionCommand = new RelayCommand(
       param => this.CancelSelectionExecute());

      // Opens the configure dialog; its result feeds GetConfigureData for later saves.
      m_ConfigureCommand = new RelayCommand(
        param => this.ClashDisciplinesConfigureBtn_Click());

      m_UnCheckAllVentilationSystemCommand = new RelayCommand(
       param => this.UnCheckAllVentilationSystemBtn_Click());

      m_CheckAllVentilationSystemCommand = new RelayCommand(
        param => this.CheckAllVentilationSystemBtn_Click());

      m_UnCheckAllPipingSystemCommand = new RelayCommand(
       param => this.UnCheckAllPipingSystemBtn_Click());

      m_CheckAllPipingSystemCommand = new RelayCommand(
        param => this.CheckAllPipingSystemBtn_Click());

      m_AllCategoryInvertBtnCommand = new RelayCommand(
        param => this.AllCategoryInvertBtn_Click());

      m_AllCategoryCheckedAllBtnCommand = new RelayCommand(
        param => this.AllCategoryCheckedAllBtn_Click());

      m_AllCategoryCheckedNoneBtnCommand = new RelayCommand(
       param => this.AllCategoryCheckedNoneBtn_Click());

      m_AllCategoryFoldBtnCommand = new RelayCommand(
       param => this.AllCategoryFoldBtn_Click());

      m_AllCategoryExpandBtnCommand = new RelayCommand(
        param => this.AllCategoryExpandBtn_Click());

      m_MepCategoryCheckedNoneBtnCommand = new RelayCommand(
       param => this.MepCategoryCheckedNoneBtn_Click());

      m_MepCategoryCheckedAllBtnCommand = new RelayCommand(
        param => this.MepCategoryCheckedAllBtn_Click());

      m_MepCategoryInvertBtnCommand = new RelayCommand(
        param => this.MepCategoryInvertBtn_Click());

      m_MepCategoryFoldBtnCommand = new RelayCommand(
        param => this.MepCategoryFoldBtn_Click());

      m_MepCategoryExpandBtnCommand = new RelayCommand(
        param => this.MepCategoryExpandBtn_Click());

      // Loads a saved .scf selection and rebuilds the trees from it.
      m_ClashSelectionLoadBtnCommand = new RelayCommand(
        param => this.ClashSelectionLoadBtn_Click());

      // Bound to the project dropdown; the handler rebuilds trees only when the set of checked
      // projects actually changed.
      m_ProjectCheckCommand = new RelayCommand(
       param => this.ProjectItems_DropDownClosed());
    }

    /// <summary>
    /// 初始化图片资源
    /// </summary>
    private void InitPictureData()
    {
      // Both resource bitmaps are converted to WPF BitmapImage objects so the tree templates can
      // bind to them.
      PlusAlt = CommonFunction.BitmapToBitmapImage(MCClashRes.plus_alt);
      MinusAlt = CommonFunction.BitmapToBitmapImage(MCClashRes.minus_alt);
    }

    /// <summary>
    /// 选择过滤器界面点击确定按钮后执行的操作
    /// </summary>
    public void SaveClashSelectionExecute()
    {
      // UpdateFilter rebuilds m_treeFilterCollector from the current check marks, so the caller
      // reads the state shown when OK was pressed. Setting DialogResult on a window shown modally
      // ends its ShowDialog call with true.
      this.iRetType = UIReturnType.eUIReturnTypeSave;
      this.UpdateFilter();

      m_clashSelectionUI.DialogResult = true;
      m_clashSelectionUI.Close();

    }

    public bool CanSaveClashSelection()
    {
      return ClashSelectionIsOK();
    }

    /// <summary>
    /// 选择过滤器界面点击BCF按钮后执行的操作
    /// </summary>
    public void ExportToBCFCExecute()
    {
      // Same close path as saving, but the return type tells the caller to export to BCF. The two
      // statements are independent, so their order here does not matter.
      this.UpdateFilter();
      this.iRetType = UIReturnType.eUIReturnTypeExportBCFC;

      m_clashSelectionUI.DialogResult = true;
      m_clashSelectionUI.Close();
    }

    /// <summary>
    /// The configure and view-range dialogs both take the selection window's handle as owner so
    /// they open as its child. Only on OK are the returned ids taken, and assigning them through
    /// ViewRangeIds also ticks or unticks the view-range checkbox.
    /// </summary>
    public void ViewRangeExecute()
    {
      ClashViewRangeDirector vrDirector = new ClashViewRangeDirector(m_uiDoc);
      IntPtr owner = IntPtr.Zero;
      if (m_clashSelectionUI != null)
      {
        owner = new System.Windows.Interop.WindowInteropHelper(m_clashSelectionUI).Handle;//作父子窗口
      }
      // The current ids are passed in so the view-range dialog can start from the existing choice.
      bool bOk = vrDirector.showDialog(ViewRangeIds, owner);
      if (bOk)
      {
        ViewRangeIds = vrDirector.m_viewRangeIds;
      }
    }

    public bool CanExportToBCF()
    {
      return ClashSelectionIsOK();
    }

    /// <summary>
    /// 选择过滤器界面点击"保存到选择过滤器库"按钮后执行的操作
    /// </summary>
    public void SaveSelectionFileExecute()
    {
      // A path that is already known and still exists is overwritten without asking. Otherwise a
      // save dialog is shown, and its result becomes the remembered path.
      String strFilePath = null;
      if (string.IsNullOrWhiteSpace(ClashSelectionFilePath) || !File.Exists(ClashSelectionFilePath))
      {
        SaveFileDialog saveXmlDlg = new SaveFileDialog();
        saveXmlDlg.Filter = "SelectionConfigure|*.scf";
        saveXmlDlg.FilterIndex = 1;
        if (!string.IsNullOrWhiteSpace(ClashSelectionFilePath))
        {
          // The folder is the text before the last backslash; for example "D:\work\a.scf" gives
          // "D:\work". It is used only if that folder still exists.
          String strDirectory = ClashSelectionFilePath.Substring(0, ClashSelectionFilePath.LastIndexOf("\\"));
          if (Directory.Exists(strDirectory))
          {
            saveXmlDlg.InitialDirectory = strDirectory;
          }
        }
        // RestoreDirectory makes the dialog put the process's current directory back after it
        // closes.
        saveXmlDlg.RestoreDirectory = true;
        if (saveXmlDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
        {
          return;
        }

        strFilePath = saveXmlDlg.FileName.ToString();
        if (strFilePath == null)
        {
          System.Windows.Forms.MessageBox.Show(MCClashRes.UI_ErrorFilePath, "BelviLix");
          return;
        }
        ClashSelectionFilePath = strFilePath;
      }
      else
      {
        strFilePath = ClashSelectionFilePath;
      }

      // The filter must be rebuilt before serializing, or the file would hold the state from the
      // last rebuild instead of the current check marks.
      this.UpdateFilter();

      // Writes the filter set, the effective configure data, the view-range ids and the two
      // checkbox flags into one .scf file; ClashSelectionLoadBtn_Click reads the same set back.
      XMLTreeFilterAndConfig.Serialize(m_treeFilterCollector, GetConfigureData(), ViewRangeIds,
        IsRealTimeChecked, IsIncludeClosedWorksetChecked, strFilePath);
    }

    public bool CanSaveSelection()
    {
      return ClashSelectionIsOK();
    }

    /// <summary>
    /// 选择过滤器界面点击"另存到选择过滤器库"按钮后执行的操作
    /// </summary>
    public void SaveAsSelectionFileExecute()
    {
      // Unlike SaveSelectionFileExecute this always asks for a path. The chosen path becomes
      // ClashSelectionFilePath, so a later plain save overwrites this new file.
      String strFilePath = null;
      SaveFileDialog saveXmlDlg = new SaveFileDialog();
      saveXmlDlg.Filter = "SelectionConfigure|*.scf";
      saveXmlDlg.FilterIndex = 1;
      if (!string.IsNullOrWhiteSpace(ClashSelectionFilePath))
      {
        String strDirectory = ClashSelectionFilePath.Substring(0, ClashSelectionFilePath.LastIndexOf("\\"));
        if (Directory.Exists(strDirectory))
        {
          saveXmlDlg.InitialDirectory = strDirectory;
        }
      }
      saveXmlDlg.RestoreDirectory = true;
      if (saveXmlDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
      {
        return;
      }

      strFilePath = saveXmlDlg.FileName.ToString();
      if (strFilePath == null)
      {
        System.Windows.Forms.MessageBox.Show(MCClashRes.UI_ErrorFilePath, "BelviLix");
        return;
      }
      ClashSelectionFilePath = strFilePath;

      this.UpdateFilter();
      XMLTreeFilterAndConfig.Serialize(m_treeFilterCollector, GetConfigureData(), ViewRangeIds,
        IsRealTimeChecked, IsIncludeClosedWorksetChecked, strFilePath);
    }

    public bool CanSaveAsSelection()
    {
      return ClashSelectionIsOK();
    }

    /// <summary>
    /// 验证过滤结果是否可用
    /// </summary>
    /// <returns></returns>
    private Boolean ClashSelectionIsOK()
    {
      // Without any loaded tree it returns false straight away, and ClashSelectionTip keeps its
      // previous text because the reset further down is never reached.
      if (this.m_dicTreeIndexToTrees == null)
      {
        return false;
      }
      // For each tree, records whether at least one leaf under its single root is checked.
      Dictionary<TreeIndex, bool> dicTreeIndexToIsChecked = new Dictionary<TreeIndex, bool>();
      foreach (KeyValuePair<TreeIndex, List<TreeNode>> kvp in this.m_dicTreeIndexToTrees)
      {
        TreeIndex treeIdx = kvp.Key;
        List<TreeNode> treeNodes = kvp.Value;
        if (treeNodes == null || treeNodes.Count < 1)
        {
          continue;
        }

        TreeNode rootNode = treeNodes[0];
        dicTreeIndexToIsChecked.Add(treeIdx, TreeIsChecked(rootNode));
      }

      // The selection needs at least one checked tree on each side, A and B; the loop stops early
      // once both are found.
      bool bHasMepCategory = false;
      bool bHasAllCategory = false;
      foreach (KeyValuePair<TreeIndex, bool> kvp in dicTreeIndexToIsChecked)
      {
        if (m_mepTreeIndex.Contains(kvp.Key) && kvp.Value)
        {
          bHasMepCategory = true;
        }
        if (m_allTreeIndex.Contains(kvp.Key) && kvp.Value)
        {
          bHasAllCategory = true;
        }
        if (bHasMepCategory && bHasAllCategory)
        {
          break;
        }
      }

      // System lists matter only when a ventilation or piping category tree on either side has a
      // checked leaf. Both flags start true. Example: Selection A Ventilation has a checked duct
      // family but every ventilation system is unchecked, so bHasVentiSys becomes false. A missing
      // system list leaves the flag true.
      List<TreeIndex> sysTreeIdx = new List<TreeIndex> { TreeIndex.SelectionAPiping, TreeIndex.SelectionAVentilation, TreeIndex.SelectionBPiping, TreeIndex.SelectionBVentilation };
      bool bHasVentiSys = true;
      bool bHasPipeSys = true;
      foreach (TreeIndex idx in sysTreeIdx)
      {
        if (idx == TreeIndex.SelectionAVentilation || idx == TreeIndex.SelectionBVentilation)
        {
          if (dicTreeIndexToIsChecked.ContainsKey(idx) && dicTreeIndexToIsChecked[idx] == true)
          {
            if (m_dicTreeIndexToSystemData.ContainsKey(TreeIndex.SystemVentilation))
            {
              bHasVentiSys = SystemFilterIsChecked(m_dicTreeIndexToSystemData[TreeIndex.SystemVentilation]);
            }
          }
        }
        else if (idx == TreeIndex.SelectionAPiping || idx == TreeIndex.SelectionBPiping)
        {
          if (dicTreeIndexToIsChecked.ContainsKey(idx) && dicTreeIndexToIsChecked[idx] == true)
          {
            if (m_dicTreeIndexToSystemData.ContainsKey(TreeIndex.SystemPiping))
            {
              bHasPipeSys = SystemFilterIsChecked(m_dicTreeIndexToSystemData[TreeIndex.SystemPiping]);
            }
          }
        }
      }

      // At least one project must be checked; a null or empty project list also fails.
      bool bContainProject = true;
      List<CheckBoxItem> clashProjectItems = ClashProjectItems;
      bool bIfChecked = false;
      if (clashProjectItems != null && clashProjectItems.Count > 0) 
      {
        foreach (CheckBoxItem item in clashProjectItems)
        {
          if (item.IsChecked)
          {
            bIfChecked = true;
            break;
          }
        }
        if (!bIfChecked)
        {
          bContainProject = false;
        }
      }
      else
      {
        bContainProject = false;
      }
            
      // The tip is rebuilt on every call. A missing project produces only the project tip.
      // Otherwise the prompt lists each missing part in quotes, for example prompt + "\"A\"
      // \"Piping\" " when Selection A has no checks and no piping system is checked, and a final
      // "!" is added in both cases.
      this.ClashSelectionTip = "";
      if (!bHasMepCategory || !bHasAllCategory || !bHasVentiSys || !bHasPipeSys || !bContainProject)
      {
        if (!bContainProject)
        {
          ClashSelectionTip = ClashSelectionTip + MCClashRes.UI_ProjectTip;
        }
        else
        {
          ClashSelectionTip = ClashSelectionTip + MCClashRes.UI_AskSetTip;
          if (!bHasMepCategory)
          {
            ClashSelectionTip = ClashSelectionTip + "\"" +  MCClashRes.UI_SelectionA + "\" ";
          }
          if (!bHasAllCategory)
          {
            ClashSelectionTip = ClashSelectionTip + "\"" +  MCClashRes.UI_SelectionB + "\" ";
          }
          if (!bHasVentiSys)
          {
            ClashSelectionTip = ClashSelectionTip + "\"" + MCClashRes.System_Ventilation + "\" ";
          }
          if (!bHasPipeSys)
          {
            ClashSelectionTip = ClashSelectionTip + "\"" + MCClashRes.System_Piping + "\" ";
          }
        }

        ClashSelectionTip = ClashSelectionTip + "!";
      }
      return bHasMepCategory && bHasAllCategory && bHasVentiSys && bHasPipeSys && bContainProject;
    }

    /// <summary>
    /// 选择过滤器界面点击取消按钮后执行的操作
    /// </summary>
    public void CancelSelectionExecute()
    {
      // The filter is not rebuilt here, so m_treeFilterCollector keeps whatever it held before the
      // dialog was cancelled.
      this.iRetType = UIReturnType.eUIReturnTypeCancel;

      m_clashSelectionUI.DialogResult = false;
      m_clashSelectionUI.Close();
    }

    /// <summary>
    /// 获取各个分类下traditional/WF族大类型和小类型的信息
    /// </summary>
    /// <param name="_uiDoc"></param>
    private void GetCategoryData(UIDocument _uiDoc)
    {
      // All three results are keyed by project and are filtered later by the checked projects in
      // GetElementTree.
      m_CataAndFamliyData = ClearanceInteractionManager.GetCategoryAndFamilyData(_uiDoc);
      m_ventiSystems = ClearanceInteractionManager.GetMepSystems(_uiDoc, ClashDiscipline.Ventilation);
      m_pipeSystems = ClearanceInteractionManager.GetMepSystems(_uiDoc, ClashDiscipline.Piping);
    }

    /// <summary>
    /// 加载左边选择过滤器对应的数据
    /// </summary>
    /// <returns></returns>
    private bool GetElementTree()
    {
      // Gathers the CheckValue of every checked project. Only data whose project key is in this
      // set goes into the trees and system lists.
      List<CheckBoxItem> clashProjectItems = ClashProjectItems;
      HashSet<string> projectHashSet = new HashSet<string>();
      if (clashProjectItems != null && clashProjectItems.Count > 0)
      {
        foreach (CheckBoxItem item in clashProjectItems)
        {
          if (item.IsChecked)
          {
            projectHashSet.Add(item.CheckValue);
          }
        }
      }

      // Returns false only when there is no category data at all; system trees are still built in
      // that case.
      bool bRet = true;//执行成功的返回值      
      if (m_CataAndFamliyData != null && m_CataAndFamliyData.Count > 0)
      {
        // Element lists of the same discipline from different checked projects are appended into
        // one list, so each discipline gets a single tree spanning all checked projects.
        m_dicDisciTotreeElements = new Dictionary<ClashDiscipline, List<TreeElement>>();
        foreach (KeyValuePair<string, Dictionary<ClashDiscipline, List<TreeElement>>> project in m_CataAndFamliyData)
        {
          if (projectHashSet.Contains(project.Key))
          {
            foreach (KeyValuePair<ClashDiscipline, List<TreeElement>> CataItem in project.Value)
            {
              if (!m_dicDisciTotreeElements.ContainsKey(CataItem.Key))
              {
                m_dicDisciTotreeElements.Add(CataItem.Key, new List<TreeElement>());
              }

              m_dicDisciTotreeElements[CataItem.Key].AddRange(CataItem.Value);
            }
          }
        }

        m_dicDisciToElementTree = new Dictionary<ClashDiscipline, TreeEleNode>();
        // The grouping options decide the tree depth: category only for Structural and
        // Architectural, category and then family for every other discipline.
        List<TreeOption> MepFilterOption = new List<TreeOption>() {TreeOption.Category, TreeOption.Family};
        List<TreeOption> ArchFilterOption = new List<TreeOption>() { TreeOption.Category };
        List<TreeOption> tmpOption = null;
        foreach (KeyValuePair<ClashDiscipline, List<TreeElement>> elementCatory in m_dicDisciTotreeElements)
        {
          if (elementCatory.Key == ClashDiscipline.Structural || elementCatory.Key == ClashDiscipline.Architectural)
          {
            tmpOption = ArchFilterOption;           
          }
          else
          {
            tmpOption = MepFilterOption;           
          }

          // Disciplines not covered by the branches below keep the unknown label.
          String rootDisplay = MCClashRes.Discipline_Unkown;
          if (elementCatory.Key == ClashDiscipline.Structural)
          {
            rootDisplay = MCClashRes.Discipline_Structural;
          }
          else if (elementCatory.Key == ClashDiscipline.Architectural)
          {
            rootDisplay = MCClashRes.Discipline_Architectural;
          }
          else if (elementCatory.Key == ClashDiscipline.Piping)
          {
            rootDisplay = MCClashRes.Discipline_Piping;
          }
          else if (elementCatory.Key == ClashDiscipline.Ventilation)
          {
            rootDisplay = MCClashRes.Discipline_Ventilation;
          }
          else if (elementCatory.Key == ClashDiscipline.Electrical)
          {
            rootDisplay = MCClashRes.Discipline_Electrical;
          }
          else if (elementCatory.Key == ClashDiscipline.GenericModel)
          {
            rootDisplay = MCClashRes.Discipline_GenericModel;
          }

          TreeEleNode eleNodeTree = null;
          // TreeCreator returns the built tree through the ref argument, and the result is stored
          // even if it is null; LoadAllTreeViewData later skips null trees.
          TreeCreator.GetElementTree(rootDisplay, elementCatory.Value, tmpOption, ref eleNodeTree);
          m_dicDisciToElementTree.Add(elementCatory.Key, eleNodeTree);
        }
      }
      else
      {
        bRet = false;
      }

      // The system map is rebuilt on every call. A discipline gets an entry, possibly with an
      // empty list, whenever the document has systems of that kind, even if no checked project
      // contributes any.
      m_dicDisciToSystemTreeElements = new Dictionary<ClashDiscipline, List<TreeElement>>();
      if (m_ventiSystems != null && m_ventiSystems.Count > 0) 
      {
        List<TreeElement> treeElements = new List<TreeElement>();
        foreach (KeyValuePair<string, List<TreeElement>> item in m_ventiSystems)
        {
          if (projectHashSet.Contains(item.Key))
          {
            treeElements.AddRange(item.Value);
          }
        }
        m_dicDisciToSystemTreeElements.Add(ClashDiscipline.Ventilation, treeElements);
      }

      if (m_pipeSystems != null && m_pipeSystems.Count > 0)
      {
        List<TreeElement> treeElements = new List<TreeElement>();
        foreach (KeyValuePair<string, List<TreeElement>> item in m_pipeSystems)
        {
          if (projectHashSet.Contains(item.Key))
          {
            treeElements.AddRange(item.Value);
          }
        }
        m_dicDisciToSystemTreeElements.Add(ClashDiscipline.Piping, treeElements);
      }

      m_dicSystemDisciToElementTree = new Dictionary<ClashDiscipline, TreeEleNode>();
      List<TreeOption> systemTreeOptions = new List<TreeOption>() { TreeOption.System };
      foreach (KeyValuePair<ClashDiscipline, List<TreeElement>> item in m_dicDisciToSystemTreeElements)
      {
        TreeEleNode treeEleNode = null;
        // System roots use the enum name as their label.
        TreeCreator.GetElementTree(item.Key.ToString(), item.Value, systemTreeOptions, ref treeEleNode);
        m_dicSystemDisciToElementTree.Add(item.Key, treeEleNode);
      }

      return bRet;
    }

    /// <summary>
    /// 加载项目信息
    /// </summary>
    /// <returns></returns>
    private bool InitProjectInfo()
    {
      // Creates one project item per entry of the key-to-name map, each with a true flag, and
      // records the same true in m_projectCheckedStatus so the first dropdown close detects
      // changes correctly. It always returns true.
      Dictionary<string, string> projectToNames = ClearanceInteractionManager.GetProjectGUIDToNames(m_uiDoc);
      m_ClashProjectItems = new List<CheckBoxItem>();
      m_projectCheckedStatus = new Dictionary<string, bool>();
      foreach (KeyValuePair<string, string> item in projectToNames)
      {
        m_ClashProjectItems.Add(new CheckBoxItem(item.Key, item.Value, true));
        m_projectCheckedStatus.Add(item.Key, true);
      }
      // Assigning through the property raises the change notification for the dropdown.
      ClashProjectItems = m_ClashProjectItems;
      if (m_ClashProjectItems.Count > 0) 
      {
        SelectedClashProjectItem = m_ClashProjectItems[0];
      }
      return true;
    }

    /// <summary>
    /// 将项目信息设置到项目信息下拉框
    /// </summary>
    /// <param name="treeFilterCollector"></param>
    private void SetProjectInfoStatus(TreeFilterCollector treeFilterCollector)
    {
      // Early returns leave every project as InitProjectInfo created it. That happens when there
      // is no filter, no filters at all, or no SelectionProject entry.
      if (ClashProjectItems == null)
      {
        return;
      }

      if (treeFilterCollector == null)
      {
        return;
      }
      Dictionary<TreeIndex, TreeFilter> allFilters = treeFilterCollector.m_allFilters;
      if (treeFilterCollector.m_allFilters == null || treeFilterCollector.m_allFilters.Count == 0)
      {
        return;
      }
      if (allFilters == null || !allFilters.ContainsKey(TreeIndex.SelectionProject))
      {
        return;
      }

      // All projects are unchecked first, so that only those named in the stored project filter
      // end up checked.
      foreach (CheckBoxItem item in m_ClashProjectItems)
      {
        m_projectCheckedStatus[item.CheckValue] = false;
        item.IsChecked = false;
      }
      TreeFilter projectFilter = allFilters[TreeIndex.SelectionProject];
      if (projectFilter == null)
      {
        return;
      }
      // Example: the items are P1, P2 and P3 and the filter lists only P2. P2 is checked and
      // becomes the selected item; P1 and P3 stay unchecked.
      List<string> clashProjectList = projectFilter.GetValuesByTreeOption(TreeOption.Project);
      List<CheckBoxItem> projectItems = new List<CheckBoxItem>();
      CheckBoxItem firstSelectItem = null;
      foreach (CheckBoxItem item in m_ClashProjectItems)
      {
        if (clashProjectList.Contains(item.CheckValue))
        {
          item.IsChecked = true;
          m_projectCheckedStatus[item.CheckValue] = true;
          if (firstSelectItem == null) 
          {
            firstSelectItem = item;
          }
        }
        projectItems.Add(item);
      }
      // Ends as null when no stored project matches a current one.
      SelectedClashProjectItem = firstSelectItem;
      // A new list instance lets the bound dropdown see a changed reference and refresh.
      ClashProjectItems = projectItems;
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    private void LoadAllTreeViewData()
    {
      // Does nothing if no element trees were built, leaving the previous UI nodes and
      // m_dicTreeIndexToTrees in place.
      if (m_dicDisciToElementTree != null)
      {
        m_MepCategoryTreeNodes = new List<TreeNode>();
        m_AllCategoryTreeNodes = new List<TreeNode>();

        List<TreeNode> mepTreeNodes = new List<TreeNode>();
        List<TreeNode> archTreeNodes = new List<TreeNode>();
        m_dicTreeIndexToTrees = new Dictionary<TreeIndex, List<TreeNode>>();
        foreach (KeyValuePair<ClashDiscipline, TreeEleNode> item in m_dicDisciToElementTree)
        {
          List<TreeNode> retTreeNodes = null;
          // Converts the element tree into a one-root list of UI nodes; a null element tree leaves
          // retTreeNodes null.
          LoadTreeViewData(item.Value, ref retTreeNodes);
          if (retTreeNodes == null)
          {
            continue;
          }

          // Every discipline's tree goes to the B side. MEP disciplines also get a deep copy on
          // the A side, so checking a family under A does not check it under B.
          archTreeNodes.AddRange(retTreeNodes);

          if (item.Key == ClashDiscipline.Architectural)
          {
            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionBArchitectural, retTreeNodes);
            continue;
          }
          else if (item.Key == ClashDiscipline.Structural)
          {
            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionBStructural, retTreeNodes);
            continue;
          }
          else if (item.Key == ClashDiscipline.Ventilation)
          {
            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionBVentilation, retTreeNodes);
            List<TreeNode> copyTreeNodes = DeepCopyTreeNodeList(retTreeNodes);
            mepTreeNodes.AddRange(copyTreeNodes);
            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionAVentilation, copyTreeNodes);
            continue;
          }
          else if (item.Key == ClashDiscipline.Piping)
          {
            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionBPiping, retTreeNodes);
            List<TreeNode> copyTreeNodes = DeepCopyTreeNodeList(retTreeNodes);
            mepTreeNodes.AddRange(copyTreeNodes);
            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionAPiping, copyTreeNodes);
            continue;
          }
          else if (item.Key == ClashDiscipline.Electrical)
          {
            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionBElectrical, retTreeNodes);
            List<TreeNode> copyTreeNodes = DeepCopyTreeNodeList(retTreeNodes);
            mepTreeNodes.AddRange(copyTreeNodes);
            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionAElectrical, copyTreeNodes);
            continue;
          }
          else if (item.Key == ClashDiscipline.GenericModel)
          {
            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionBGenericModel, retTreeNodes);
            List<TreeNode> copyTreeNodes = DeepCopyTreeNodeList(retTreeNodes);
            mepTreeNodes.AddRange(copyTreeNodes);
            m_dicTreeIndexToTrees.Add(TreeIndex.SelectionAGenericModel, copyTreeNodes);
            continue;
          }
        }

        // Synthetic root with Option Invalid that groups the discipline roots. The discipline
        // roots are not given this root as Parent, so walking up from a leaf stops at its
        // discipline root.
        TreeNode allRoot = new TreeNode();
        allRoot.DisplayName = MCClashRes.UI_SelectionB;
        allRoot.Value = "Selection B";
        allRoot.Option = TreeOption.Invalid;
        allRoot.Children = archTreeNodes;
        m_AllCategoryTreeNodes.Add(allRoot);

        TreeNode mepRoot = new TreeNode();
        mepRoot.DisplayName = MCClashRes.UI_SelectionA;
        mepRoot.Value = "Selection A";
        mepRoot.Option = TreeOption.Invalid;
        mepRoot.Children = mepTreeNodes;
        m_MepCategoryTreeNodes.Add(mepRoot);

        // Assigning through the properties raises change notifications so both bound trees
        // refresh.
        MepCategoryTreeNodes = m_MepCategoryTreeNodes;
        AllCategoryTreeNodes = m_AllCategoryTreeNodes;
      }
    }

    /// <summary>
    /// LoadSystemData
    /// </summary>
    private void LoadSystemData()
    {
      if (m_dicSystemDisciToElementTree != null)
      {
        // The dictionary is replaced, so system lists from an earlier project selection disappear;
        // only Ventilation and Piping entries are created.
        m_dicTreeIndexToSystemData = new Dictionary<TreeIndex, List<CheckBoxItem>>();
        foreach (KeyValuePair<ClashDiscipline, TreeEleNode> item in this.m_dicSystemDisciToElementTree)
        {
          List<CheckBoxItem> systemItems = new List<CheckBoxItem>();
          if (item.Value != null && item.Value.ChildNodes != null && item.Value.ChildNodes.Count != 0)
          {
            foreach (TreeEleNode systemNode in item.Value.ChildNodes)
            {
              // One item per direct child of the system root, each created with a true flag;
              // SetSystemDataStatus then sets the real state.
              systemItems.Add(new CheckBoxItem(systemNode.Value, systemNode.DisplayName, true));
            }
          }

          if (item.Key == ClashDiscipline.Ventilation)
          {
            // The entry is added before the property is assigned, so the setter finds the key and
            // simply reassigns the same list.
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
    /// 通过过滤器设置treeView的checked属性
    /// </summary>
    /// <param name="treeFilterCollector"></param>
    private void SetTreeViewDataStatus(TreeFilterCollector treeFilterCollector)
    {
      // Call this after LoadAllTreeViewData, because it reads m_dicTreeIndexToTrees. Filters for
      // system or project keys are skipped, since no tree is stored under those keys.
      if (treeFilterCollector == null)
      {
        return;
      }
      Dictionary<TreeIndex, TreeFilter> allFilters = treeFilterCollector.m_allFilters;
      if (allFilters == null || allFilters.Count == 0)
      {
        return;
      }

      foreach (KeyValuePair<TreeIndex, TreeFilter> item in allFilters)
      {
        TreeFilter treeFilter = item.Value;
        if (treeFilter != null && m_dicTreeIndexToTrees.ContainsKey(item.Key))
        {
          List<TreeNode> treeNodes = m_dicTreeIndexToTrees[item.Key];
          // Each stored list holds one discipline root, and the filter is applied starting from
          // that root's children.
          foreach (TreeNode child in treeNodes)
          {
            if (child.Children == null || child.Children.Count == 0) 
            {
              continue;
            }

            foreach (TreeNode node in child.Children)
            {
              SetTreeNodeStatus(node, treeFilter);//we need to init it from top to bottom
            }
          }
        }
      }
    }

    /// <summary>
    /// 通过过滤器设置system的checked属性
    /// </summary>
    /// <param name="treeFilterCollector"></param>
    private void SetSystemDataStatus(TreeFilterCollector treeFilterCollector)
    {
      // All system items are cleared first, so only systems named in a stored filter end up
      // checked. Without a filter set, every item keeps its initial state.
      if (m_dicTreeIndexToSystemData == null)
      {
        return;
      }

      if (treeFilterCollector == null)
      {
        return;
      }
      Dictionary<TreeIndex, TreeFilter> allFilters = treeFilterCollector.m_allFilters;
      if (treeFilterCollector.m_allFilters == null || treeFilterCollector.m_allFilters.Count == 0)
      {
        return;
      }

      foreach (KeyValuePair<TreeIndex, List<CheckBoxItem>> systemItems in this.m_dicTreeIndexToSystemData)
      {
        foreach (CheckBoxItem systemItem in systemItems.Value)
        {
          systemItem.IsChecked = false;
        }
      }

      foreach (KeyValuePair<TreeIndex, TreeFilter> item in allFilters)
      {
        TreeFilter treeFilter = item.Value;
        if (treeFilter != null && m_dicTreeIndexToSystemData.ContainsKey(item.Key))
        {
          bool bHasCheckItem = false;
          List<CheckBoxItem> systemItems = m_dicTreeIndexToSystemData[item.Key];
          // Example: the piping filter lists "S1" and the items are S1 and S2, so only S1 is
          // checked.
          List<String> systemValues = treeFilter.GetValuesByTreeOption(TreeOption.System);
          foreach (CheckBoxItem systemItem in systemItems)
          {
            if (systemValues.Contains(systemItem.CheckValue))
            {
              systemItem.IsChecked = true;
              bHasCheckItem = true;
            }
          }

          // Only when something matched is the list copied and reassigned to refresh the view.
          // Lists with no match stay cleared in place without reassignment.
          if (bHasCheckItem)
          {
            systemItems = UpdateSystemItems(systemItems);
            if (item.Key == TreeIndex.SystemVentilation)
            {
              VentilationSystemItems = systemItems;
            }
            if (item.Key == TreeIndex.SystemPiping)
            {
              PipingSystemTreeItems = systemItems;
            }
          }
        }
      }
    }
      
    /// <summary>
    /// Invalid nodes are grouping containers, so the filter is applied to their children. For any
    /// other node, its Value must be listed under its own option. A matching leaf is checked, and a
    /// matching inner node passes the filter down. Example: the filter lists category "Ducts" and
    /// family "F1"; under Ducts only F1 is checked and family F2 stays unchecked.
    /// </summary>
    private void SetTreeNodeStatus(TreeNode treeNode, TreeFilter treeFilter)
    {
      if (treeNode == null || treeFilter == null)
      {
        return;
      }
      
      if (treeNode.Option == TreeOption.Invalid && treeNode.Children.Count > 0)
      {
        foreach (TreeNode child in treeNode.Children)
        {
          SetTreeNodeStatus(child, treeFilter);//we need to init it from top to bottom
        }
      }
      List<string> treeValues = treeFilter.GetValuesByTreeOption(treeNode.Option);
      if (treeValues == null || !treeValues.Contains(treeNode.Value))
      {
        return;
      }

      if (treeNode.Children.Count == 0) 
      {
        treeNode.IsChecked = true;
        return;
      }

      foreach (TreeNode child in treeNode.Children)
      {
        SetTreeNodeStatus(child, treeFilter);
      }
    }

    /// <summary>
    /// A node is expanded only when its first child is an Invalid grouping node; every other node
    /// starts collapsed. The rule is applied to the whole subtree.
    /// </summary>
    private void SetTreeNodeInitExtendedStatus(TreeNode treeNode)
    {
      if (treeNode == null)
      {
        return;
      }
      if (treeNode.Children.Count > 0 && treeNode.Children[0].Option == TreeOption.Invalid)
      {
        treeNode.IsExtended = true;
      }
      else
      {
        treeNode.IsExtended = false;
      }

      if (treeNode.Children != null && treeNode.Children.Count > 0)
      {
        foreach (TreeNode child in treeNode.Children)
        {
          SetTreeNodeInitExtendedStatus(child);
        }
      }
    }

    /// <summary>
    /// 获取这棵树控件树顶节点的treeview
    /// </summary>
    /// <param name="treeIndex"></param>
    /// <returns></returns>
    private List<TreeNode> GetTreeIndexToTree(TreeIndex treeIndex)
    {
      // Returns null when no trees are loaded or the given index has no tree.
      if (m_dicTreeIndexToTrees == null || !m_dicTreeIndexToTrees.ContainsKey(treeIndex))
      {
        return null;
      }
      return m_dicTreeIndexToTrees[treeIndex];
    }

    //深度拷贝
    private List<TreeNode> DeepCopyTreeNodeList(List<TreeNode> treeNodes)
    {
      // Null or empty input returns null. LoadAllTreeViewData passes only non-null one-root lists.
      if (treeNodes == null || treeNodes.Count == 0)
      {
        return null;
      }

      List<TreeNode> copyTreeNodes = new List<TreeNode>();
      foreach (TreeNode item in treeNodes)
      {
        copyTreeNodes.Add(DeepCopyTreeNode(item));
      }
      return copyTreeNodes;
    }

    /// <summary>
    /// Copies Value, DisplayName, Option and IsChecked, and rewires each child's Parent to the copy
    /// so upward walks stay within the copy. IsExtended and IsAddToFilter are not copied.
    /// </summary>
    private TreeNode DeepCopyTreeNode(TreeNode srcNode)
    {
      if (srcNode == null)
      {
        return null;
      }
      TreeNode retNode = new TreeNode();
      retNode.Value = srcNode.Value;
      retNode.DisplayName = srcNode.DisplayName;
      retNode.Option = srcNode.Option;
      retNode.IsChecked = srcNode.IsChecked;
      if (srcNode.Children != null && srcNode.Children.Count > 0)
      {
        foreach (TreeNode child in srcNode.Children)
        {
          TreeNode copyChild = DeepCopyTreeNode(child);
          copyChild.Parent = retNode;
          retNode.Children.Add(copyChild);
        }
      }
      return retNode;
    }

    /// <summary>
    /// 获取treeview
    /// </summary>
    /// <param name="elementTree"></param>
    /// <param name="TreeNodes"></param>
    private void LoadTreeViewData(TreeEleNode elementTree, ref List<TreeNode> TreeNodes)
    {
      // A null element tree leaves TreeNodes untouched, and the caller then skips that discipline.
      if (elementTree == null)
      {
        return;
      }
      TreeNodes = new List<TreeNode>();
      TreeNode rootNode = ConvertToTreeNode(elementTree);
      TreeNodes.Add(rootNode);

      AddChildNode(rootNode, elementTree.ChildNodes);
    }

    /// <summary>
    /// Builds the UI tree depth-first. It sets Parent on every child so SetParentFlilterFlag can
    /// walk upward later.
    /// </summary>
    private void AddChildNode(TreeNode rootNode, List<TreeEleNode> childEleNodes)
    {
      if (childEleNodes == null || rootNode == null)
      {
        return;
      }
      foreach (TreeEleNode childEleNode in childEleNodes)
      {
        TreeNode childTreeNode = ConvertToTreeNode(childEleNode);
        childTreeNode.Parent = rootNode;
        // IsChecked is copied only when the element node is checked; otherwise the TreeNode keeps
        // its own default.
        if (childEleNode.IsChecked)
        {
          childTreeNode.IsChecked = childEleNode.IsChecked;
        }
        rootNode.Children.Add(childTreeNode);

        AddChildNode(childTreeNode, childEleNode.ChildNodes);
      }
    }

    private TreeNode ConvertToTreeNode(TreeEleNode eleNode)
    {
      if (eleNode == null)
      {
        return null;
      }
      TreeNode retTreeNode = new TreeNode();
      retTreeNode.Value = eleNode.Value;
      retTreeNode.DisplayName = eleNode.DisplayName;
      retTreeNode.Option = eleNode.Option;
      return retTreeNode;
    }

    /// <summary>
    /// 选择过滤器界面ClashDisciplinesConfigure按钮的响应函数
    /// </summary>
    public void ClashDisciplinesConfigureBtn_Click()
    {
      // Passes the configuration in effect, either chosen earlier or read from settings. Only on
      // OK is the dialog's result kept, and GetConfigureData and the save commands then use it.
      ClashConfigureDirector configureDirector = new ClashConfigureDirector(m_uiDoc);
      ConfigureData configureData = GetConfigureData();
      IntPtr owner = IntPtr.Zero;
      if (m_clashSelectionUI != null)
      {
        owner = new System.Windows.Interop.WindowInteropHelper(m_clashSelectionUI).Handle;//作父子窗口
      }
      bool bOk = configureDirector.showDialog(configureData, owner);
      if (bOk)
      {
        m_configureData = configureDirector.m_configureData;
      }
    }

    /// <summary>
    /// Merges three sources into one new collector. Tree filters use the SelectionA and SelectionB
    /// keys, system filters the two System keys, and the project filter the SelectionProject key,
    /// so the Add calls do not clash. If nothing at all is checked, m_allFilters ends up null.
    /// </summary>
    private void UpdateFilter()
    {
      Dictionary<TreeIndex, TreeFilter> treeFilters = ConvertTreeStatusToFilters();
      Dictionary<TreeIndex, TreeFilter> systemFilters = ConvertSystemStatusToFilters();
      TreeFilter projectFilter = ConvertProjectStatusToFilters();
      Dictionary<TreeIndex, TreeFilter> allFilters = null;
      if (treeFilters != null)
      {
        allFilters = treeFilters;
      }
      if (systemFilters != null)
      {
        if (allFilters == null)
        {
          allFilters = systemFilters;
        }
        else
        {
          foreach (KeyValuePair<TreeIndex, TreeFilter> item in systemFilters)
          {
            allFilters.Add(item.Key, item.Value);
          }
        }
      }
      if (projectFilter != null)
      {
        if (allFilters == null)
        {
          allFilters = new Dictionary<TreeIndex, TreeFilter>();
        }
        allFilters.Add(TreeIndex.SelectionProject, projectFilter);
      }
      TreeFilterCollector treeFilterCollector = new TreeFilterCollector();
      treeFilterCollector.m_allFilters = allFilters;
      m_treeFilterCollector = treeFilterCollector;
    }

    /// <summary>
    /// Invert, check-all and check-none work only on leaves; inner nodes' check state is left to
    /// TreeNode.
    /// </summary>
    public void MepCategoryInvertBtn_Click()
    {
      if (this.MepCategoryTreeNodes == null)
      {
        return;
      }

      foreach (TreeNode child in this.MepCategoryTreeNodes)
      {
        InverCheck(child);
      }
    }

    public void MepCategoryCheckedNoneBtn_Click()
    {
      if (this.MepCategoryTreeNodes == null)
      {
        return;
      }

      foreach (TreeNode child in this.MepCategoryTreeNodes)
      {
        SetTreeCheck(child, false);
      }
    }


    public void MepCategoryCheckedAllBtn_Click()
    {
      if (this.MepCategoryTreeNodes == null)
      {
        return;
      }

      foreach (TreeNode child in this.MepCategoryTreeNodes)
      {
        SetTreeCheck(child, true);
      }
    }

    /// <summary>
    /// Loads an .scf file written by the save commands and rebuilds the whole selection against the
    /// current document.
    /// </summary>
    public void ClashSelectionLoadBtn_Click()//加载本地相应的检查设置选择：加载检查项等
    {
      OpenFileDialog loadXmlDlg = new OpenFileDialog();
      loadXmlDlg.Filter = "SelectionConfigure|*.scf";
      loadXmlDlg.FilterIndex = 0;
      loadXmlDlg.RestoreDirectory = true;
      if (!string.IsNullOrWhiteSpace(ClashSelectionFilePath)) 
      {
        String strDirectory = ClashSelectionFilePath.Substring(0, ClashSelectionFilePath.LastIndexOf("\\"));
        if (Directory.Exists(strDirectory))
        {
          loadXmlDlg.InitialDirectory = strDirectory;
        }
      }
      if (loadXmlDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
      {
        return;
      }

      string strFilePath = loadXmlDlg.FileName.ToString();
      if (strFilePath == null)
      {
        System.Windows.Forms.MessageBox.Show(MCClashRes.UI_ErrorFilePath, "BelviLix");
        return;
      }
      ClashSelectionFilePath = strFilePath;

      TreeFilterCollector treeFilterCollector = null;
      ConfigureData configureData = null;
      List<Int64> viewRangeIds = new List<Int64>();
      Boolean bRealTimeON = false;
      Boolean bInculdeClosedWorkset = false;
      // The locals start as empty ids and false flags, so any value the file does not set ends up
      // as these defaults.
      XMLTreeFilterAndConfig.Deserialize(strFilePath, ref treeFilterCollector, ref configureData, ref viewRangeIds, ref bRealTimeON, ref bInculdeClosedWorkset);
      // The configure data is replaced only when the file supplies some; the view range and both
      // flags are always overwritten.
      if (configureData!=null)
      {
        m_configureData = configureData;
      }
      ViewRangeIds = viewRangeIds;
      IsRealTimeChecked = bRealTimeON;
      IsIncludeClosedWorksetChecked = bInculdeClosedWorkset;
      if (treeFilterCollector != null)
      {
        m_treeFilterCollector = treeFilterCollector;//任务和检查项md5都需要加载之前的，但构件对象需要重新生成（这样才能与当前构件集对应）
        // Project checks are restored first because GetElementTree builds trees only for checked
        // projects; the rest follows the same chain as the constructor.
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
        // A file without a filter set leaves the current trees and filter unchanged, although the
        // path, view range and flags above were already replaced.
        System.Windows.Forms.MessageBox.Show(MCClashRes.UI_LoadScfFailed, "BelviLix");
      }
    }

    /// <summary>
    /// Builds a snapshot of project checks and moves the selection to the first checked item
    /// whenever the current one is null or unchecked.
    /// </summary>
    public void ProjectItems_DropDownClosed()
    {
      Dictionary<string, bool> projectCheckedStatus = new Dictionary<string, bool>();
      foreach (CheckBoxItem item in ClashProjectItems)
      {
        projectCheckedStatus.Add(item.CheckValue, item.IsChecked);
        if (item.IsChecked) 
        {
          if ((SelectedClashProjectItem == null) || (SelectedClashProjectItem != null && !SelectedClashProjectItem.IsChecked)) 
          {
            SelectedClashProjectItem = item;
          }
        }
      }

      // Both maps are keyed by the same project set, so comparing values is enough to detect any
      // toggle.
      bool bChanged = false;
      foreach (KeyValuePair<string, bool> item in m_projectCheckedStatus)
      {
        if (projectCheckedStatus[item.Key] != item.Value)
        {
          bChanged = true;
          break;
        }
      }

      if (bChanged)
      {
        m_projectCheckedStatus = projectCheckedStatus;
        // The first UpdateFilter captures the current tree and system checks into
        // m_treeFilterCollector. The rebuilt trees for the new project set can then restore those
        // checks through SetTreeViewDataStatus and SetSystemDataStatus.
        UpdateFilter();
        if (GetElementTree())
        {
          LoadAllTreeViewData();
          SetTreeViewDataStatus(m_treeFilterCollector);
          InitTreeExtendStatus();
          LoadSystemData();
          SetSystemDataStatus(m_treeFilterCollector);
        }
        UpdateFilter();//需要清理不有的filter项，还需要将不存在的filtervalue清理掉
      }
    }

    public void MepCategoryExpandBtn_Click()
    {
      // Expand and fold act on the view's TreeView controls, not on the TreeNode data, so
      // IsExtended is not updated.
      SetNodeExpandedState(m_clashSelectionUI.MepCategoryTree, true, true);
    }

    public void MepCategoryFoldBtn_Click()
    {
      SetNodeExpandedState(m_clashSelectionUI.MepCategoryTree, false, true);
    }

    /// <summary>
    /// Both trees must be loaded; otherwise nothing is changed.
    /// </summary>
    public void InitTreeExtendStatus()
    {
      if (AllCategoryTreeNodes == null || MepCategoryTreeNodes == null)
      {
        return;
      }

      foreach (TreeNode child in AllCategoryTreeNodes)
      {
        SetTreeNodeInitExtendedStatus(child);
      }

      foreach (TreeNode child in MepCategoryTreeNodes)
      {
        SetTreeNodeInitExtendedStatus(child);
      }
    }

    public void AllCategoryInvertBtn_Click()
    {
      if (this.AllCategoryTreeNodes == null)
      {
        return;
      }

      foreach (TreeNode child in this.AllCategoryTreeNodes)
      {
        InverCheck(child);
      }
    }

    public void AllCategoryCheckedNoneBtn_Click()
    {
      if (this.AllCategoryTreeNodes == null)
      {
        return;
      }

      foreach (TreeNode child in this.AllCategoryTreeNodes)
      {
        SetTreeCheck(child, false);
      }
    }

    public void AllCategoryCheckedAllBtn_Click()
    {
      if (this.AllCategoryTreeNodes == null)
      {
        return;
      }

      foreach (TreeNode child in this.AllCategoryTreeNodes)
      {
        SetTreeCheck(child, true);
      }
    }

    public void AllCategoryExpandBtn_Click()
    {
      SetNodeExpandedState(m_clashSelectionUI.AllCategoryTree, true, true);
    }

    public void AllCategoryFoldBtn_Click()
    {
      SetNodeExpandedState(m_clashSelectionUI.AllCategoryTree, false, true);
    }

    public void CheckAllVentilationSystemBtn_Click()
    {
      // SetSystemItemStatus returns a new list, so the setter raises a change and updates the
      // system dictionary. An empty or null list comes back as null and is stored as null.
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
    /// Null or empty input returns null. Otherwise every item is set in place and collected into a
    /// new list instance.
    /// </summary>
    private List<CheckBoxItem> SetSystemItemStatus(List<CheckBoxItem> systemItems, bool bIsChecked)
    {
      if (systemItems == null || systemItems.Count == 0)
      {
        return null;
      }

      List<CheckBoxItem> retItems = new List<CheckBoxItem>();
      foreach (CheckBoxItem item in systemItems)
      {
        item.IsChecked = bIsChecked;
        retItems.Add(item);
      }
      return retItems;
    }

    /// <summary>
    /// Shallow copy: the same items are placed in a new list so that reassigning a property hands
    /// the view a new reference.
    /// </summary>
    private List<CheckBoxItem> UpdateSystemItems(List<CheckBoxItem> srcSystemItems)
    {
      if (srcSystemItems == null)
      {
        return null;
      }
      List<CheckBoxItem> retSystemItems = new List<CheckBoxItem>();
      foreach (CheckBoxItem item in srcSystemItems)
      {
        retSystemItems.Add(item);
      }
      return retSystemItems;
    }


    //取反
    private void InverCheck(TreeNode treeNode)
    {
      // Only leaves are flipped, each one separately; example: leaves checked, unchecked, checked
      // become unchecked, checked, unchecked.
      if (treeNode == null)
      {
        return;
      }
      if (treeNode.Children == null || treeNode.Children.Count == 0)
      {
        treeNode.IsChecked = !treeNode.IsChecked;
      }
      else
      {
        foreach (TreeNode child in treeNode.Children)
        {
          InverCheck(child);
        }
      }
    }
    //设置Check
    private void SetTreeCheck(TreeNode treeNode, Boolean bIsCheck)
    {
      // Sets every leaf below the node to the given value and leaves inner nodes to TreeNode.
      if (treeNode == null)
      {
        return;
      }
      if (treeNode.Children == null || treeNode.Children.Count == 0)
      {
        treeNode.IsChecked = bIsCheck;
      }
      else
      {
        foreach (TreeNode child in treeNode.Children)
        {
          SetTreeCheck(child, bIsCheck);
        }
      }
    }

    /// <summary>
    /// 递归展开或者收起treeview下面的所有树节点（不会处理目标根节点）
    /// </summary>
    /// <param name="control"></param>
    /// <param name="expandNode"></param>
    /// <param name="notTreatFirstLevel"></param>
    private void SetNodeExpandedState(ItemsControl control, bool expandNode, bool notTreatFirstLevel)
    {
      // Any exception while walking the containers is swallowed, so a failure leaves the tree
      // partly expanded or folded.
      try
      {
        if (control != null)
        {
          foreach (object current in control.Items)
          {
            // ContainerFromItem returns a TreeViewItem only for items whose container has been
            // generated; others are skipped.
            TreeViewItem childControl = control.ItemContainerGenerator.ContainerFromItem(current) as TreeViewItem;
            if (childControl != null && childControl.HasItems)
            {
              // With notTreatFirstLevel true, expanding changes every level, but folding skips the
              // top level (false | false is false). Example: folding keeps the "Selection A" item
              // open and folds everything below it.
              if (!notTreatFirstLevel | expandNode)
              {
                childControl.IsExpanded = expandNode;
              }
              if (childControl.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
              {
                // Forcing layout generates child containers, so the recursive call can find them.
                childControl.UpdateLayout();
              }
              this.SetNodeExpandedState(childControl, expandNode, false);
            }
          }
        }
      }
      catch (Exception)
      {
      }
    }
    #endregion ///<!-- 内部方法

    #region 过滤器与数据转换方法

    /// <summary>
    /// When no configuration was chosen, it is read from the settings store for this document on
    /// every call. If the document has existing clash result colors, their hard and soft RGB values
    /// are written into that configuration. The bIn flag returned by the store is not used here.
    /// </summary>
    private ConfigureData GetConfigureData()
    {
      ConfigureData retConfigData = null;
      if (m_configureData == null)
      {
        bool bIn = false;//防止recheck找不到忽略的规则
        retConfigData = m_clashSettingData.GetConfigureData(m_uiDoc.Document.GetHashCode(), ref bIn);
        Autodesk.Revit.DB.Color hardColor = null;
        Autodesk.Revit.DB.Color softColor = null;
        if (ZenvaTo.ClashDrawInterface.GetExistedClashResultDisplayColor(m_uiDoc.Document, ref hardColor, ref softColor))
        {
          retConfigData.m_hardClashColorR = hardColor.Red;
          retConfigData.m_hardClashColorG = hardColor.Green;
          retConfigData.m_hardClashColorB = hardColor.Blue;
          retConfigData.m_softClashColorR = softColor.Red;
          retConfigData.m_softClashColorG = softColor.Green;
          retConfigData.m_softClashColorB = softColor.Blue;
        }
      }
      else
      {
        retConfigData = m_configureData;
      }
      return retConfigData;
    }

    //由tree创建过滤器
    private Dictionary<TreeIndex, TreeFilter> ConvertTreeStatusToFilters()
    {
      // Produces one filter per tree that has at least one checked leaf. It returns null rather
      // than an empty map when no tree qualifies.
      if (this.m_dicTreeIndexToTrees == null)
      {
        return null;
      }

      Dictionary<TreeIndex, TreeFilter> retTreeFilters = null;

      foreach (KeyValuePair<TreeIndex, List<TreeNode>> kvp in this.m_dicTreeIndexToTrees)
      {
        TreeIndex treeIdx = kvp.Key;
        List<TreeNode> treeNodes = kvp.Value;
        if (treeNodes == null || treeNodes.Count < 1)
        {
          continue;
        }

        TreeNode rootNode = treeNodes[0];
        TreeFilter treeFilter = CreatTreeFilter(rootNode, treeIdx);
        if (treeFilter != null)
        {
          if (retTreeFilters == null)
          {
            retTreeFilters = new Dictionary<TreeIndex, TreeFilter>();
          }
          retTreeFilters.Add(treeIdx, treeFilter);
        }
      }

      if (retTreeFilters != null && retTreeFilters.Count > 0)
      {
        return retTreeFilters;
      }

      return null;
    }

    //由tree创建过滤器
    private TreeFilter CreatTreeFilter(TreeNode treeRoot, TreeIndex treeIndex)
    {
      if (treeRoot == null)
      {
        return null;
      }

      Dictionary<TreeOption, Boolean> option = null;
      // Options match how GetElementTree grouped the trees: category and family for all selection
      // trees, then narrowed to category alone for B Architectural and Structural. Any other index
      // gets null options.
      if (treeIndex == TreeIndex.SelectionBArchitectural || treeIndex == TreeIndex.SelectionBStructural 
        || treeIndex == TreeIndex.SelectionAVentilation || treeIndex == TreeIndex.SelectionAPiping || treeIndex == TreeIndex.SelectionAElectrical || treeIndex == TreeIndex.SelectionAGenericModel
        || treeIndex == TreeIndex.SelectionBVentilation || treeIndex == TreeIndex.SelectionBPiping || treeIndex == TreeIndex.SelectionBElectrical || treeIndex == TreeIndex.SelectionBGenericModel)
      {
        option = new Dictionary<TreeOption, bool>() {{TreeOption.Category, true},{TreeOption.Family, true}};
      }
      if (treeIndex == TreeIndex.SelectionBArchitectural || treeIndex == TreeIndex.SelectionBStructural)
      {
        option = new Dictionary<TreeOption, Boolean>() { { TreeOption.Category, true } };
      }

      // A null value root means no leaf of this tree is checked, and then no filter is produced.
      TreeFilterValueNode valueRoot = CreateFilterValueRoot(treeRoot);
      if (valueRoot == null)
      {
        return null;
      }

      TreeFilter filter = new TreeFilter();
      filter.m_treeIdx = treeIndex;
      filter.m_options = option;
      filter.m_valueRoot = valueRoot;
      return filter;
    }

    private TreeFilterValueNode CreateFilterValueRoot(TreeNode treeRoot)
    {
      // Flags left over from an earlier conversion must be cleared first, or nodes unchecked since
      // then would still reach the filter.
      SetIsAddToFilterFlag(treeRoot, false);//需要初始化为不可以
      UpdateIsAddToFilterStatus(treeRoot);//从而处理在界面添加检查类型一行中父节点未选择,而子节点选择了的情形,此时要把父节点也加过滤器
      TreeFilterValueNode valueRoot = CreateTreeFilterValueNode(treeRoot);
      return valueRoot;
    }

    /// <summary>
    /// Sets the same flag on the node and on every descendant.
    /// </summary>
    private void SetIsAddToFilterFlag(TreeNode treeNode, Boolean bIsAddToFilter)
    {
      if (treeNode == null) 
      {
        return;
      }

      treeNode.IsAddToFilter = bIsAddToFilter;
      if (treeNode.Children != null)
      {
        foreach(TreeNode child in treeNode.Children)
        {
          SetIsAddToFilterFlag(child, bIsAddToFilter);
        }
      }
    }

    //更新filter属性
    private void UpdateIsAddToFilterStatus(TreeNode treeNode)
    {
      // Each checked leaf marks itself and all its ancestors, so the value tree keeps full paths
      // down to checked leaves.
      if (treeNode == null) 
      {
        return;
      }

      if (treeNode.Children == null || treeNode.Children.Count == 0)
      {
        if (treeNode.IsChecked.Value)
        {
          SetParentFlilterFlag(treeNode);//需要把它的父节点也设置为可用的
        }
      }
      else
      {
        foreach(TreeNode child in treeNode.Children)
        {
          UpdateIsAddToFilterStatus(child);
        }
      }
    }

    /// <summary>
    /// True as soon as any leaf below the node is checked; a tree with no checked leaf returns
    /// false.
    /// </summary>
    private Boolean TreeIsChecked(TreeNode treeNode)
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
      else
      {
        foreach(TreeNode child in treeNode.Children)
        {
          if (TreeIsChecked(child))
          {
            return true;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// A null list counts as nothing checked.
    /// </summary>
    private Boolean SystemFilterIsChecked(List<CheckBoxItem> systemItems)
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
    /// 需要将父节点都设置为true,那样会造成一些额外的检查
    /// </summary>
    /// <param name="treeNode"></param>
    private void SetParentFlilterFlag(TreeNode treeNode)
    {
      // Walks up through Parent links. It stops at the discipline root, whose Parent this class
      // does not set.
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

    //由 valueRoot创建过滤器
    private TreeFilterValueNode CreateTreeFilterValueNode(TreeNode treeRoot)
    {
      // Builds nested dictionaries keyed by the child Value, keeping only flagged children. A
      // flagged leaf gets a node with m_childs left unset. Example: Ducts with checked family F1
      // becomes root → {"Ducts" → {"F1" → leaf}}.
      if (treeRoot == null || !treeRoot.IsAddToFilter)
      {
        return null;
      }

      TreeFilterValueNode valueRoot = new TreeFilterValueNode();

      if (treeRoot.IsAddToFilter && treeRoot.Children.Count > 0)
      {
        valueRoot.m_childs = new Dictionary<string, TreeFilterValueNode>();
        foreach (TreeNode child in treeRoot.Children)
        {
            TreeFilterValueNode tmp = CreateTreeFilterValueNode(child);
            if (tmp != null)
            {
              valueRoot.m_childs.Add(child.Value, tmp);
            }
        }
      }
      return valueRoot;
    }

    //系统过滤器
    private Dictionary<TreeIndex, TreeFilter> ConvertSystemStatusToFilters()
    {
      // Each system list with at least one checked item becomes a System-option filter whose value
      // root maps every checked CheckValue to null. Lists with no checks are left out, and an
      // all-empty result returns null.
      if (m_dicTreeIndexToSystemData == null)
      {
        return null;
      }

      Dictionary<TreeIndex, TreeFilter> retSystemFilters = null;
      foreach (KeyValuePair<TreeIndex, List<CheckBoxItem>> kvp in this.m_dicTreeIndexToSystemData)
      {
        TreeIndex treeIdx = kvp.Key;
        List<CheckBoxItem> treeItems = kvp.Value;
        if (treeItems == null || treeItems.Count < 1)
        {
          continue;
        }

        TreeFilterValueNode valueRoot = new TreeFilterValueNode();
        valueRoot.m_childs = new Dictionary<string, TreeFilterValueNode>();
        foreach (CheckBoxItem item in treeItems)
        {
          if (item.IsChecked) 
          {
            valueRoot.m_childs.Add(item.CheckValue, null);
          }
        }

        TreeFilter systemFilter = null;
        if (valueRoot.m_childs.Count > 0)
        {
          systemFilter = new TreeFilter();
          systemFilter.m_treeIdx = treeIdx;
          systemFilter.m_options = new Dictionary<TreeOption, Boolean>() { { TreeOption.System, true } };
          systemFilter.m_valueRoot = valueRoot;          
        }

        if (systemFilter != null)
        {
          if (retSystemFilters == null)
          {
            retSystemFilters = new Dictionary<TreeIndex, TreeFilter>();
          }
          retSystemFilters.Add(treeIdx, systemFilter);
        }
      }

      if (retSystemFilters != null && retSystemFilters.Count > 0)
      {
        return retSystemFilters;
      }

      return null;
    }

    //项目过滤器
    private TreeFilter ConvertProjectStatusToFilters()
    {
      // Builds a single Project-option filter from the checked projects' CheckValue; it returns
      // null when no project exists or none is checked.
      if (ClashProjectItems == null || ClashProjectItems.Count == 0) 
      {
        return null;
      }
      TreeIndex treeIdx = TreeIndex.SelectionProject;
      List<CheckBoxItem> treeItems = ClashProjectItems;

      TreeFilterValueNode valueRoot = new TreeFilterValueNode();
      valueRoot.m_childs = new Dictionary<string, TreeFilterValueNode>();
      foreach (CheckBoxItem item in treeItems)
      {
        if (item.IsChecked)
        {
          valueRoot.m_childs.Add(item.CheckValue, null);
        }
      }

      TreeFilter projectFilter = null;
      if (valueRoot.m_childs.Count > 0)
      {
        projectFilter = new TreeFilter();
        projectFilter.m_treeIdx = treeIdx;
        projectFilter.m_options = new Dictionary<TreeOption, Boolean>() { { TreeOption.Project, true } };
        projectFilter.m_valueRoot = valueRoot;
      }
      if (projectFilter != null)
      {
        return projectFilter;
      }
      return null;
    }
    #endregion
  }
}
