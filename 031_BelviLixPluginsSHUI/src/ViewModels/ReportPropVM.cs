/*
 * Backs a report-properties dialog. It turns a nested map of BOM configurations (template type,
 * then manufacturer key, to SHBOMConfig) into localized template-type names for a selector, holds
 * the report range choice with its project and level lists, and builds a two-level checkable tree
 * that filters system types. The constructor must run InitTemplates before it reads the first
 * name, and must fill m_TreeNodeRefs before TreeNode.Bind and SetAllNodesChecked. Callers read the
 * choices back through GetSelectedBomCfg, GetProjectsPath, GetBuildngLevels and GetSelectedType.
 * The template command opens an editor owned by the window captured in Window_Loaded, saves its
 * changes and rebuilds the names.
 */
using SytaRa;
using ZalveZo;
using BrabeRex;
using BelviLix.Plugins.SH.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class ReportPropVM : CBaseViewModel
    {
        /// <summary>
        /// The outer key is a template type and the inner key a manufacturer name. InitTemplates
        /// replaces this map with a copy that holds only the detailed, summary and general types.
        /// </summary>
        private Dictionary<string, Dictionary<string, SHBOMConfig>> m_templatecfgs;
        
        /// <summary>
        /// Holds localized display names, not type keys. GetTemplateTypeNameFromLocalstr maps a
        /// display name back to its key.
        /// </summary>
        private ObservableCollection<string> m_templateTypeNames;

        private string m_selectedTemplateTypeName;

        /// <summary>
        /// Map a type key to its localized report name and a manufacturer key to its localized
        /// name. Both maps are passed unchanged to the template editor.
        /// </summary>
        Dictionary<string, string> m_templateTypeNameLocalMaps;
        Dictionary<string, string> m_templateManufactureNameLocalMaps;
        public ReportPropVM(Dictionary<string, Dictionary<string, SHBOMConfig>> Bomcfgs,
                            Dictionary<string, string> RangeProjectsDict, List<string> Levels, bool ObjectSelected)
        {
            m_templatecfgs = Bomcfgs;
            m_templateTypeNames = new ObservableCollection<string>();
            m_templateTypeNameLocalMaps = new Dictionary<string, string>();
            m_templateManufactureNameLocalMaps = new Dictionary<string, string>();
            // Initialize the field of template source.
            InitTemplates();
            // ElementAt(0) throws if Bomcfgs holds none of the three known template types, so
            // construction needs at least one of them.
            SelectedTemplateTypeName = m_templateTypeNames.ElementAt(0);

            // Range Part
            if (SHCommonLogic.hasPreselectedSH()) 
            {
                // The field is set directly, so the EnumProperty setter's list-box handling does
                // not run here.
                m_RangeOption = RangeEnum.SelectedObjects;
            }
            else
            {
                m_RangeOption = RangeEnum.SelectObjects;
            }
            // Whether the selected-objects option can be chosen comes from the caller, separately
            // from the preselection check above.
            IsSelectedObjectsEnabled = ObjectSelected;
            // Starting disabled matches both possible starting options, since neither is the
            // projects or levels choice.
            m_isRangeListBoxEnabled = false;

            m_RangeProjectsDict = RangeProjectsDict;
            m_RangeProjects = new ObservableCollection<ListBoxData>();
            foreach (var data in m_RangeProjectsDict)
            {
                // The dictionary value becomes the shown name, and its key becomes the value that
                // GetProjectsPath returns.
                m_RangeProjects.Add(new ListBoxData { Name = data.Value, Value = data.Key });
            }
            // The first project and the first level start selected, so the getters return one
            // entry each even if the user never touches the list box. When the inputs are empty
            // they return empty lists.
            m_RangeSelectedProjects = new List<ListBoxData>();
            if (m_RangeProjects.Count > 0)
            {
                m_RangeSelectedProjects.Add(m_RangeProjects.ElementAt(0));
            }

            m_RangeLevels = new ObservableCollection<ListBoxData>();
            foreach (var level in Levels)
            {
                m_RangeLevels.Add(new ListBoxData { Name = level, Value = level });
            }
            m_RangeSelectedLevels = new List<ListBoxData>();
            if (m_RangeLevels.Count > 0)
            {
                m_RangeSelectedLevels.Add(m_RangeLevels.ElementAt(0));
            }
            
            // TypeFilter Part
            m_TreeNodeRefs = new List<TreeNodeRef>();
            // LoadTypeTreeViewData fills the references with IDs and parent IDs, Bind builds the
            // tree from them, and then every node is checked.
            LoadTypeTreeViewData();
            TreeNodes = TreeNode.Bind(m_TreeNodeRefs);
            SetAllNodesChecked(TreeNodes, true);

            // The CanExecute delegates of all three commands return true, so the commands are
            // always enabled.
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
        /// Keeps only the detailed, summary and general types in that order and drops any other
        /// key. It then adds a localized name for each type key and manufacturer key not yet
        /// mapped. Finally it appends to m_templateTypeNames the display name of each mapped type
        /// that is present in the filtered configs. It never clears that list, so a caller that
        /// reloads must clear it first.
        /// </summary>
        private void InitTemplates()
        {
            // Get the resource manager to create output multi language representation
            var rm = SHCommonSettings.SHResourceManager;
            Dictionary<string, Dictionary<string, SHBOMConfig>> newDict = new Dictionary<string, Dictionary<string, SHBOMConfig>>();
            if (m_templatecfgs.ContainsKey(XMLTemplate.DetailedType))
            {
                newDict.Add(XMLTemplate.DetailedType, m_templatecfgs[XMLTemplate.DetailedType]);
            }
            if (m_templatecfgs.ContainsKey(XMLTemplate.SummaryType))
            {
                newDict.Add(XMLTemplate.SummaryType, m_templatecfgs[XMLTemplate.SummaryType]);
            }
            if (m_templatecfgs.ContainsKey(XMLTemplate.GeneralType))
            {
                newDict.Add(XMLTemplate.GeneralType, m_templatecfgs[XMLTemplate.GeneralType]);
            }
            m_templatecfgs = newDict;
            foreach (var cfg in m_templatecfgs)
            {
                string templateName = cfg.Key;
                // The local name maps are never cleared: a type or manufacturer already mapped
                // keeps its name after a reload, and one added by a template edit is mapped then.
                if (!m_templateTypeNameLocalMaps.ContainsKey(templateName))
                {
                    if (templateName == XMLTemplate.GeneralType)
                    {
                        m_templateTypeNameLocalMaps.Add(templateName, rm.GetString("UI_GeneralReport"));
                    }
                    else if (templateName == XMLTemplate.DetailedType)
                    {
                        m_templateTypeNameLocalMaps.Add(templateName, rm.GetString("UI_DetailReport"));
                    }
                    else if (templateName == XMLTemplate.SummaryType)
                    {
                        m_templateTypeNameLocalMaps.Add(templateName, rm.GetString("UI_SummaryReport"));
                    }
                }

                foreach (var item in cfg.Value)
                {
                    string factoryName = item.Key;
                    if (!m_templateManufactureNameLocalMaps.ContainsKey(factoryName))
                    {
                        // A null lookup falls back to the raw manufacturer key, so every
                        // manufacturer ends up with a display name.
                        string localFactoryName = SHCommonLogic.getSHCurLocalFactoryName(factoryName);
                        if (localFactoryName == null)
                            localFactoryName = factoryName;
                        m_templateManufactureNameLocalMaps.Add(factoryName, localFactoryName);
                    }
                }
            }

            // The names come from iterating the type-name map and are filtered by the current
            // configs, so a type mapped earlier but missing after a reload is not shown.
            foreach (var temName in m_templateTypeNameLocalMaps)
            {
                if (m_templatecfgs.ContainsKey(temName.Key))
                    m_templateTypeNames.Add(temName.Value);
            }
        }
        /// <summary>
        /// Returns the Value, which is the original dictionary key, of each selected project in
        /// selection order.
        /// </summary>
        public List<string> GetProjectsPath()
        {
            List<string> retPaths = new List<string>();
            foreach (var item in m_RangeSelectedProjects)
            {
                retPaths.Add(item.Value);
            }

            return retPaths;
        }
        /// <summary>
        /// Returns the Value of each selected level. Name and Value are the same string here.
        /// </summary>
        public List<string> GetBuildngLevels()
        {
            List<string> retLevels = new List<string>();
            foreach (var item in m_RangeSelectedLevels)
            {
                retLevels.Add(item.Value);
            }

            return retLevels;
        }
        public ObservableCollection<string> TemplateTypeNames
        {
            get { return m_templateTypeNames; }
            set
            {
                m_templateTypeNames = value;
            }
        }
        /// <summary>
        /// Holds a localized display name, not a type key.
        /// </summary>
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
        /// A linear scan. If two types share a localized string, the first one found wins; an
        /// unknown string gives null.
        /// </summary>
        private string GetTemplateTypeNameFromLocalstr(string strLocalStr)
        {
            foreach (var item in m_templateTypeNameLocalMaps)
            {
                if (item.Value == strLocalStr)
                    return item.Key;
            }
            return null;
        }
        /// <summary>
        /// Returns the chosen type's manufacturer-to-config map, or null if the display name
        /// matches no type. Example: with the summary report name selected, the reverse lookup
        /// yields the summary type key and its inner dictionary is returned.
        /// </summary>
        public Dictionary<string, SHBOMConfig> GetSelectedBomCfg()
        {
            string strTypeName = GetTemplateTypeNameFromLocalstr(SelectedTemplateTypeName);
            if (strTypeName != null)
                return m_templatecfgs[strTypeName];
            else
                return null;
        }

        #region Property Range

        private RangeEnum m_RangeOption;
        /// <summary>
        /// Choosing projects or levels enables the list box and raises RangListBoxItems so it
        /// rebinds to the matching collection. Any other option only disables it. No notification
        /// is raised for EnumProperty itself.
        /// </summary>
        public RangeEnum EnumProperty
        {
            get { return m_RangeOption; }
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
        private bool m_isRangeListBoxEnabled;

        private Dictionary<string, string> m_RangeProjectsDict;
        private ObservableCollection<ListBoxData> m_RangeProjects;
        private List<ListBoxData> m_RangeSelectedProjects;

        private ObservableCollection<ListBoxData> m_RangeLevels;
        private List<ListBoxData> m_RangeSelectedLevels;

        /// <summary>
        /// Every option other than SelectProjects yields the levels list, but the list box is
        /// enabled only for the projects and levels options.
        /// </summary>
        public ObservableCollection<ListBoxData> RangListBoxItems
        {
            get
            {
                if (m_RangeOption == RangeEnum.SelectProjects)
                {
                    return m_RangeProjects;
                }
                else
                {
                    return m_RangeLevels;
                }
            }
        }

        /// <summary>
        /// Does nothing while the list box is disabled or when the selection becomes empty, so the
        /// last non-empty selection is kept. Both lists are cleared before one is refilled.
        /// Example: pick projects, switch to levels and pick a level, and GetProjectsPath then
        /// returns an empty list.
        /// </summary>
        public void RangeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lb = sender as ListBox;
            if (lb == null || !IsRangListBoxEnabled)
                return;

            if (lb.SelectedItems.Count == 0)
                return;
            
            m_RangeSelectedProjects.Clear();
            m_RangeSelectedLevels.Clear();
            if (m_RangeOption == RangeEnum.SelectProjects)
            {          
                for (int i = 0; i < lb.SelectedItems.Count;i++ )
                {
                    // The list box items are the ListBoxData objects from RangListBoxItems, so the
                    // cast stores those same instances.
                    m_RangeSelectedProjects.Add((ListBoxData)lb.SelectedItems[i]);
                }
            }
            else if (m_RangeOption == RangeEnum.SelectLevels)
            {          
                for (int i = 0; i < lb.SelectedItems.Count;i++ )
                {
                    m_RangeSelectedLevels.Add((ListBoxData)lb.SelectedItems[i]);
                }
            }
        }
        public bool IsRangListBoxEnabled
        {
            get { return m_isRangeListBoxEnabled; }
            set
            {
                m_isRangeListBoxEnabled = value;
                OnPropertyChanged("IsRangListBoxEnabled");
            }
        }
        /// <summary>
        /// Set once in the constructor and raises no change notification.
        /// </summary>
        public bool IsSelectedObjectsEnabled { set; get; }
        #endregion

        #region Property TypeFilter

        /// <summary>
        /// Depends on the order that LoadTypeTreeViewData gives m_TreeNodeRefs: indices 0 and 1 are
        /// the single and multi parents, 2 to 4 the single children, and 5 to 7 the multi children.
        /// A node counts as selected unless IsChecked is exactly false, so a null, partly checked
        /// state counts as selected.
        /// </summary>
        public Dictionary<SystemType, bool> GetSelectedType()
        {
            Dictionary<SystemType, bool> retDict = new Dictionary<SystemType, bool>();
            retDict.Add(SystemType.SingleSystem, m_TreeNodeRefs[0].TreeNode.IsChecked != false);
            retDict.Add(SystemType.MultiTransition, m_TreeNodeRefs[1].TreeNode.IsChecked != false);
            retDict.Add(SystemType.Hanger, m_TreeNodeRefs[2].TreeNode.IsChecked != false);
            retDict.Add(SystemType.Support, m_TreeNodeRefs[3].TreeNode.IsChecked != false);
            retDict.Add(SystemType.SupportRiser, m_TreeNodeRefs[4].TreeNode.IsChecked != false);
            retDict.Add(SystemType.MultiHanger, m_TreeNodeRefs[5].TreeNode.IsChecked != false);
            retDict.Add(SystemType.MultiSupport, m_TreeNodeRefs[6].TreeNode.IsChecked != false);
            retDict.Add(SystemType.MultiSupportRiser, m_TreeNodeRefs[7].TreeNode.IsChecked != false);
            return retDict;
        }

        public List<TreeNode> TreeNodes { get; set; }
 
        /// <summary>
        /// Reads a static member of TreeNode, not state held by this view model.
        /// </summary>
        public TreeNode GetSelectedNode()
        {
            return TreeNode.SelectedItem;
        }

        public List<TreeNode> GetCheckedNodes()
        {
            List<TreeNode> nodes = new List<TreeNode>();
            GetCheckedNodesInter(TreeNodes, nodes);

            return nodes;
        }

        /// <summary>
        /// Walks depth-first, adding a parent before its children. Children are visited whether or
        /// not the parent is checked, and only nodes whose IsChecked is true are collected.
        /// </summary>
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
        /// Sets the value on every node at every depth, each parent before its children.
        /// </summary>
        private void SetAllNodesChecked(List<TreeNode> nodes, bool isChecked)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                nodes[i].IsChecked = isChecked;
                SetAllNodesChecked(nodes[i].Children, isChecked);
            }
        }

        private List<TreeNodeRef> m_TreeNodeRefs;

        /// <summary>
        /// Wraps a new named tree node with its ID and parent ID. The parent ID links it to another
        /// reference when the tree is bound.
        /// </summary>
        private TreeNodeRef CreateTreeNodeRef(int id, int parentId, string name)
        {
            TreeNode tn = new TreeNode();
            tn.NodePro = new NodeProperty();
            tn.NodePro.Name = name;
            return new TreeNodeRef()
            {
                ID = id,
                ParentID = parentId,
                TreeNode = tn
            };
        }

        /// <summary>
        /// IDs 1 and 2 have parent -1 and are the two roots. IDs 3 to 5 hang under 1 and IDs 6 to 8
        /// under 2, and both groups reuse the same three resource strings. The method appends, so
        /// it must run once on a fresh list.
        /// </summary>
        public void LoadTypeTreeViewData()
        {
            var rm = SHCommonSettings.SHResourceManager;
            m_TreeNodeRefs.Add(CreateTreeNodeRef(1, -1, rm.GetString("UI_ReportProp_SingleSys")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(2, -1, rm.GetString("UI_ReportProp_MultiSys")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(3, 1, rm.GetString("UI_ReportProp_Hangers")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(4, 1, rm.GetString("UI_ReportProp_Supports")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(5, 1, rm.GetString("UI_ReportProp_SupportsRiser")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(6, 2, rm.GetString("UI_ReportProp_Hangers")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(7, 2, rm.GetString("UI_ReportProp_Supports")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(8, 2, rm.GetString("UI_ReportProp_SupportsRiser")));
        }

        public ICommand TemplateModifyCommand
        {
            get
            {
                return m_TemplateModifyCommand;
            }
        }
        /// <summary>
        /// Loads every template from the config file and opens the editor modally with the current
        /// selection and both name maps. It acts only when the dialog returns true and the editor
        /// reports changes. It then saves, reloads the current-language configs and rebuilds the
        /// names.
        /// </summary>
        public void TemplateModifyCommandExecute()
        {
            List<XMLTemplate> bomTemplateList = SHBOMConfig.GetAllBomTemplates(SHCommonSettings.SHBomConfigFileName());
            BelviLix.Plugins.SH.UI.Views.ReportTemplate dlg = new BelviLix.Plugins.SH.UI.Views.ReportTemplate();

            ReportTemplateVM rpVM = new ReportTemplateVM(m_selectedTemplateTypeName, 
                                                         m_templateTypeNameLocalMaps, 
                                                         m_templateManufactureNameLocalMaps, 
                                                         bomTemplateList,
                                                         EditTemplateType.ReportTemplateDlg);
            dlg.DataContext = rpVM;
            // Owner is whatever window Window_Loaded captured, or null if that handler has not
            // run.
            dlg.Owner = m_installWnd;
            if (dlg.ShowDialog() == true && rpVM.IsNeedSave)
            {
                SHBOMConfig.SaveBomTemplates(rpVM.GetUpdatedTemplateList(), SHCommonSettings.SHBomConfigFileName());
                string curTemplate = m_selectedTemplateTypeName;
                // The name list must be emptied before InitTemplates, because that method only
                // appends.
                m_templatecfgs.Clear();
                m_templateTypeNames.Clear();
                m_templatecfgs = SHBOMConfig.GetCurLangBomConfigList(SHCommonSettings.SHBomConfigFileName());
                InitTemplates();
                // The field is set first so the check can compare against the rebuilt list. The
                // final assignment goes through the property so the change notification is raised
                // even when the name has not changed.
                m_selectedTemplateTypeName = curTemplate;
                if (!m_templateTypeNames.Contains(m_selectedTemplateTypeName))
                {
                    // Throws if the reload leaves no known template type.
                    m_selectedTemplateTypeName = m_templateTypeNames.ElementAt(0);
                }
                SelectedTemplateTypeName = m_selectedTemplateTypeName;
            }
        }
        public bool CanTemplateModify()
        {
            return true;
        }

        public ICommand SelectAllTypesCommand
        {
            get
            {
                return m_SelectAllTypesCommand;
            }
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
            get
            {
                return m_SelectNoneTypesCommand;
            }
        }
        public void SelectNoneTypesCommandExecute()
        {
            SetAllNodesChecked(TreeNodes, false);
        }
        public bool CanSelectNoneTypes()
        {
            return true;
        }
        #endregion

        #region Command
        private RelayCommand m_SelectAllTypesCommand;
        private RelayCommand m_SelectNoneTypesCommand;

        private RelayCommand m_TemplateModifyCommand;

        private Window m_installWnd;
        #endregion
        /// <summary>
        /// Only a Window sender is kept. Any other sender leaves the dialog owner null.
        /// </summary>
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_installWnd = sender as Window;
        }
    }

    /// <summary>
    /// A grid row descriptor. Setting bReadOnly also sets FontWeight to the string "Black" for
    /// read-only rows and "Normal" otherwise.
    /// </summary>
    internal class GridData
    {
        public string Property { set; get; }
        public string Header { set; get; }
        private bool m_bReadOnly;

        public bool bReadOnly
        {
            get { return m_bReadOnly; }
            set
            {
                m_bReadOnly = value;
                if (m_bReadOnly)
                    FontWeight = "Black";
                else
                    FontWeight = "Normal";
            }
        }

        public string FontWeight { set; get; }
    }

    /// <summary>
    /// Pairs a display name with a value. The parameterless constructor leaves both null.
    /// </summary>
    internal class ComboxData
    {
        public ComboxData()
        {
        }

        public ComboxData(string showName, string value)
        {
            ShowName = showName;
            Value = value;
        }

        public string ShowName { set; get; }
        public string Value { set; get; }
    }
}
