/*
 * Builds a checklist of projects from a name-to-path map and lets the dialog tick or untick
 * projects one at a time or all at once. On save, it reports each project's tick state in
 * retDicNameToIsTest. ProjectItem raises no change notification of its own, so each handler that
 * changes ticks puts the items into a fresh collection and announces ProjectList, which makes
 * bound views reread it. Window_Loaded must run first, because the save and cancel handlers set
 * the result on the window it stores and then close that window.
 */
using BelviLix.Plugins.SH.UI.ViewModels;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// This is a plain data row for one project, and changing IsSelected on it alone signals
    /// nothing to a bound view.
    /// </summary>
    internal class ProjectItem
    {
        public ProjectItem(string projectName, string projectPath, bool isSelected)
        {
            IsSelected = isSelected;
            ProjectName = projectName;
            ProjectPath = projectPath;
        }
        public bool IsSelected { get; set; }
        public string ProjectName { get; set; }
        public string ProjectPath { get; set; }
    }

    internal class AutoTestSettingVM : CBaseViewModel
    {
        private ObservableCollection<ProjectItem> m_ProjectList;
        /// <summary>
        /// Only the save handler fills this map, so it stays null before saving and after a cancel.
        /// </summary>
        public Dictionary<string, bool> retDicNameToIsTest;
        #region properties
        public ObservableCollection<ProjectItem> ProjectList
        {
            get { return m_ProjectList; }
            set
            {
                m_ProjectList = value;
                OnPropertyChanged("ProjectList");
            }
        }

        private ProjectItem m_SelectedProjectItem;
        public ProjectItem SelectedProjectItem
        {
            get { return m_SelectedProjectItem; }
            set
            {
                // A null selection is ignored, so the previous item stays selected and no
                // notification is raised.
                if (value != null)
                {
                    m_SelectedProjectItem = value;
                    OnPropertyChanged("SelectedProjectItem");
                }
            }
        }
        public bool DeleteRFAChecked { get; set; }
        public bool SwitchSpecChecked { get; set; }

        #endregion
        #region "Constructor"
        private Window m_installWnd;
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_installWnd = sender as Window;
        }

        /// <summary>
        /// Every project starts ticked. With a null dictionary, ProjectList starts empty.
        /// </summary>
        public AutoTestSettingVM(Dictionary<string,string>dicNameToPath)
        {
            m_ProjectList = new ObservableCollection<ProjectItem>();
            if (dicNameToPath != null)
            {
                foreach (var key in dicNameToPath)
                { 
                    ProjectItem item = new ProjectItem(key.Key, key.Value, true);
                    m_ProjectList.Add(item);
                }
            }
            this.DeleteRFAChecked = false;
            this.SwitchSpecChecked = false;
        }
        #endregion
        #region "Event"
        public void AutoTestSettingSaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // If Window_Loaded never stored a Window, this line throws NullReferenceException.
            m_installWnd.DialogResult = true;
            
            retDicNameToIsTest = new Dictionary<string, bool>();
            foreach(var item in ProjectList)
            {
                // Keys come from the constructor's map, so they are distinct unless ProjectName
                // was reassigned, and a repeated name makes Add throw ArgumentException.
                retDicNameToIsTest.Add(item.ProjectName, item.IsSelected);
            }
            m_installWnd.Close();
        }

        public void AutoTestSettingCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            m_installWnd.DialogResult = false;
            m_installWnd.Close();
        }

        public void CheckAllProjectBtn_Click(object sender, RoutedEventArgs e)
        {
            // The same item objects move into a new collection, and only the collection instance
            // changes, so the notification below can refresh the list.
            ObservableCollection<ProjectItem> temp = new ObservableCollection<ProjectItem>();
            foreach (var item in m_ProjectList)
            {
                item.IsSelected = true;
                temp.Add(item);
            }
            m_ProjectList = temp;
            OnPropertyChanged("ProjectList");
        }

        public void UnCheckAllProjectBtn_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<ProjectItem> temp = new ObservableCollection<ProjectItem>();
            foreach (var item in m_ProjectList)
            {
                item.IsSelected = false;
                temp.Add(item);
            }
            m_ProjectList = temp;
            OnPropertyChanged("ProjectList");
        }

        public void ProjectItem_Checked(object sender, RoutedEventArgs e)
        {

        }

        public void ProjectItem_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        public void SelectProject_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedProjectItem != null)
            {
                // Selecting a row flips its tick; for example, a ticked project becomes unticked.
                SelectedProjectItem.IsSelected = !SelectedProjectItem.IsSelected;
                ObservableCollection<ProjectItem> temp = new ObservableCollection<ProjectItem>();
                foreach (var item in m_ProjectList)
                {
                    temp.Add(item);
                    
                }
                // The setter already calls OnPropertyChanged, so the call after it announces
                // ProjectList a second time.
                ProjectList = temp;

                OnPropertyChanged("ProjectList");
            }
        }
        #endregion
    }
}
