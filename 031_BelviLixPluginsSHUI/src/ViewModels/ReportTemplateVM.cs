/*
 * Backs a WPF dialog for editing report templates, which are grouped by report type and then by
 * manufacturer. Two combo lists pick one template, its headers appear as grid rows, and a tree of
 * predefined and shared parameters supplies new columns. The constructor builds the lookup
 * dictionaries, the tree, the combo lists and the grid in a fixed order. The selection-change
 * handlers then rebuild the manufacturer list and the grid from m_curLangTemplates. The add and
 * delete commands write header and merge-and-sort entries into the matching templates of
 * m_templateList. m_isXMLChanged tracks edits and is turned into IsNeedSave when the dialog
 * closes, and import and export go through template config files.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using System;
using BelviLix.Plugins.SH.UI.XmlSerialization;
using BelviLix.Cloud.Account.Client;
using System.Collections.Generic;
using SytaRa;
using System.Resources;
using BrabeRex;
namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// View model for the template editor; the window's event handlers and commands are routed to
    /// the public methods here.
    /// </summary>
    internal class ReportTemplateVM : CBaseViewModel
    {
        /// <summary>
        /// currentTemplateTypeLocal is a localized type name, not a type key; it is matched against
        /// the values of templateTypeNameLocalMaps to choose the initially selected type.
        /// </summary>
        public ReportTemplateVM(String currentTemplateTypeLocal,
            Dictionary<string,string>templateTypeNameLocalMaps,
            Dictionary<string,string>templateManufactureNameLocalMaps,
            List<XMLTemplate> templateList,
            EditTemplateType templateType)
        {
            m_templateList = templateList;
            // Templates are regrouped as report type -> manufacturer -> template; every later
            // lookup by the current selection goes through this dictionary.
            m_curLangTemplates = SHBOMConfig.GetCurlangBomTemplates(m_templateList);
            m_predefToDescs = SHBOMPredefinedParam.SHBomPreParamDescs();
            m_shareToDescs = SHBOMPredefinedParam.SHSharedParamDescs();
            SHBOMConfig.GetSharePara (m_shareToDescs);
            m_templateTypeNameLocalMaps = templateTypeNameLocalMaps;
            m_templateManufactureNameLocalMaps = templateManufactureNameLocalMaps;
            // Order matters: the tree needs the two description maps above, readDataFromXml needs
            // the manufacturer list filled by InitializeTemplates, and the grid needs both
            // selections set.
            InitializeCommands();
            InitializeTreeNodes();
            InitializeTemplates(currentTemplateTypeLocal);
            readDataFromXml();
            // Falls back to the first manufacturer only when the saved UI state named none that is
            // still listed.
            if (m_currentTempManu == null && m_templateManuList.Count >0) {
                m_currentTempManu = m_templateManuList[0];
            }
            // Cleared after setup so that building the grid and restoring state do not count as
            // user edits.
            m_isXMLChanged = false;
            // Relies on InitializeTemplates and the fallback above having set both a type and a
            // manufacturer.
            InitializeGridDatas(m_curLangTemplates[m_currentTempType.Value][m_currentTempManu.Value]);
            // Reassigning through the properties raises change notifications for selections that
            // were written straight to the fields.
            this.CurrentTempType = m_currentTempType;
            this.CurrentTempManu = m_currentTempManu;

            m_EditTemplateType = templateType;
            // Written to the fields directly, so no change notification is raised. The settings
            // dialog hides import and export, the drawing-export dialog hides both type lists, and
            // the report template dialog keeps every control visible.
            switch (m_EditTemplateType) {
                case EditTemplateType.FromSettingDlg:
                    {
                        m_ExportBtnVisible = System.Windows.Visibility.Collapsed;
                        m_ImportBtnVisible = System.Windows.Visibility.Collapsed;
                    }
                    break;
                case EditTemplateType.Export2DrawingDlg:
                    {
                        m_LabTypeListVisibility = System.Windows.Visibility.Collapsed;
                        m_ComTypeListVisibility = System.Windows.Visibility.Collapsed;
                    }
                    break;
                case EditTemplateType.ReportTemplateDlg:
                    break;
            }
        }
        /// <summary>
        /// Loads a template config file and, if it holds templates for the current language,
        /// replaces the whole template set. On failure it shows a warning and leaves the current
        /// state untouched.
        /// </summary>
        public void Reset(String configpath) {
            XMLConfig xmlConfig = XMLConfig.Deserialize(configpath);
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            if (xmlConfig == null) {
                System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_TemplateWrong"),resourceManager.GetString("UI_WaringTitle"));
                return;
            }
            // Built into a local first so that a file with no usable templates cannot overwrite
            // the current m_curLangTemplates.
            Dictionary<string,Dictionary<string,XMLTemplate>> curLangTemplates = SHBOMConfig.GetCurlangBomTemplates(xmlConfig.Templates);
            if (curLangTemplates == null || curLangTemplates.Count == 0) {
                System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_TemplateWrong"),resourceManager.GetString("UI_WaringTitle"));
                return;
            }
            m_templateList = xmlConfig.Templates;
            m_curLangTemplates = curLangTemplates;
            // Passing null means no localized name matches, so InitializeTemplates selects the
            // first listed type.
            InitializeTemplates(null);
            if (m_templateTypeList.Count > 0) {
                m_currentTempType = m_templateTypeList[0];
            }
            if (m_templateManuList.Count > 0 ) {
                m_currentTempManu = m_templateManuList[0];
            }
            InitializeGridDatas(m_curLangTemplates[m_currentTempType.Value][m_currentTempManu.Value]);
            this.CurrentTempType = m_currentTempType;
            this.CurrentTempManu = m_currentTempManu;
            // Set to true rather than cleared, because the imported templates differ from what the
            // dialog was opened with and must be saved on OK.
            m_isXMLChanged = true;
        }
        public bool IsXMLChanged {
            get { return m_isXMLChanged; }
            set { m_isXMLChanged = value; }
        }
        /// <summary>
        /// When true, add and delete apply to every manufacturer of the current report type instead
        /// of only the selected one; it is restored from and saved to the UI state file.
        /// </summary>
        public bool IsApplyChangeToAllFactory {
            get { return m_applyChangeToAllFactory; }
            set {
                m_applyChangeToAllFactory = value;
                OnPropertyChanged("IsApplyChangeToAllFactory");
            }
        }
        /// <summary>
        /// Returns the live list, including every in-place header edit made through this view
        /// model.
        /// </summary>
        public List<XMLTemplate> GetUpdatedTemplateList() {
            return m_templateList;
        }
        /// <summary>
        /// Filters by exact, case-sensitive equality on both ReportType and ManufacturerCode. The
        /// result is a new list, empty when nothing matches, but it holds the same template
        /// objects, so callers that edit them edit m_templateList.
        /// </summary>
        public List<XMLTemplate> GetTempListByTypeAndManu(List<XMLTemplate>templateList,string reportType,string factory) {
            List<XMLTemplate> finalList = new List<XMLTemplate>();
            foreach (XMLTemplate xmlTemplate in templateList) {
                string xmlType = xmlTemplate.ReportType;
                string xmlFactory = xmlTemplate.ManufacturerCode; 
                if (xmlType == reportType && factory == xmlFactory ) {
                    finalList.Add(xmlTemplate);
                }
            }
            return finalList;
        }
        public ComboxData CurrentTempType
        {
            set
            {
                m_currentTempType = value;
                OnPropertyChanged("CurrentTempType");
            }
            get
            {
                return m_currentTempType;
            }
        }
        public ComboxData CurrentTempManu
        {
            set
            {
                m_currentTempManu = value;
                OnPropertyChanged("CurrentTempManu");
            }
            get
            {
                return m_currentTempManu;
            }
        }
        public ObservableCollection<ComboxData> TemplateTypeList
        {
            set
            {
                m_templateTypeList = value;
                OnPropertyChanged("TemplateTypeList");
            }
            get
            {
                return m_templateTypeList;
            }
        }
        public ObservableCollection<ComboxData> TemplateManuList
        {
            set
            {
                m_templateManuList = value;
                OnPropertyChanged("TemplateManuList");
            }
            get
            {
                return m_templateManuList;
            }
        }
        /// <summary>
        /// The four visibility properties are set once in the constructor according to
        /// EditTemplateType and are bound by the view.
        /// </summary>
        public Visibility LabTypeListVisibility
        {
            set
            {
                m_LabTypeListVisibility = value;
                OnPropertyChanged("LabTypeListVisibility");
            }
            get
            {
                return m_LabTypeListVisibility;
            }
        }
        public Visibility ComTypeListVisibility
        {
            set
            {
                m_ComTypeListVisibility = value;
                OnPropertyChanged("ComTypeListVisibility");
            }
            get
            {
                return m_ComTypeListVisibility;
            }
        }
        public Visibility ExportBtnVisible
        {
            set
            {
                m_ExportBtnVisible = value;
                OnPropertyChanged("ExportBtnVisible");
            }
            get
            {
                return m_ExportBtnVisible;
            }
        }
        public Visibility ImportBtnVisible
        {
            set
            {
                m_ImportBtnVisible = value;
                OnPropertyChanged("ImportBtnVisible");
            }
            get
            {
                return m_ImportBtnVisible;
            }
        }
        /// <summary>
        /// Handles a type change by rebuilding the manufacturer list for that type, selecting its
        /// first entry and reloading the grid.
        /// </summary>
        public void TemplateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With nothing selected, the combo box is forced to its first item; the checks below
            // then still stop this call if the type is unknown.
            if (m_currentTempType == null)
            {
                (sender as System.Windows.Controls.ComboBox).SelectedIndex = 0;
            }

            if (m_currentTempType == null || !m_curLangTemplates.ContainsKey(m_currentTempType.Value))
            {
                return;
            }
            // The bound collection is cleared and refilled in place rather than replaced.
            // Manufacturers with no localized name, or an empty one, are left out.
            m_templateManuList.Clear();
            foreach (var manufactureDict in m_curLangTemplates[m_currentTempType.Value])
            {
                if (m_templateManufactureNameLocalMaps.ContainsKey(manufactureDict.Key))
                {
                    string str = m_templateManufactureNameLocalMaps[manufactureDict.Key];
                    if (!String.IsNullOrEmpty(str))
                    {
                        m_templateManuList.Add(new ComboxData { ShowName = str, Value = manufactureDict.Key });
                    }
                }
            }
            CurrentTempManu = m_templateManuList[0];
            InitializeGridDatas(m_curLangTemplates[m_currentTempType.Value][m_currentTempManu.Value]);
        }
        /// <summary>
        /// Reloads the grid only when both selections resolve to a template, so a transient null
        /// selection while the lists are rebuilt is ignored.
        /// </summary>
        public void TemplateManu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_currentTempType == null || m_currentTempManu == null)
            {
                return;
            }
            if (m_curLangTemplates.ContainsKey(m_currentTempType.Value) &&
                m_curLangTemplates[m_currentTempType.Value].ContainsKey(m_currentTempManu.Value))
            {
                InitializeGridDatas(m_curLangTemplates[m_currentTempType.Value][m_currentTempManu.Value]);
            }
        }
        /// <summary>
        /// Fills the type list with every report type that has a non-empty localized name, chooses
        /// the current type, then fills the manufacturer list for it.
        /// </summary>
        private void InitializeTemplates(String currentTemplateTypeLocal)
        {
            m_templateTypeList.Clear();
            bool selectTypeFlg = false;
            foreach (var templateDict in m_curLangTemplates)
            {
                if (m_templateTypeNameLocalMaps.ContainsKey(templateDict.Key))
                {
                    string str = m_templateTypeNameLocalMaps[templateDict.Key];
                    if (!String.IsNullOrEmpty(str))
                    {
                        ComboxData data = new ComboxData { ShowName = str, Value = templateDict.Key };
                        m_templateTypeList.Add(data);
                        // If several types share the requested localized name, the last one
                        // iterated becomes current.
                        if (currentTemplateTypeLocal == str) {
                            m_currentTempType = data;
                            selectTypeFlg = true;
                        }
                    }
                }
            }
            // With no displayable type, both m_currentTempType and the manufacturer list are left
            // as they were.
            if (m_templateTypeList.Count == 0) {
                return;
            }
            if (!selectTypeFlg) {
                m_currentTempType = m_templateTypeList[0];
            }
            m_templateManuList.Clear();
            if (m_curLangTemplates.ContainsKey(m_currentTempType.Value))
            {
                foreach (var manufactureDict in m_curLangTemplates[m_currentTempType.Value])
                {
                    if (m_templateManufactureNameLocalMaps.ContainsKey(manufactureDict.Key))
                    {
                        string str = m_templateManufactureNameLocalMaps[manufactureDict.Key];
                        if (!String.IsNullOrEmpty(str))
                        {
                            m_templateManuList.Add(new ComboxData { ShowName = str, Value = manufactureDict.Key });
                        }
                    }
                }
            }
        }
        // TreeView
        public ObservableCollection<TreeNode> TreeNodes
        {
            set
            {
                this.m_treeNodes = value;
                OnPropertyChanged("TreeNodes");
            }
            get
            {
                return m_treeNodes;
            }
        }
        /// <summary>
        /// Reads the selection held statically on the TreeNode type, not per tree instance.
        /// </summary>
        public TreeNode SelectedNode()
        {
            return TreeNode.SelectedItem;
        }

        private TreeNodeRef CreateTreeNodeRef(int id, int parentId, string name)
        {
            TreeNode treenode = new TreeNode();
            NodeProperty nodeProp = new NodeProperty();
            nodeProp.Name = name;
            treenode.NodePro = nodeProp;
            
            TreeNodeRef noderef = new TreeNodeRef();
            noderef.ID = id;
            noderef.ParentID = parentId;
            noderef.TreeNode = treenode;
            return noderef;
        }
        /// <summary>
        /// Builds a flat list of id/parent records that TreeNode.Bind turns into the bound tree.
        /// Ids come from one counter, and a parent id of -1 marks a top-level node.
        /// </summary>
        private void InitializeTreeNodes()
        {
            ResourceManager resource = SHCommonSettings.SHResourceManager;
            List<TreeNodeRef> nodes = new List<TreeNodeRef>();
            int nextId = 1;
            // The root takes id 1. The predefined parameters that have descriptions become its
            // children, taking ids 2 to 4 when all three are present.
            int rootId = nextId++;
            string mepSystemName = resource.GetString("UI_SHPlugin_Group");
            nodes.Add(CreateTreeNodeRef(rootId,-1,mepSystemName));

            List<string> preDefIdStrList = new List<string>();
            preDefIdStrList.Add(SHBOMPredefinedParam.SHRI);
            preDefIdStrList.Add(SHBOMPredefinedParam.SHRootPoints);
            preDefIdStrList.Add(SHBOMPredefinedParam.SHMEPSystem);
            foreach (string id in preDefIdStrList)
            {
                if (m_predefToDescs.ContainsKey(id)) {
                    nodes.Add(CreateTreeNodeRef(nextId++, rootId, m_predefToDescs[id]));
                }
            }
            Dictionary<string,int> groupToKeyMap = new Dictionary<string, int>();
            // Each distinct group name (Value.Value) gets one top-level node the first time it is
            // seen, and each shared parameter is placed under its group by display name
            // (Value.Key). Example: with ids 1 to 4 used, the first parameter of group "G" creates
            // group node 5 and parameter node 6. A second parameter of "G" becomes node 7 under 5.
            foreach (var keyValuePair in m_shareToDescs)
            {
                string groupName = keyValuePair.Value.Value;
                int groupParentId;
                if (!groupToKeyMap.ContainsKey(groupName))
                {
                    int id = nextId++;
                    nodes.Add(CreateTreeNodeRef(id,-1, groupName));
                    groupToKeyMap.Add(groupName, id);
                }
                groupParentId = groupToKeyMap[groupName];
                nodes.Add(CreateTreeNodeRef(nextId++,groupParentId,keyValuePair.Value.Key));
            }

            TreeNodes = new ObservableCollection<TreeNode>(TreeNode.Bind(nodes));
        }
        public ObservableCollection<GridData> GridDatas
        {
            set
            {
                this.m_curGridDatas = value;
                OnPropertyChanged("GridDatas");
            }
            get
            {
                return m_curGridDatas;
            }
        }
        public GridData SelectedRow
        {
            set
            {
                m_selectRow = value;
                OnPropertyChanged("SelectedRow");
            }
            get
            {
                return m_selectRow;
            }
        }
        /// <summary>
        /// Turns each header of the template into a grid row. Parameter tokens in the header value
        /// are replaced by their display text, so the Property column shows descriptions instead of
        /// ids.
        /// </summary>
        private void InitializeGridDatas(XMLTemplate xmlTemplate)
        {
            this.m_curGridDatas = new ObservableCollection<GridData>();
            foreach(XMLHeader xmlHeader in xmlTemplate.Headers)
            {
                GridData gridData = new GridData();
                gridData.Header = xmlHeader.Name;
                // Tokens are parsed from the untrimmed value, but replacements are applied to the
                // trimmed copy below.
                List<string> preParams = SHBOMPredefinedParam.ParsePreParams(xmlHeader.Value);
                String propertyString = xmlHeader.Value;
                propertyString = propertyString.Trim();
                foreach (String paramString in preParams)
                {
                    // Predefined parameters map to their description; shared parameters map to
                    // their display name (Value.Key).
                    if(m_predefToDescs.ContainsKey(paramString))
                    {
                        propertyString = propertyString.Replace(paramString,m_predefToDescs[paramString]);
                    } else if(m_shareToDescs.ContainsKey(paramString))
                    {
                        propertyString = propertyString.Replace(paramString,m_shareToDescs[paramString].Key);
                    }
                    else {
                        // An unknown token is shown with any leading or trailing '[' and ']'
                        // removed, e.g. "[Foo]" shows as "Foo". It is then registered as a shared
                        // parameter of group "Other", so later grid rebuilds take the shared
                        // branch and CreateCanRemovedXMLHeader can map "Foo" back to "[Foo]".
                        String param = paramString;
                        param = param.Trim(new char[] { '[' });
                        param = param.Trim(new char[] { ']' });
                        propertyString = propertyString.Replace(paramString, param);
                        string kind = "Other";
                        m_shareToDescs.Add(paramString, new KeyValuePair<string, string>(param, kind));
                    }
                }
                gridData.Property = propertyString;
                // Only an IsReadOnly value of exactly 1 locks a row; every other value leaves it
                // editable and deletable.
                gridData.bReadOnly = xmlHeader.IsReadOnly == 1;
                m_curGridDatas.Add(gridData);
            }
            // Reassigned through the property to raise a change notification for the new
            // collection.
            GridDatas = m_curGridDatas;
        }
        /// <summary>
        /// On a committed edit, copies the header text of the edited row back into the header at
        /// the same position in the selected template.
        /// </summary>
        public void Grid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if(e.EditAction == DataGridEditAction.Commit)
            {
                m_isXMLChanged = true;
                if(m_curLangTemplates.ContainsKey(m_currentTempType.Value)&&
                   m_curLangTemplates[m_currentTempType.Value].ContainsKey(m_currentTempManu.Value))
                {
                    XMLTemplate xmlTemplate = m_curLangTemplates[m_currentTempType.Value][m_currentTempManu.Value];
                    // Rows are matched to headers purely by position. Rows added after the
                    // template's headers fail the Count check and are skipped, and only Name is
                    // written back, never Property.
                    int editedRowIndex = e.Row.GetIndex();
                    int index = 0;
                    foreach (GridData data in m_curGridDatas)
                    {
                        if (index == editedRowIndex && index < xmlTemplate.Headers.Count)
                        {
                            xmlTemplate.Headers[index].Name = data.Header;
                        }
                        ++index;
                    }
                }
            }
        }
        public System.Windows.Input.ICommand AddPropertyCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Adds the selected leaf parameter as a new column. It adds a grid row unless one with the
        /// same Property already exists, then adds the matching header to the relevant templates.
        /// </summary>
        public void AddPropertyFunc()
        {
            TreeNode node = this.SelectedNode();
            // Only leaf nodes qualify, because group and root nodes have children and do not name
            // a parameter.
            if(node != null && node.Children.Count == 0)
            {
                GridData data = new GridData();
                data.Header = node.Name;
                data.Property =  node.Name;
                data.bReadOnly = false;
                bool bNotExist = true;
                foreach (var gridData in m_curGridDatas)
                {
                    if (gridData.Property == data.Property) {
                        bNotExist = false;
                        break;
                    }
                }
                if (bNotExist)
                {
                    m_curGridDatas.Add(data);
                    GridDatas = m_curGridDatas;
                }
                // Templates are updated even when the row already existed; AddHeaderToTemplate
                // does its own duplicate check.
                m_isXMLChanged = true;
                if (IsApplyChangeToAllFactory)
                {
                    // Iterates the current type's manufacturers from the current-language
                    // dictionary, but edits every template in the full list with that type and
                    // manufacturer code.
                    foreach (var manufacturePair in (m_curLangTemplates[m_currentTempType.Value]))
                    {
                        List<XMLTemplate> tmpList = GetTempListByTypeAndManu
                            (m_templateList, m_currentTempType.Value, manufacturePair.Key);
                        foreach (XMLTemplate xmlTemplate in tmpList)
                        {
                            AddHeaderToTemplate(data, xmlTemplate);
                        }
                    }
                }
                else
                {
                    List<XMLTemplate> tmpList = GetTempListByTypeAndManu
                        (m_templateList, m_currentTempType.Value, m_currentTempManu.Value);
                    foreach (XMLTemplate xmlTemplate in tmpList)
                    {
                        AddHeaderToTemplate(data, xmlTemplate);
                    }
                }
            }
        }
        public System.Windows.Input.ICommand DeletePropertyCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Removes the selected row from the matching templates, then from the grid. Read-only rows
        /// and an empty selection are ignored.
        /// </summary>
        public void DeletePropertyFunc()
        {
            if(SelectedRow != null && !SelectedRow.bReadOnly)
            {
                // Templates are updated first, while SelectedRow still names the row being
                // removed.
                if (IsApplyChangeToAllFactory)
                {
                    foreach (var manufacturePair in m_curLangTemplates[m_currentTempType.Value])
                    {
                        List<XMLTemplate> tmpList = GetTempListByTypeAndManu
                        (m_templateList, m_currentTempType.Value, manufacturePair.Key);
                        foreach (XMLTemplate xmlTemplate in tmpList)
                        {
                            DeleteHeaderFromTemplate(SelectedRow, xmlTemplate);
                        }
                    }
                }
                else
                {
                    List<XMLTemplate> tmpList = GetTempListByTypeAndManu
                        (m_templateList, m_currentTempType.Value, m_currentTempManu.Value);
                    foreach (XMLTemplate xmlTemplate in tmpList)
                    {
                        DeleteHeaderFromTemplate(SelectedRow, xmlTemplate);
                    }
                }
                m_curGridDatas.Remove(SelectedRow);
                GridDatas = m_curGridDatas;
                // Moves the selection to the first remaining row so a follow-up delete has a
                // target.
                if (GridDatas.Count != 0)
                {
                    SelectedRow = GridDatas[0];
                }
                m_isXMLChanged = true;
            }
        }
        /// <summary>
        /// Saves the full m_templateList, not just the current-language dictionary, to the given
        /// path.
        /// </summary>
        public void ExprotTempFunc(String xmlPath) {
            SHBOMConfig.SaveBomTemplates(this.m_templateList, xmlPath);
        }

        /// <summary>
        /// Builds the header for a grid row by mapping its displayed Property back to a parameter
        /// id. Only an exact whole-string match is mapped, so a value that mixes text and
        /// parameters is stored as displayed.
        /// </summary>
        public XMLHeader CreateCanRemovedXMLHeader(GridData data)
        {
            String propertyString = data.Property;
            foreach (var keyValue in m_shareToDescs)
            {
                string prefix = keyValue.Value.Key;
                if (prefix == null) continue; 
                // Shared parameters are checked before predefined ones; once a match is replaced,
                // propertyString holds an id and no longer equals any display text.
                if (propertyString == prefix) {
                    propertyString = propertyString.Replace(prefix, keyValue.Key);
                }
            }
            foreach (KeyValuePair<string, string> keyValue in m_predefToDescs)
            {
                string preDefValue = keyValue.Value;
                if (preDefValue == null) continue; 
                if (propertyString == preDefValue)
                {
                    propertyString = propertyString.Replace(preDefValue, keyValue.Key);
                }
            }

            // IsReadOnly 0 is what lets DeleteHeaderFromTemplate remove this header later.
            return new XMLHeader
            {
                Name = data.Header,
                IsReadOnly = 0,
                MergeOP = 1,
                Value = propertyString
            };
        }
        public XMLMergeAndSort CreateCanRemovedXMLMergeAndSort(string value)
        {
            return new XMLMergeAndSort
            {
                Name = value,
                GroupOp = 1,
                SortOp = 0
            };
        }
        // Sync Data From UI GridDatas to Back Templates
        public void AddHeaderToTemplate(GridData data,XMLTemplate xmlTemplate)
        {
            XMLHeader header = CreateCanRemovedXMLHeader(data);
            //check the value has not existed in the template's headers
            {
                bool bNotExist = true;
                List<XMLHeader> xmlHeaders = xmlTemplate.Headers;
                for (int i = 0; i < xmlHeaders.Count; ++i)
                {
                    if(xmlHeaders[i].Value == header.Value)
                    {
                        bNotExist = false;
                        break;
                    }
                }
                if (bNotExist)
                {
                    xmlHeaders.Add(header);
                }
            }
            // add to mergeandsort
            {
                bool bNotExist = true;
                List<XMLMergeAndSort> mergeAndSortList = xmlTemplate.MergeAndSorts;
                foreach (var mergeAndSort in mergeAndSortList)
                {
                    if(mergeAndSort.Name == header.Value)
                    {
                        bNotExist = false;
                        break;
                    }
                }
                if (bNotExist)
                {
                    XMLMergeAndSort mergeAndSort = CreateCanRemovedXMLMergeAndSort(header.Value);
                    mergeAndSortList.Add(mergeAndSort);
                }
            }
        }
        /// <summary>
        /// Removes at most one matching editable header and one merge-and-sort entry with the same
        /// value. Headers with IsReadOnly other than 0 are never removed, and duplicates beyond the
        /// first are kept.
        /// </summary>
        public void DeleteHeaderFromTemplate(GridData data, XMLTemplate xmlTemplate)
        {
            XMLHeader header = CreateCanRemovedXMLHeader(data);
            // remove from headers
            {
                List<XMLHeader> xmlHeaders = xmlTemplate.Headers;
                for (int i = 0; i < xmlHeaders.Count; ++i)
                {
                    if(xmlHeaders[i].IsReadOnly == 0 && xmlHeaders[i].Value == header.Value)
                    {
                        xmlHeaders.RemoveAt(i);
                        break;
                    }
                }
            }
            // remove from mergeandsort
            {
                List<XMLMergeAndSort> mergeAndSortList = xmlTemplate.MergeAndSorts;
                for (int i = 0; i < mergeAndSortList.Count; ++i)
                {
                    if(mergeAndSortList[i].Name == header.Value)
                    {
                        mergeAndSortList.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Both commands ignore their parameter and act on the current tree and grid selection.
        /// </summary>
        void InitializeCommands()
        {
            AddPropertyCommand = new RelayCommand((object param) => this.AddPropertyFunc());
            DeletePropertyCommand = new RelayCommand((object param) => this.DeletePropertyFunc());
        }
        // ui part
        private void readDataFromXml() {
            // Restores the apply-to-all flag and the last used manufacturer from the UI state
            // file. It must run after the manufacturer list is filled, and a saved manufacturer
            // that is no longer listed is ignored.
            m_uiXml = ReportTemplateUIXmlUtility.ReadXml();
            if(m_uiXml != null) {
                this.m_applyChangeToAllFactory = m_uiXml.ApplyAllProvider;
                foreach (var manu in m_templateManuList)
                {
                    if (manu.Value == m_uiXml.ProviderName)
                    {
                        m_currentTempManu = manu;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Persists the apply-to-all flag and the current manufacturer value, creating the state
        /// object when none was read. It expects a manufacturer to be selected.
        /// </summary>
        private void saveUItoXml() {
                if (m_uiXml == null) {
                    m_uiXml = new ReportTemplateUIxml();
                }
                m_uiXml.ApplyAllProvider = this.m_applyChangeToAllFactory;
                m_uiXml.ProviderName = this.m_currentTempManu.Value;
                ReportTemplateUIXmlUtility.WriteXml (m_uiXml);
        }
        /// <summary>
        /// The window is kept so the OK and Cancel handlers can set its DialogResult and close it;
        /// before Loaded they cannot close it.
        /// </summary>
        public void Window_Loaded(object sender, RoutedEventArgs e) {
            m_installWnd = sender as Window;
        }
        /// <summary>
        /// Closes with DialogResult true, saves the UI state, and sets IsNeedSave when the
        /// templates were changed. IsNeedSave is not cleared when nothing changed.
        /// </summary>
        public void OnOkClicked(object sender, RoutedEventArgs e) {
            if (m_installWnd != null) {
                m_installWnd.DialogResult = true;
                m_installWnd.Close();
            }
            saveUItoXml();
            if (IsXMLChanged) {
                IsNeedSave = true;
            }
        }
        /// <summary>
        /// With unsaved changes, asks for confirmation, and any answer but OK keeps the dialog
        /// open. On closing, the UI state is not saved and IsNeedSave is cleared.
        /// </summary>
        public void OnCancelClicked(object sender, RoutedEventArgs e) {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            if (IsXMLChanged) {
               System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_BOMTempModified"),
               resourceManager.GetString("UI_WaringTitle"),System.Windows.Forms.MessageBoxButtons.OKCancel, 
               System.Windows.Forms.MessageBoxIcon.Warning);
                if (result != System.Windows.Forms.DialogResult.OK)
                    return;
            }
            if(m_installWnd != null) 
            {
                m_installWnd.DialogResult = false;
                m_installWnd.Close();
            }
            IsNeedSave = false;
        }
        /// <summary>
        /// No file dialog is shown in the settings-dialog mode. The other modes choose the file
        /// extension and filter before asking for a path and exporting.
        /// </summary>
        public void OnExportClicked(object sender, RoutedEventArgs e) {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.FileName = "";
            switch (m_EditTemplateType) {
                case EditTemplateType.FromSettingDlg:
                    return;
                case EditTemplateType.ReportTemplateDlg:
                    {
                        saveFileDialog.DefaultExt = ".bomcfg";
                        saveFileDialog.Filter = "Bom Config Files(.bomcfg)|*.bomcfg";
                    }
                    break;
                case EditTemplateType.Export2DrawingDlg:
                    {
                        saveFileDialog.DefaultExt = ".plistcfg";
                        saveFileDialog.Filter = "Part List Config Files(.plistcfg)|*.plistcfg";
                    }
                    break;
            }

            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var xmlPath = saveFileDialog.FileName;
                ExprotTempFunc(xmlPath);
            }
        }
        /// <summary>
        /// Uses the same mode rules as export; the chosen file replaces the templates through
        /// Reset.
        /// </summary>
        public void OnImportClicked (object sender, RoutedEventArgs e) {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.FileName = "";
            switch (m_EditTemplateType) {
                case EditTemplateType.FromSettingDlg:
                    return;
                case EditTemplateType.ReportTemplateDlg:
                    {
                        openFileDialog.DefaultExt = ".bomcfg";
                        openFileDialog.Filter = "Bom Config Files(.bomcfg)|*.bomcfg";
                    }
                    break;
                case EditTemplateType.Export2DrawingDlg:
                    {
                        openFileDialog.DefaultExt = ".plistcfg";
                        openFileDialog.Filter = "Part List Config Files(.plistcfg)|*.plistcfg";
                    }
                    break;
            }
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var xmlPath = openFileDialog.FileName;
                Reset(xmlPath);
            }
        }
        // member variable bind to UI
        private List<XMLTemplate> m_templateList = new List<XMLTemplate>(); // complete list
        // key: reportType, value: manufactureID
        private Dictionary<string,Dictionary<string,XMLTemplate>> m_curLangTemplates = 
            new Dictionary<string, Dictionary<string, XMLTemplate>>(); // current language Dict
        /// <summary>
        /// Predefined parameter id -&gt; description shown in the tree and the grid.
        /// </summary>
        private Dictionary<string, string> m_predefToDescs = new Dictionary<string, string>();
        // key: id,value.key: param value.value: group
        private Dictionary<string, KeyValuePair<string,string> > m_shareToDescs = 
            new Dictionary<string, KeyValuePair<string,string> >();
        private Dictionary<string, string> m_templateTypeNameLocalMaps; // ReportType to local language
        private Dictionary<string, string> m_templateManufactureNameLocalMaps;// ManufactureID to local language
        private ObservableCollection<ComboxData> m_templateTypeList = new ObservableCollection<ComboxData>(); // Type local language
        private ObservableCollection<ComboxData> m_templateManuList = new ObservableCollection<ComboxData>(); // Mannuacture local language
        private ReportTemplateUIxml m_uiXml; // UI data, to record last select and others
        private Window m_installWnd;
        private Boolean m_isXMLChanged; // flag to mark if XML Tampletes has been changed
        /// <summary>
        /// Read after the dialog closes; set by the OK and Cancel handlers.
        /// </summary>
        public Boolean IsNeedSave;
        // Show Buttons variables
        EditTemplateType m_EditTemplateType;
        // bind functions to UIs
        private bool m_applyChangeToAllFactory;
        /// <summary>
        /// The selected type's Value is a report-type key of m_curLangTemplates, and the selected
        /// manufacturer's Value is a manufacturer key within that type.
        /// </summary>
        private ComboxData m_currentTempType;
        private ComboxData m_currentTempManu;
        // Visible BindingVariables
        private Visibility m_LabTypeListVisibility = Visibility.Visible;
        private Visibility m_ComTypeListVisibility = Visibility.Visible;
        private Visibility m_ExportBtnVisible = Visibility.Visible;
        private Visibility m_ImportBtnVisible = Visibility.Visible;
        // related to the treeview and datagridview
        private ObservableCollection<TreeNode> m_treeNodes;
        /// <summary>
        /// Rows of the grid for the selected template, rebuilt on every selection change.
        /// </summary>
        private ObservableCollection<GridData> m_curGridDatas;
        private GridData m_selectRow;
    }

    /// <summary>
    /// Plain data holder with a specification text, a string map of parameter values and a symbol
    /// id.
    /// </summary>
    public class PartSpec
    {
        public String Specification { get; set; }
        public Dictionary<string,string> ParaValues {get;set;}
        public String symbolID { get; set; }
    }
}
