/*
 * Drives a dialog that collects options for a DXF export: a bill-of-materials template, an export
 * range, which MEP system categories to include, which views to draw, and the text height and plot
 * scale. The constructor builds each part in a fixed order: templates are filtered and given local
 * names before the first one is selected, the type tree is bound and fully checked, default views
 * are set, and only then does the XML state saved by a previous run override these defaults.
 * Results are read back through GetSelectedBomCfg, GetProjectsPath, GetBuildngLevels and
 * GetSelectedType, and OnOkClicked writes the current choices back to the XML file. Editing
 * templates reloads the configuration from disk and rebuilds the template names in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;


namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// Window_Loaded, RangeListBox_SelectionChanged and OnOkClicked are plain event handlers that
    /// the view has to wire up; Window_Loaded must run first for the window to own the template
    /// editor and be closed on OK.
    /// </summary>
    internal class ExportDXFVM : CBaseViewModel
    {
        #region template data

        // export template wrapper.
        private Dictionary<string, Dictionary<string, SytaRa.SHBOMConfig>> m_templatecfgs;
        /// <summary>
        /// Display names shown in the template picker, filled from the values of
        /// m_templateTypeNameLocalMaps, so each entry is a localized name rather than a template
        /// type key.
        /// </summary>
        private ObservableCollection<string> m_templateTypeNames;
        /// <summary>
        /// Holds a localized display name, not a type key; GetTemplateTypeNameFromLocalstr maps it
        /// back to the key.
        /// </summary>
        private string m_selectedTemplateTypeName;
        /// <summary>
        /// Template type key to localized name; this class only adds entries, so names found in
        /// earlier InitTemplates calls stay after a reload.
        /// </summary>
        private Dictionary<string, string> m_templateTypeNameLocalMaps;
        /// <summary>
        /// Manufacturer key to localized factory name, falling back to the key itself when no local
        /// name exists.
        /// </summary>
        private Dictionary<string, string> m_templateManufactureNameLocalMaps;

        #endregion

        #region Range Project, Building level

        /// <summary>
        /// Current range mode; it decides which list RangListBoxItems returns and which selection
        /// list the list box fills.
        /// </summary>
        private RangeEnum m_RangeOption;
        private bool m_isRangeListBoxEnabled;
        /// <summary>
        /// Project key to display name; the key is what GetProjectsPath returns for each selected
        /// project.
        /// </summary>
        private Dictionary<string, string> m_RangeProjectsDict;
        private ObservableCollection<ListBoxData> m_RangeProjects;
        /// <summary>
        /// Starts with the first project preselected, so GetProjectsPath returns one entry even if
        /// the list is never touched, and is empty only when no projects were passed.
        /// </summary>
        private List<ListBoxData> m_RangeSelectedProjects;
        private ObservableCollection<ListBoxData> m_RangeLevels;
        private List<ListBoxData> m_RangeSelectedLevels;
        #endregion

        #region Report Type Option
        /// <summary>
        /// The four root category nodes in the order ventilation, piping, electrical,
        /// comprehensive; GetSelectedType and initDataFromXml rely on this index order.
        /// </summary>
        private List<TreeNodeRef> m_TreeNodeRefs;
        private RelayCommand m_SelectAllTypesCommand;
        private RelayCommand m_SelectNoneTypesCommand;

        #endregion
        #region modify template
        private RelayCommand m_TemplateModifyCommand;

        #endregion
        /// <summary>
        /// Last saved dialog state; null when ReadXml returned nothing, in which case saveUItoXml
        /// creates a new object.
        /// </summary>
        private BelviLix.Plugins.SH.UI.XmlSerialization.ExprotDXFUIXml m_uiXml;
        /// <summary>
        /// The dialog window, known only after Window_Loaded; it owns the template editor and is
        /// closed by OnOkClicked.
        /// </summary>
        private Window m_installWnd;


        /// <summary>
        /// Bomcfgs must hold an entry for the detailed template type, otherwise InitTemplates
        /// leaves no names and ElementAt(0) throws ArgumentOutOfRangeException. Each level string
        /// becomes both name and value of its list item.
        /// </summary>
        public ExportDXFVM(Dictionary<string, Dictionary<string, SytaRa.SHBOMConfig>> Bomcfgs, Dictionary<string, string> RangeProjectsDict, List<string> Levels, bool ObjectSelected)
        {

            m_templatecfgs = Bomcfgs;

            m_templateTypeNames = new ObservableCollection<string>();
            m_templateTypeNameLocalMaps = new Dictionary<string, string>();
            m_templateManufactureNameLocalMaps = new Dictionary<string, string>();

            // Must run before the selection below, which takes the first name it produced.
            InitTemplates();
            SelectedTemplateTypeName = m_templateTypeNames.ElementAt(0);

            //Init ListBoxItems
            if (ZalveZo.SHCommonLogic.hasPreselectedSH())
            {
                // A preselection in the model makes the selected objects the default range;
                // otherwise SelectObjects is the default.
                m_RangeOption = RangeEnum.SelectedObjects;

            }
            else
            {
                m_RangeOption = RangeEnum.SelectObjects;

            }

            // Comes from the caller's flag, independent of the range default chosen above.
            IsSelectedObjectsEnabled = ObjectSelected;
            // Starts disabled because neither default mode uses the list; EnumProperty enables it
            // for project or level modes. Set through the field, so no change notice is raised
            // here.
            m_isRangeListBoxEnabled = false;
            m_RangeProjectsDict = RangeProjectsDict;
            m_RangeProjects = new ObservableCollection<ListBoxData>();
            foreach (var info in m_RangeProjectsDict)
            {
                // Name is the display text and Value the dictionary key, which GetProjectsPath
                // later returns.
                m_RangeProjects.Add(new ListBoxData { Name = info.Value, Value = info.Key });
            }
            m_RangeSelectedProjects = new List<ListBoxData>();
            if (m_RangeProjects.Count > 0) m_RangeSelectedProjects.Add(m_RangeProjects.ElementAt(0));
            m_RangeLevels = new ObservableCollection<ListBoxData>();
            foreach (var level in Levels)
            {
                m_RangeLevels.Add(new ListBoxData { Name = level, Value = level });
            }
            m_RangeSelectedLevels = new List<ListBoxData>();
            if (m_RangeLevels.Count > 0) m_RangeSelectedLevels.Add(m_RangeLevels.ElementAt(0));

            //Init Types
            m_TreeNodeRefs = new List<TreeNodeRef>();
            // LoadTypeTreeViewData must fill m_TreeNodeRefs before Bind turns the flat ID/ParentID
            // list into TreeNodes; all nodes start checked, so without saved state every category
            // is selected.
            LoadTypeTreeViewData();
            TreeNodes = TreeNode.Bind(m_TreeNodeRefs);
            SetAllNodesChecked(TreeNodes, true);

            // Init View
            FrontViewChecked = true;
            // FrontViewChecked is never read from the XML, so the front view is selected on every
            // opening; only the right and NE flags are restored.
            RightViewChecked = false;
            NEViewChecked = false;

            // Runs after the defaults above so the saved values replace them.
            initDataFromXml();

            m_TemplateModifyCommand = new RelayCommand(
                param => this.TemplateModifyCommandExecute(),
                param => this.CanTemplateModify()
                );

            m_SelectAllTypesCommand = new RelayCommand(
                param => this.SelectAllTypesCommandExecute(),
                param => this.CanSelectAllTypes()
                );

            m_SelectNoneTypesCommand = new RelayCommand(
                param => this.SelectNoneTypesCommandExecute(),
                param => this.CanSelectNoneTypes()
                );
        }
        /// <summary>
        /// Keeps only the detailed-type entry of m_templatecfgs, replacing the dictionary with a
        /// new one that holds the same inner manufacturer dictionary, so other template types never
        /// reach the picker. It then adds local names for the type and each manufacturer and
        /// appends every mapped type name to m_templateTypeNames, which therefore has to be cleared
        /// before a repeated call, as TemplateModifyCommandExecute does.
        /// </summary>
        private void InitTemplates()
        {
            System.Resources.ResourceManager appResMgr = BrabeRex.SHCommonSettings.SHResourceManager;
            Dictionary<string, Dictionary<string, SytaRa.SHBOMConfig>> TempCfgs = new Dictionary<string, Dictionary<string, SytaRa.SHBOMConfig>>();
            if (m_templatecfgs.ContainsKey(SytaRa.XMLTemplate.DetailedType))
            {
                TempCfgs.Add(SytaRa.XMLTemplate.DetailedType, m_templatecfgs[SytaRa.XMLTemplate.DetailedType]);
            }
            m_templatecfgs = TempCfgs;
            foreach (var tempcfg in m_templatecfgs)
            {

                var templateType = tempcfg.Key;
                // Keys already mapped are skipped, so repeated calls after a template edit add no
                // duplicates; manufacturers are still looked at on every call, so those added by
                // the edit get their local names.
                if (!m_templateTypeNameLocalMaps.ContainsKey(templateType))
                {
                    //Add Local Map
                    if (templateType == SytaRa.XMLTemplate.GeneralType) m_templateTypeNameLocalMaps.Add(templateType, appResMgr.GetString("UI_GeneralReport"));
                    else if (templateType == SytaRa.XMLTemplate.DetailedType) m_templateTypeNameLocalMaps.Add(templateType, appResMgr.GetString("UI_DetailedPartList"));
                    else if (templateType == SytaRa.XMLTemplate.SummaryType) m_templateTypeNameLocalMaps.Add(templateType, appResMgr.GetString("UI_SummaryReport"));
                }

                foreach (var bomCfgInfo in tempcfg.Value)
                {
                    var manufacture = bomCfgInfo.Key;
                    if (!m_templateManufactureNameLocalMaps.ContainsKey(manufacture))
                    {
                        //Add Local Map
                        var local_manufacture_name = ZalveZo.SHCommonLogic.getSHCurLocalFactoryName(manufacture);
                        // A null from getSHCurLocalFactoryName leaves the raw manufacturer key as
                        // the display name.
                        if (local_manufacture_name == null)
                        {
                            local_manufacture_name = manufacture;
                        }
                        m_templateManufactureNameLocalMaps.Add(manufacture, local_manufacture_name);
                    }
                }
            }
            // Appends every mapped name, including those added by earlier calls, not only the ones
            // found in this call.
            foreach (var typeMap in m_templateTypeNameLocalMaps)
            {
                m_templateTypeNames.Add(typeMap.Value);
            }


        }
        /// <summary>
        /// Unchecks each root category whose saved flag is false, together with its children. Index
        /// i pairs TreeNodes[0..3] with the ventilation, piping, electrical and comprehensive
        /// flags, so this depends on Bind keeping the order of LoadTypeTreeViewData. When ReadXml
        /// returns null, every constructor default stays in place.
        /// </summary>
        private void initDataFromXml()
        {
            m_uiXml = BelviLix.Plugins.SH.UI.XmlSerialization.ExprotDXFUIXmlUtility.ReadXml();
            if (m_uiXml != null)
            {
                List<TreeNode> nodesNotSelected = new List<TreeNode>();
                for (int i = 0; i < TreeNodes.Count; i++)
                {
                    if (i == 0 && m_uiXml.IsVentilationChecked == false)
                    {
                        nodesNotSelected.Add(TreeNodes[0]);
                    }

                    if (i == 1 && m_uiXml.IsPipingChecked == false)
                    {
                        nodesNotSelected.Add(TreeNodes[1]);
                    }
                    if (i == 2 && m_uiXml.IsElectricalChecked == false)
                    {
                        nodesNotSelected.Add(TreeNodes[2]);
                    }
                    if (i == 3 && m_uiXml.IsComprehensiveChecked == false)
                    {
                        nodesNotSelected.Add(TreeNodes[3]);
                    }
                }
                // Nodes whose flag is true keep the checked state the constructor gave them.
                SetAllNodesChecked(nodesNotSelected, false);

                RightViewChecked = m_uiXml.IsRightChecked;
                NEViewChecked = m_uiXml.IsISOChecked;

                m_TextHeight = m_uiXml.TextHeight;
                // A saved height of zero, a negative value or anything above 1000 becomes 75; for
                // example 1500 becomes 75 while 1000 is kept.
                if (m_TextHeight <= 0 || m_TextHeight > 1000)
                {
                    m_TextHeight = 75;
                }
                // Assigned to the field rather than PlotScale, so the saved text height is not
                // rescaled; the value is not checked against the ArrayPlotScale keys.
                m_PlotScale = m_uiXml.PlotScale;
            }
        }
        /// <summary>
        /// Reuses the loaded object when there is one, copies the category flags, the right and NE
        /// view flags, text height and plot scale into it, and writes the file.
        /// </summary>
        private void saveUItoXml()
        {
            if (m_uiXml == null)
            {
                m_uiXml = new BelviLix.Plugins.SH.UI.XmlSerialization.ExprotDXFUIXml();
            }

            Dictionary<BrabeRex.MEPSystem, bool> types = GetSelectedType();
            // GetSelectedType counts a partially checked (null) category as selected, so such a
            // category is saved as true.
            m_uiXml.IsVentilationChecked = types.ContainsKey(BrabeRex.MEPSystem.VENTILATION) ? types[BrabeRex.MEPSystem.VENTILATION] : true;
            m_uiXml.IsPipingChecked = types.ContainsKey(BrabeRex.MEPSystem.PIPING) ? types[BrabeRex.MEPSystem.PIPING] : true;
            m_uiXml.IsElectricalChecked = types.ContainsKey(BrabeRex.MEPSystem.ELECTRICAL) ? types[BrabeRex.MEPSystem.ELECTRICAL] : true;
            m_uiXml.IsComprehensiveChecked = types.ContainsKey(BrabeRex.MEPSystem.UNKNOWN) ? types[BrabeRex.MEPSystem.UNKNOWN] : true;

            m_uiXml.IsRightChecked = RightViewChecked;
            m_uiXml.IsISOChecked = NEViewChecked;
            m_uiXml.TextHeight = m_TextHeight;
            m_uiXml.PlotScale = m_PlotScale;
            BelviLix.Plugins.SH.UI.XmlSerialization.ExprotDXFUIXmlUtility.WriteXml(m_uiXml);
        }
        /// <summary>
        /// Returns the Value, the RangeProjectsDict key, of each selected project in selection
        /// order; empty once a level selection was made, since RangeListBox_SelectionChanged clears
        /// both lists.
        /// </summary>
        public List<string> GetProjectsPath()
        {
            List<string> projects = new List<string>();
            foreach (ListBoxData project in m_RangeSelectedProjects)
            {
                projects.Add(project.Value);
            }
            return projects;
        }
        /// <summary>
        /// Returns each selected level's Value in selection order; empty once a project selection
        /// was made.
        /// </summary>
        public List<string> GetBuildngLevels()
        {
            List<string> levels = new List<string>();
            foreach (ListBoxData level in m_RangeSelectedLevels)
            {
                levels.Add(level.Value);
            }
            return levels;
        }
        #region template data

        public ObservableCollection<string> TemplateTypeNames
        {
            get { return m_templateTypeNames; }
            set { m_templateTypeNames = value; }
        }
        public string SelectedTemplateTypeName
        {
            get { return m_selectedTemplateTypeName; }
            set
            {
                m_selectedTemplateTypeName = value;
                OnPropertyChanged("SelectedTemplateTypeName");

            }

        }
        /// <summary>
        /// Reverse lookup by scanning the map; the first key whose name matches wins, and an
        /// unknown name gives null.
        /// </summary>
        private string GetTemplateTypeNameFromLocalstr(string strLocalStr)
        {
            foreach (var var in m_templateTypeNameLocalMaps)
            {
                if (var.Value == strLocalStr)
                    return var.Key;
            }
            return null;
        }
        /// <summary>
        /// Returns the manufacturer-to-config dictionary of the selected template type, or null
        /// when the name maps to no key or that key is not in m_templatecfgs.
        /// </summary>
        public Dictionary<string, SytaRa.SHBOMConfig> GetSelectedBomCfg()
        {
            var templateType = GetTemplateTypeNameFromLocalstr(SelectedTemplateTypeName);

            if (templateType != null && m_templatecfgs.ContainsKey(templateType))
            {
                return m_templatecfgs[templateType];
            }
            return null;
        }
        #endregion

        #region Range Project, Building level

        /// <summary>
        /// A project or level mode enables the list box and raises RangListBoxItems so the bound
        /// list switches content; object modes only disable it. No notice is raised for
        /// EnumProperty itself.
        /// </summary>
        public RangeEnum EnumProperty
        {
            get
            {
                return m_RangeOption;
            }
            set
            {
                m_RangeOption = value;

                if (m_RangeOption == RangeEnum.SelectProjects || m_RangeOption == RangeEnum.SelectLevels)
                {
                    IsRangListBoxEnabled = true;
                    OnPropertyChanged("RangListBoxItems");

                }
                else
                {
                    IsRangListBoxEnabled = false;

                }
            }
        }
        /// <summary>
        /// Levels are returned for every mode except SelectProjects, including the object modes
        /// where the list box is disabled.
        /// </summary>
        public ObservableCollection<ListBoxData> RangListBoxItems
        {
            get
            {
                if (m_RangeOption == RangeEnum.SelectProjects)
                    return m_RangeProjects;
                else
                    return m_RangeLevels;
            }
        }
        /// <summary>
        /// Ignored when the sender is not a ListBox, the list is disabled, or nothing is selected,
        /// so the previous selection stays. Otherwise both selection lists are cleared and only the
        /// one for the current mode is refilled; for example picking two projects leaves
        /// GetBuildngLevels empty even though a level was preselected.
        /// </summary>
        public void RangeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox temp = sender as ListBox;
            if (temp == null || !IsRangListBoxEnabled)
            {
                return;
            }
            if (temp.SelectedItems.Count == 0)
            {
                return;
            }
            m_RangeSelectedProjects.Clear();
            m_RangeSelectedLevels.Clear();
            if (m_RangeOption == RangeEnum.SelectProjects)
            {
                for (int i = 0; i < temp.SelectedItems.Count; i++)
                {
                    m_RangeSelectedProjects.Add((ListBoxData)temp.SelectedItems[i]);
                }
            }
            else if (m_RangeOption == RangeEnum.SelectLevels)
            {
                for (int i = 0; i < temp.SelectedItems.Count; i++)
                {
                    m_RangeSelectedLevels.Add((ListBoxData)temp.SelectedItems[i]);
                }
            }

        }
        public bool IsRangListBoxEnabled
        {
            get
            {
                return m_isRangeListBoxEnabled;
            }
            set
            {
                m_isRangeListBoxEnabled = value;
                OnPropertyChanged("IsRangListBoxEnabled");
            }
        }

        #endregion


        private int m_TextHeight = 75;
        public bool IsSelectedObjectsEnabled { get; set; }

        #region Report Type Option
        /// <summary>
        /// Maps the four root nodes by index to MEP systems, with comprehensive mapped to UNKNOWN;
        /// IsChecked != false treats both checked and partial (null) as selected. All four keys are
        /// present in every result.
        /// </summary>
        public Dictionary<BrabeRex.MEPSystem, bool> GetSelectedType()
        {
            Dictionary<BrabeRex.MEPSystem, bool> types = new Dictionary<BrabeRex.MEPSystem, bool>();


            types.Add(BrabeRex.MEPSystem.VENTILATION, m_TreeNodeRefs[0].TreeNode.IsChecked != false);
            types.Add(BrabeRex.MEPSystem.PIPING, m_TreeNodeRefs[1].TreeNode.IsChecked != false);
            types.Add(BrabeRex.MEPSystem.ELECTRICAL, m_TreeNodeRefs[2].TreeNode.IsChecked != false);
            types.Add(BrabeRex.MEPSystem.UNKNOWN, m_TreeNodeRefs[3].TreeNode.IsChecked != false);


            return types;

        }
        public List<TreeNode> TreeNodes { get; set; }
        /// <summary>
        /// Reads SelectedItem through the TreeNode type, not through any node in TreeNodes.
        /// </summary>
        public TreeNode GetSelectedNode()
        {
            return TreeNode.SelectedItem;
        }
        /// <summary>
        /// Depth-first with each parent before its children; unlike GetSelectedType it takes only
        /// nodes whose IsChecked is exactly true, so a partially checked parent is skipped while
        /// its checked children are included.
        /// </summary>
        public List<TreeNode> GetCheckedNodes()
        {
            List<TreeNode> retNodes = new List<TreeNode>();
            GetCheckedNodesInter(TreeNodes, retNodes);
            return retNodes;
        }
        private void GetCheckedNodesInter(List<TreeNode> nodes, List<TreeNode> retNodes)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].IsChecked == true)
                {
                    retNodes.Add(nodes[i]);
                }
                GetCheckedNodesInter(nodes[i].Children, retNodes);
            }
        }
        /// <summary>
        /// Sets the state on every node and recursively on all descendants; an empty list does
        /// nothing.
        /// </summary>
        private void SetAllNodesChecked(List<TreeNode> nodes, bool isChecked)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                nodes[i].IsChecked = isChecked;
                SetAllNodesChecked(nodes[i].Children, isChecked);
            }
        }
        /// <summary>
        /// Parent ID -1 marks a root node; all four category nodes are created this way.
        /// </summary>
        private TreeNodeRef CreateTreeNodeRef(int id, int parentId, string name)
        {
            TreeNode section;
            section = new TreeNode() { NodePro = new NodeProperty() { Name = name } };

            return new TreeNodeRef() { ID = id, ParentID = parentId, TreeNode = section };
        }



        /// <summary>
        /// Appends to m_TreeNodeRefs without clearing; the order of these four calls fixes the
        /// index order used by GetSelectedType and initDataFromXml.
        /// </summary>
        public void LoadTypeTreeViewData()
        {
            System.Resources.ResourceManager appResMgr = BrabeRex.SHCommonSettings.SHResourceManager;
            m_TreeNodeRefs.Add(CreateTreeNodeRef(1, -1, appResMgr.GetString("MEP_Ventilation")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(2, -1, appResMgr.GetString("MEP_Piping")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(3, -1, appResMgr.GetString("MEP_Electrical")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(4, -1, appResMgr.GetString("MEP_Comprehensive")));
        }

        #endregion

        #region View Option
        public bool FrontViewChecked { get; set; }
        public bool RightViewChecked { get; set; }
        public bool NEViewChecked { get; set; }
        #endregion

        /// <summary>
        /// True when at least one of the three views is checked.
        /// </summary>
        public bool IsOkEnabled
        {
            get
            {
                return FrontViewChecked || RightViewChecked || NEViewChecked;
            }

        }

        public ICommand TemplateModifyCommand
        {
            get { return m_TemplateModifyCommand; }
        }
        /// <summary>
        /// Opens the template editor owned by the dialog window, passing the current display name
        /// and both local-name maps. Templates are saved and reloaded for the current language only
        /// when the editor returns true and reports changes; otherwise nothing here changes.
        /// </summary>
        public void TemplateModifyCommandExecute()
        {
            var bomTemplates = SytaRa.SHBOMConfig.GetAllBomTemplates(BrabeRex.SHCommonSettings.SHPListConfigFileName());
            BelviLix.Plugins.SH.UI.Views.ReportTemplate wnd = new BelviLix.Plugins.SH.UI.Views.ReportTemplate();
            ReportTemplateVM templateVM = new ReportTemplateVM(m_selectedTemplateTypeName, m_templateTypeNameLocalMaps, m_templateManufactureNameLocalMaps, bomTemplates, EditTemplateType.Export2DrawingDlg);

            wnd.DataContext = templateVM;
            wnd.Owner = m_installWnd;
            if (wnd.ShowDialog() == true && templateVM.IsNeedSave)
            {
                SytaRa.SHBOMConfig.SaveBomTemplates(templateVM.GetUpdatedTemplateList(), BrabeRex.SHCommonSettings.SHPListConfigFileName());
                var oldTemplateName = m_selectedTemplateTypeName;
                // Clears only the outer dictionary built by InitTemplates, not the inner
                // manufacturer dictionaries or the constructor's argument; the names list is
                // cleared because InitTemplates appends to it.
                m_templatecfgs.Clear();
                m_templateTypeNames.Clear();

                m_templatecfgs = SytaRa.SHBOMConfig.GetCurLangBomConfigList(BrabeRex.SHCommonSettings.SHPListConfigFileName());
                // The reloaded list is again filtered to the detailed type.
                InitTemplates();

                // The old display name is kept if it still exists after the reload, else the first
                // name is taken, which throws if the reloaded configuration has no detailed
                // template.
                m_selectedTemplateTypeName = oldTemplateName;
                if (!m_templateTypeNames.Contains(m_selectedTemplateTypeName))
                {
                    m_selectedTemplateTypeName = m_templateTypeNames.ElementAt(0);
                }
                // Assigning through the property after setting the field raises the change notice
                // so the picker shows the restored selection.
                SelectedTemplateTypeName = m_selectedTemplateTypeName;

            }
        }
        public bool CanTemplateModify()
        {
            return true;
        }
        public ICommand SelectAllTypesCommand
        {
            get { return m_SelectAllTypesCommand; }
        }
        public void SelectAllTypesCommandExecute()
        {
            SetAllNodesChecked(TreeNodes, true);
        }
        public bool CanSelectAllTypes()
        {
            return true;
        }
        public ICommand SelectNoneTypesCommand
        {
            get { return m_SelectNoneTypesCommand; }
        }
        public void SelectNoneTypesCommandExecute()
        {
            SetAllNodesChecked(TreeNodes, false);
        }
        public bool CanSelectNoneTypes()
        {
            return true;
        }

        #region Output

        public int TextHeight
        {
            get { return m_TextHeight; }
            set
            {

                m_TextHeight = value;
                OnPropertyChanged("TextHeight");
            }
        }

        /// <summary>
        /// Keys are the scale denominators stored in PlotScale and values their labels; a new
        /// dictionary is built on each get.
        /// </summary>
        public IDictionary<int, string> ArrayPlotScale
        {
            get
            {
                return new Dictionary<int, string>
                {
                    {25, "1:25"},
                    {30, "1:30"},
                    {50, "1:50"},
                    {100, "1:100"}
                };
            }
        }

        private int m_PlotScale = 25;
        /// <summary>
        /// Rescales the text height in proportion to the scale: 75 at 1:25 changed to 1:50 gives
        /// 75*50/25 = 150. Integer division truncates, so 75 at 1:30 changed to 1:25 gives 62, and
        /// back to 1:30 gives 74, not 75.
        /// </summary>
        public int PlotScale
        {
            get { return m_PlotScale; }
            set
            {
                // Must run before m_PlotScale is overwritten, since the old scale is the divisor.
                TextHeight = m_TextHeight * value / m_PlotScale;
                m_PlotScale = value;
                OnPropertyChanged("PlotScale");
            }
        }

        #endregion
        #region Events
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_installWnd = sender as Window;
        }
        /// <summary>
        /// Sets DialogResult and closes the window when it is known, then saves the state; the save
        /// runs even when Window_Loaded never supplied a window.
        /// </summary>
        public void OnOkClicked(object sender, RoutedEventArgs e)
        {
            if (m_installWnd != null)
            {
                m_installWnd.DialogResult = true;
                m_installWnd.Close();
            }
            saveUItoXml();
        }

        #endregion
    }
}
