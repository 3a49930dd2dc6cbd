/*
 * A selection dialog lets the user pick a range option and, for projects or levels, which ones to
 * include, plus which support and hanger types to cover. Project and level names feed two
 * Name/Value lists. The list box shows one of them depending on the range option, and its
 * selection is stored in separate lists read later through GetProjectsPath and GetBuildngLevels.
 * The type filter is a fixed two-level tree of eight nodes built in LoadTypeTreeViewData and fully
 * checked at start. The select-all and select-none commands set the whole tree, and
 * GetSelectedType turns the check states into a SystemType map by position.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Collections.ObjectModel;
using System.Resources;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using ZalveZo;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class SHSelectorVM : CBaseViewModel
    {
        public SHSelectorVM(Dictionary<string, string> RangeProjectsDict, List<string> Levels, bool ObjectSelected)
        {
            m_templateTypeNames = new ObservableCollection<string>();

            // No earlier range choice is passed in. The range starts at SelectedObjects when
            // something is preselected and at SelectObjects otherwise, so the list box starts
            // disabled.
            if (SHCommonLogic.hasPreselectedSH())
            {
                m_RangeOption = RangeEnum.SelectedObjects;
            }
            else
            {
                m_RangeOption = RangeEnum.SelectObjects;
            }
            IsSelectedObjectsEnabled = ObjectSelected;

            m_isRangeListBoxEnabled = false;

            m_RangeProjectsDict = RangeProjectsDict;
            m_RangeProjects = new ObservableCollection<ListBoxData>();
            foreach (KeyValuePair<string, string> item in m_RangeProjectsDict)
            {
                // The dictionary value is shown, and its key is what GetProjectsPath returns.
                m_RangeProjects.Add(new ListBoxData() { Name = item.Value, Value = item.Key });
            }

            m_RangeSelectedProjects = new List<ListBoxData>();
            // The first project and the first level are selected by default, so both getters
            // return one item until the user changes the selection. An empty input leaves the
            // matching list empty.
            if (m_RangeProjects.Count > 0)
            {
                m_RangeSelectedProjects.Add(m_RangeProjects.ElementAt(0));
            }

            m_RangeLevels = new ObservableCollection<ListBoxData>();
            foreach (var level in Levels)
            {
                m_RangeLevels.Add(new ListBoxData() { Name = level, Value = level });
            }

            m_RangeSelectedLevels = new List<ListBoxData>();
            if (m_RangeLevels.Count > 0)
            {
                m_RangeSelectedLevels.Add(m_RangeLevels.ElementAt(0));
            }

            // The flat refs must be filled before they are passed to TreeNode.Bind.
            // GetSelectedType later indexes this same list, so it relies on the order
            // LoadTypeTreeViewData uses.
            m_TreeNodeRefs = new List<TreeNodeRef>();
            LoadTypeTreeViewData();
            TreeNodes = TreeNode.Bind(m_TreeNodeRefs);
            // Every node starts checked, so by default GetSelectedType reports true for all eight
            // entries.
            SetAllNodesChecked(TreeNodes, true);

            // Both commands can always run, because their can-execute methods return true.
            m_SelectAllTypesCommand = new RelayCommand(param => this.SelectAllTypesCommandExecute(), param => this.CanSelectAllTypes());
            m_SelectNoneTypesCommand = new RelayCommand(param => this.SelectNoneTypesCommandExecute(), param => this.CanSelectNoneTypes());
        }

        public List<string> GetProjectsPath()
        {
            var ProjectsSelected = new List<string>();
            foreach (ListBoxData item in m_RangeSelectedProjects)
            {
                ProjectsSelected.Add(item.Value);
            }
            return ProjectsSelected;
        }

        public List<string> GetBuildngLevels()
        {
            var LevelsSelected = new List<string>();
            foreach (ListBoxData item in m_RangeSelectedLevels)
            {
                LevelsSelected.Add(item.Value);
            }
            return LevelsSelected;
        }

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

        public ObservableCollection<ListBoxData> RangListBoxItems
        {
            get
            {
                // Projects are returned only for SelectProjects. Every other option, including
                // those that disable the list box, gets the level list.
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

        public void RangeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            if (listBox == null || !IsRangListBoxEnabled)
            {
                return;
            }
            // An empty selection leaves both stored lists as they were.
            if (listBox.SelectedItems.Count == 0)
            {
                return;
            }
            // Both stored selections are cleared before the one matching the current option is
            // refilled. A change made under projects therefore also drops the stored levels, and
            // the reverse.
            m_RangeSelectedProjects.Clear();
            m_RangeSelectedLevels.Clear();
            if (m_RangeOption == RangeEnum.SelectProjects)
            {
                for (int i = 0; i < listBox.SelectedItems.Count; i++)
                {
                    m_RangeSelectedProjects.Add((ListBoxData)listBox.SelectedItems[i]);
                }
                return;
            }
            if (m_RangeOption == RangeEnum.SelectLevels)
            {
                for (int i = 0; i < listBox.SelectedItems.Count; i++)
                {
                    m_RangeSelectedLevels.Add((ListBoxData)listBox.SelectedItems[i]);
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

        public bool IsSelectedObjectsEnabled
        {
            get;
            set;
        }

        public Dictionary<SystemType, bool> GetSelectedType()
        {
            Dictionary<SystemType, bool> retSelectTypeDict = new Dictionary<SystemType, bool>();
            // Entries are mapped by position in the order LoadTypeTreeViewData adds them. Indexes
            // 0 and 1 are the two roots (IDs 1 and 2), 2–4 are the children of the first root, and
            // 5–7 are the children of the second. Reordering those calls changes which SystemType
            // each check box controls. A null IsChecked counts as selected.
            retSelectTypeDict.Add(SystemType.SingleSupportType, m_TreeNodeRefs[0].TreeNode.IsChecked ?? true);
            retSelectTypeDict.Add(SystemType.MultiSupportType, m_TreeNodeRefs[1].TreeNode.IsChecked ?? true);
            retSelectTypeDict.Add(SystemType.SingleHangerType, m_TreeNodeRefs[2].TreeNode.IsChecked ?? true);
            retSelectTypeDict.Add(SystemType.SingleCrossSupportType, m_TreeNodeRefs[3].TreeNode.IsChecked ?? true);
            retSelectTypeDict.Add(SystemType.SingleCrossRiserType, m_TreeNodeRefs[4].TreeNode.IsChecked ?? true);
            retSelectTypeDict.Add(SystemType.MultiHangerType, m_TreeNodeRefs[5].TreeNode.IsChecked ?? true);
            retSelectTypeDict.Add(SystemType.MultiCrossSupportType, m_TreeNodeRefs[6].TreeNode.IsChecked ?? true);
            retSelectTypeDict.Add(SystemType.MultiCrossRiserType, m_TreeNodeRefs[7].TreeNode.IsChecked ?? true);
            return retSelectTypeDict;
        }

        public List<TreeNode> TreeNodes { get; set; }
        public TreeNode GetSelectedNode()
        {
            // Read from the static TreeNode.SelectedItem, not from this view model's TreeNodes.
            return TreeNode.SelectedItem;
        }
        public List<TreeNode> GetCheckedNodes()
        {
            List<TreeNode> CheckedNodes = new List<TreeNode>();
            GetCheckedNodesInter(TreeNodes, CheckedNodes);
            return CheckedNodes;
        }
        /// <summary>
        /// Depth-first walk in which a node is added before its descendants. Children are visited
        /// whether or not their parent is checked.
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
        /// Sets each node before recursing into its children, so every subtree ends in the same
        /// state.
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
        /// Wraps a new named TreeNode with the ID and parent ID later passed to TreeNode.Bind; a
        /// parent ID of -1 marks a root.
        /// </summary>
        private TreeNodeRef CreateTreeNodeRef(int id, int parentId, string name)
        {
            TreeNode node = new TreeNode();
            node.NodePro = new NodeProperty();
            node.NodePro.Name = name;
            TreeNodeRef nodeRef = new TreeNodeRef();
            nodeRef.ID = id;
            nodeRef.ParentID = parentId;
            nodeRef.TreeNode = node;
            return nodeRef;
        }
        public void LoadTypeTreeViewData()
        {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            // IDs 1 and 2 are roots, 3–5 sit under 1, and 6–8 sit under 2, with the same three
            // labels repeated under each root. The add order fixes the indexes GetSelectedType
            // uses.
            m_TreeNodeRefs.Add(CreateTreeNodeRef(1,    -1,                resourceManager.GetString("UI_ReportProp_SingleSys")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(2,    -1,                resourceManager.GetString("UI_ReportProp_MultiSys")));

            m_TreeNodeRefs.Add(CreateTreeNodeRef(3,    1,                  resourceManager.GetString("UI_ReportProp_Hangers")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(4,    1,                  resourceManager.GetString("UI_ReportProp_Supports")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(5,    1,                  resourceManager.GetString("UI_ReportProp_SupportsRiser")));
            
            m_TreeNodeRefs.Add(CreateTreeNodeRef(6, 2, resourceManager.GetString("UI_ReportProp_Hangers")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(7, 2, resourceManager.GetString("UI_ReportProp_Supports")));
            m_TreeNodeRefs.Add(CreateTreeNodeRef(8, 2, resourceManager.GetString("UI_ReportProp_SupportsRiser")));
            
        }

        public ICommand SelectAllTypesCommand
        {
            get { return m_SelectAllTypesCommand; }
        }

        public void SelectAllTypesCommandExecute()
        {
            // Checks every node, roots and children alike.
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
            // Unchecks every node, after which GetSelectedType reports false for all eight types,
            // since only a null state counts as true.
            SetAllNodesChecked(TreeNodes, false);
        }

        public bool CanSelectNoneTypes()
        {
            return true;
        }

        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Keeps the window that raised Loaded.
            m_installWnd = sender as Window;
        }

        private ObservableCollection<string> m_templateTypeNames;
        private RangeEnum m_RangeOption;
        private bool m_isRangeListBoxEnabled;
        private Dictionary<string, string> m_RangeProjectsDict;
        private ObservableCollection<ListBoxData> m_RangeProjects;
        private List<ListBoxData> m_RangeSelectedProjects;
        private ObservableCollection<ListBoxData> m_RangeLevels;
        private List<ListBoxData> m_RangeSelectedLevels;
        private List<TreeNodeRef> m_TreeNodeRefs;
        private RelayCommand m_SelectAllTypesCommand;
        private RelayCommand m_SelectNoneTypesCommand;
        private Window m_installWnd;
    }
}
