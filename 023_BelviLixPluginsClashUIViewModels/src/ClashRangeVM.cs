/*
 * Backs a WPF dialog that chooses the scope of a clash run: a range option and, for the project
 * and level options, a list of projects or levels to tick. The constructor fills the project and
 * level item collections from its arguments, then routes the starting option through EnumProperty
 * so that the single bound list is filled and enabled. Project items can be narrowed by a
 * SelectionProject tree filter taken from the clash settings for the current document. The OK
 * command recomputes the ticked items each time it is queried and, for a list option, is enabled
 * only when at least one item is ticked. Callers then read the ticks through GetProjectsPath and
 * GetBuildngLevels.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Exceptions;
using RalreRen;
using System.Linq;
using System.Collections.ObjectModel;
using BelviLix.Plugins.Clash.UI.Views;

namespace BelviLix.Plugins.Clash.UI.ViewModels
{
    /// <summary>
    /// Represents one list row: Name is shown, Value is what the Get methods return, IsEnable marks
    /// filter matches and IsSelected records the tick. None of these properties raise change
    /// notifications.
    /// </summary>
    class ListBoxData
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public bool IsEnable { get; set; }
        public bool IsSelected { get; set; }
    }
    class ClashRangeVM: CBaseViewModel
    {
        Window m_myWnd;
        private bool m_IsRangListBoxEnabled;

        ObservableCollection<ListBoxData> m_RangeProjects = new ObservableCollection<ListBoxData>();
        ObservableCollection<ListBoxData> m_RangeLevels = new ObservableCollection<ListBoxData>();

        /// <summary>
        /// The two clear options start as opposites, both derived from the last recalculate choice
        /// passed to the constructor.
        /// </summary>
        public bool ReCalculateBeforeClearChecked
        {
            get;
            set;
        }
        public bool UpdateBCFBeforeClearChecked
        {
            get;
            set;
        }

        public bool IsSelectedObjectsEnabled
        {
            get;
            set;
        }
        public bool IsRangListBoxEnabled
        {
            get
            {
                return m_IsRangListBoxEnabled;
            }
            set
            {
                m_IsRangListBoxEnabled = value;
                OnPropertyChanged("IsRangListBoxEnabled");
            }
        }

        /// <summary>
        /// The one collection the list shows. SwitchListBoxItems clears and refills this same
        /// instance, so the view sees Clear and Add calls rather than a new collection.
        /// </summary>
        private ObservableCollection<ListBoxData> m_RangListBoxItems = new ObservableCollection<ListBoxData>();
        /// <summary>
        /// Fills the shown list for the current option. For projects, when the document's tree
        /// filter has a SelectionProject entry that lists project GUIDs, only projects whose
        /// display name matches a mapped GUID are shown; otherwise every project is shown. Levels
        /// are always shown in full, and any other option leaves the list empty.
        /// </summary>
        void SwitchListBoxItems()
        {
            m_RangListBoxItems.Clear();
            if (m_RangeOption == RangeEnum.SelectProjects && m_RangeProjects != null)
            {
                TreeFilterCollector docTreeFilterCollector = m_clashSettingData.GetTreeFilterCollector(m_iDocHashCode);
                if(docTreeFilterCollector != null && docTreeFilterCollector.m_allFilters != null 
                    && docTreeFilterCollector.m_allFilters.ContainsKey(TreeIndex.SelectionProject))
                {
                    TreeFilter projectTreeFilter = docTreeFilterCollector.m_allFilters[TreeIndex.SelectionProject];
                    List<string> valuesOption = projectTreeFilter.GetValuesByTreeOption(TreeOption.Project);
                    // The filter is used only when it yields at least one GUID and the
                    // GUID-to-name map exists; an empty value list falls through to show all
                    // projects.
                    if(valuesOption != null && valuesOption.Count > 0 && m_ProjectGUIDToNames != null)
                    {
                        List<string> validNames = new List<string>();
                        // GUIDs that are missing from m_ProjectGUIDToNames are ignored. Example:
                        // values g1 and g2 with only g1 mapped to A list just the project named A.
                        foreach(string sGuid in valuesOption)
                        {
                            if(m_ProjectGUIDToNames.ContainsKey(sGuid))
                            {
                                validNames.Add(m_ProjectGUIDToNames[sGuid]);
                            }
                        }
                        // Matching is by display name, so every project sharing a matched name is
                        // shown. Projects that do not match are marked disabled and left out of
                        // the list.
                        foreach (ListBoxData data in m_RangeProjects)
                        {
                            data.IsEnable = true;
                            if(!validNames.Contains(data.Name))
                            {
                                data.IsEnable = false;
                            }
                            else
                            {
                                m_RangListBoxItems.Add(data);
                            }
                        }
                        // Returning here skips the show-all fallback below, even when no project
                        // matched and the list ends up empty.
                        return;
                    }
                }
                foreach(ListBoxData data in m_RangeProjects)
                {
                    m_RangListBoxItems.Add(data);
                }
            }
            else if (m_RangeOption == RangeEnum.SelectLevels && m_RangeLevels != null)
            {
                foreach (ListBoxData data in m_RangeLevels)
                {
                    m_RangListBoxItems.Add(data);
                }
            }
        }

        /// <summary>
        /// Assigning the option applies its side effects. A list option enables the list, refills
        /// it and announces RangListBoxItems; any other option disables the list and clears both
        /// selection lists. The option itself raises no change notification.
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
                if (m_RangeOption == RangeEnum.SelectProjects
                    || m_RangeOption == RangeEnum.SelectLevels)
                {
                    IsRangListBoxEnabled = true;
                    SwitchListBoxItems();
                    OnPropertyChanged("RangListBoxItems");
                }
                else
                {
                    IsRangListBoxEnabled = false;
                    if (m_RangeSelectedLevels != null)
                    {
                        m_RangeSelectedLevels.Clear();
                    }
                    if (m_RangeSelectedProjects != null)
                    {
                        m_RangeSelectedProjects.Clear();
                    }
                }
            }
        }

        public ObservableCollection<ListBoxData> RangListBoxItems
        {
            get
            {
                return m_RangListBoxItems;
            }
            set
            {
                m_RangListBoxItems = value;
                OnPropertyChanged("RangListBoxItems");
            }
        }

        private RangeEnum m_RangeOption;

        /// <summary>
        /// Keys become item Values, which GetProjectsPath returns; the dictionary values are the
        /// display names.
        /// </summary>
        private Dictionary<string, string> m_RangeProjectsDict;
        private Dictionary<string, string> m_ProjectGUIDToNames;
        private List<ListBoxData> m_RangeSelectedProjects;

        private List<ListBoxData> m_RangeSelectedLevels;
        /// <summary>
        /// Identifies the current document when the tree filter is looked up in m_clashSettingData.
        /// </summary>
        int m_iDocHashCode;
        RalreRen.ClashSettingData m_clashSettingData;
        public RelayCommand m_ClashRangeOKCommand;
        public RelayCommand m_ClashRangeCancelCommand;
        public RelayCommand m_ClashRangeInformationBtnCommand;

        /// <summary>
        /// RangeProjectsDict and Levels are enumerated directly, so neither may be null. A live
        /// object selection forces the SelectedObjects option. Otherwise the last option is reused,
        /// except that SelectedObjects falls back to CurrentView.
        /// </summary>
        public ClashRangeVM(Window myWnd, int iDocHashCode, RalreRen.ClashSettingData clashSettingData, Dictionary<string, string> RangeProjectsDict
            , Dictionary<string, string> ProjectGUIDToNames, List<string> Levels,  bool ObjectSelected
            , RangeEnum rangeOptionLast, bool reCalBeforeClearCheckedLast
            )
        {
            m_myWnd = myWnd;
            m_iDocHashCode = iDocHashCode;
            m_clashSettingData = clashSettingData;

            ReCalculateBeforeClearChecked = reCalBeforeClearCheckedLast;
            UpdateBCFBeforeClearChecked = !reCalBeforeClearCheckedLast;
            initCommand();

            IsSelectedObjectsEnabled = ObjectSelected;
            m_RangeProjectsDict = RangeProjectsDict;
            m_ProjectGUIDToNames = ProjectGUIDToNames;
            foreach (KeyValuePair<string, string> item in m_RangeProjectsDict)
            {
                m_RangeProjects.Add(new ListBoxData() { Name = item.Value, Value = item.Key, IsEnable = true});
            }
            m_RangeSelectedProjects = new List<ListBoxData>();

            foreach (string level in Levels)
            {
                m_RangeLevels.Add(new ListBoxData() { Name = level, Value = level, IsEnable = true });
            }
            m_RangeSelectedLevels = new List<ListBoxData>();


            if (ObjectSelected)
            {
                m_RangeOption = RangeEnum.SelectedObjects;
            }
            else
            {
                m_RangeOption = rangeOptionLast;
                if (m_RangeOption == RangeEnum.SelectedObjects)
                {
                    m_RangeOption = RangeEnum.CurrentView;
                }
            }
            // Assigned through EnumProperty rather than the field so that the list is enabled and
            // filled for the starting option.
            this.EnumProperty = m_RangeOption;
        }

        public ICommand ClashRangeOKCommand
        {
            get { return m_ClashRangeOKCommand; }
        }

        public ICommand ClashRangeCancelCommand
        {
            get { return m_ClashRangeCancelCommand; }
        }

        public ICommand ClashRangeInformationBtnCommand
        {
            get { return m_ClashRangeInformationBtnCommand; }
        }

        void initCommand()
        {
            // Only OK gets a CanExecute predicate, which re-reads the ticks; Cancel and the
            // information button get none.
            m_ClashRangeOKCommand = new RelayCommand(param => this.ClashRangeOKExecute()
                            , param => this.CanClashRangeOK()
                );
            m_ClashRangeCancelCommand = new RelayCommand(param => this.ClashRangeCancelBtn_Click()
                            );
            m_ClashRangeInformationBtnCommand = new RelayCommand(param => this.ClashRangeInformationBtn_Click()
                            );

        }
        public void ClashRangeCancelBtn_Click()
        {
            m_myWnd.DialogResult = false;
            m_myWnd.Close();
        }

        /// <summary>
        /// Opens RangeInforUI modally over this dialog with no data context. Any exception raised
        /// while creating or showing it is swallowed, so the range dialog stays open.
        /// </summary>
        public void ClashRangeInformationBtn_Click()
        {
            try
            {
                BelviLix.Plugins.Clash.UI.Views.RangeInforUI rangeInforUI = new BelviLix.Plugins.Clash.UI.Views.RangeInforUI();
                rangeInforUI.DataContext = null;

                rangeInforUI.Owner = m_myWnd;
                rangeInforUI.ShowDialog();

            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Rebuilds both selection lists from the IsSelected flags of the shown items, filling only
        /// the list that matches the current option; for other options both lists end up empty.
        /// </summary>
        public void RangeListBox_SelectionChanged()
        {
            m_RangeSelectedProjects.Clear();
            m_RangeSelectedLevels.Clear();

            if (m_RangeOption == RangeEnum.SelectProjects)
            {
                for (int i = 0; i < m_RangListBoxItems.Count; i++)
                {
                    if (m_RangListBoxItems[i].IsSelected)
                    {
                        m_RangeSelectedProjects.Add(m_RangListBoxItems[i]);

                    }
                }
            }
            else if (m_RangeOption == RangeEnum.SelectLevels)
            {
                for (int i = 0; i < m_RangListBoxItems.Count; i++)
                {
                    if (m_RangListBoxItems[i].IsSelected)
                    {
                        m_RangeSelectedLevels.Add(m_RangListBoxItems[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Values, which are the RangeProjectsDict keys, of the projects ticked at the
        /// last RangeListBox_SelectionChanged call, in list order.
        /// </summary>
        public List<string> GetProjectsPath()
        {
            List<string> projectPaths = new List<string>();
            foreach (ListBoxData data in m_RangeSelectedProjects)
            {
                projectPaths.Add(data.Value);
            }
            return projectPaths;
        }

        /// <summary>
        /// Returns the names of the levels ticked at the last RangeListBox_SelectionChanged call,
        /// in list order.
        /// </summary>
        public List<string> GetBuildngLevels()
        {
            List<string> buildngLevels = new List<string>();
            foreach (ListBoxData data in m_RangeSelectedLevels)
            {
                buildngLevels.Add(data.Value);
            }
            return buildngLevels;
        }

        /// <summary>
        /// Closes with a true result. The caller then reads the ticks through the Get methods,
        /// which depend on CanClashRangeOK having refreshed the selection lists.
        /// </summary>
        public void ClashRangeOKExecute()
        {
            m_myWnd.DialogResult = true;
            m_myWnd.Close();
        }
        /// <summary>
        /// Refreshes the selection lists as a side effect on every query. Project and level options
        /// need at least one ticked item, and every other option is always allowed. Example:
        /// SelectLevels with nothing ticked returns false, while CurrentView returns true.
        /// </summary>
        public bool CanClashRangeOK()
        {
            RangeListBox_SelectionChanged();
            if (m_RangeOption == RangeEnum.SelectProjects)
            {
                if (m_RangeSelectedProjects != null && m_RangeSelectedProjects.Count > 0)
                {
                    return true;
                }
            }
            else if (m_RangeOption == RangeEnum.SelectLevels)
            {
                if (m_RangeSelectedLevels != null && m_RangeSelectedLevels.Count > 0)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }
    }
}
