/*
 * Drives the grid-clearance range dialog. It holds the grid size and range check boxes passed in
 * by the caller, and its OK and Cancel commands only set DialogResult and close the window. In the
 * constructor, it also builds one read-only line of text from the project's current browser
 * organisation for views: a group name taken from a coordination-discipline view's folders,
 * followed by the folder names of the active view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Autodesk.Revit.DB;
using System.Windows.Controls;
using RalreRen;

namespace BelviLix.Plugins.Clash.UI.ViewModels
{
    #region Class ClearanceGridRangeVM
    /// <summary>
    /// ClearanceGridRangeVM.xaml VM
    /// This class are view-model which connect to Clearance Grid Range choose view model.
    /// </summary>
    class ClearanceGridRangeVM : CBaseViewModel
        {

        #region class properties

        // browser organization folder id of all views.
        private const long ToolsBrOrgHashValue = -1005163L;

        // handle.
        private Window m_myWnd;

        // revit document.
        private Document m_doc;

        // is current view checkbox
        private bool m_isCurrentViewChecked = true;
        public bool IsCurrentViewChecked 
        {
            get { return m_isCurrentViewChecked; }
            set
            {
                m_isCurrentViewChecked = value;
                OnPropertyChanged("IsCurrentViewChecked");
            }
        }

        private bool m_isSelectByRectangleChecked;
        public bool IsSelectByRectangleChecked
        {
            get { return m_isSelectByRectangleChecked; }
            set
            {
                m_isSelectByRectangleChecked = value;
                OnPropertyChanged("IsSelectByRectangleChecked");
            }
        }

        /// <summary>
        /// memorize the last range option.
        /// </summary>
        private bool m_isLastRangeChecked;
        public bool IsLastRangeChecked
        {
            get { return m_isLastRangeChecked; }
            set
            {
                m_isLastRangeChecked = value;
                OnPropertyChanged("IsLastRangeChecked");
            }
        }
        /// <summary>
        /// disable the lastrange option if last range not exists.
        /// </summary>
        private bool m_isLastRangeCheckedEnable;
        /// <summary>
        /// This setter raises no PropertyChanged, so a change made after the view has read the
        /// property is not shown.
        /// </summary>
        public bool IsLastRangeCheckedEnable
        {
            get { return m_isLastRangeCheckedEnable; }
            set
            {
                m_isLastRangeCheckedEnable = value;
            }
        }
        /// <summary>
        /// grid size
        /// </summary>
        private double m_GridSize = 500;
        /// <summary>
        /// Starts at 500, but the constructor always overwrites it with the caller's gridSize.
        /// </summary>
        public double GridSize 
        {
            get { return m_GridSize; }
            set
            {
                m_GridSize = value;
                OnPropertyChanged("GridSize");
            }
        }

        private string m_outputViewInformation = string.Empty;
        public string OutputViewInformation
        {
            get { return m_outputViewInformation; }
            set
            {
                m_outputViewInformation = value;
                OnPropertyChanged("OutputViewInformation");
            }
        }
        #endregion 

        /// <summary>
        /// Commands are set up before the property assignments. With a null document, the range
        /// flags are still set but OutputViewInformation stays empty.
        /// </summary>
        public ClearanceGridRangeVM(Window myWnd, Document doc, double gridSize, bool isCurrentViewChecked, bool isSelectByRectangleChecked, bool isLastRangeChecked)
        {
            m_myWnd = myWnd;
            m_doc = doc;
            int m_docHashCode = m_doc != null ? m_doc.GetHashCode() : 0;

            initCommand();

            GridSize = gridSize;
            IsCurrentViewChecked = isCurrentViewChecked;
            IsSelectByRectangleChecked = isSelectByRectangleChecked;
            IsLastRangeChecked = isLastRangeChecked;

            // 根据当前视图获取设置输出的视图
            #region OutputGridView 
            if (doc != null)
            {
                string viewGroupName = MCClashRes.Discipline_Coordination;
                BrowserOrganization tmpBrOrg = null;
                tmpBrOrg = BrowserOrganization.GetCurrentBrowserOrganizationForViews(doc);

                ElementClassFilter classFilter = new ElementClassFilter(typeof(View));
                FilteredElementCollector allviewCollector = new FilteredElementCollector(doc).WherePasses(classFilter);

                // Only the first view with the Coordination discipline is inspected: the loop
                // breaks after it whether or not a matching folder was found. If none is found,
                // the resource name Discipline_Coordination stays as the group name.
                foreach (View navigableView in allviewCollector)
                {
                    if (navigableView.HasViewDiscipline()
                        && navigableView.Discipline == ViewDiscipline.Coordination)
                    {
                        IList<FolderItemInfo> folders = tmpBrOrg.GetFolderItems(navigableView.Id);
                        foreach (FolderItemInfo folder in folders)
                        {
                            if (Welvidor.RevitAPI.Element.ElemId.GetValue(folder.ElementId) == ToolsBrOrgHashValue)
                            {
                                viewGroupName = folder.Name;
                                break;
                            }
                        }
                        break;
                    }
                }

                //视图名字
                string targetViewName = " \"" + viewGroupName + "\"";
                // Appends each of the active view's folder names except the one with
                // ToolsBrOrgHashValue, each quoted and joined by " -> ". For example, group
                // "Coordination" plus one folder "Level 1" gives "Coordination" -> "Level 1", each
                // name in quotes.
                IList<FolderItemInfo> filters = tmpBrOrg.GetFolderItems(doc.ActiveView.Id);
                foreach (FolderItemInfo folder in filters)
                {
                    //全部视图不进行显示
                    if (Welvidor.RevitAPI.Element.ElemId.GetValue(folder.ElementId) != ToolsBrOrgHashValue)
                    {
                        string grayName = folder.Name;
                        targetViewName += " -> \"" + grayName + "\"";
                    }
                }

                OutputViewInformation = MCClashRes.UI_GridClearanceOutputViewTip + targetViewName;
            }
            #endregion

        }

        public RelayCommand m_RangeOKCommand;
        public RelayCommand m_RangeCancelCommand;
        #region ClearanceGridRangeVM Initialize

        public ICommand RangeOKCommand
        {
            get
            {
                return m_RangeOKCommand;
            }
        }

        public ICommand RangeCancelCommand
        {
            get
            {
                return m_RangeCancelCommand;
            }
        }

        private void initCommand()
        {
            // OK is given CanRangeOK as its can-execute check, and that check returns true in
            // every case here.
            m_RangeOKCommand = new RelayCommand(param => this.RangeOKExecute(), param => this.CanRangeOK());
            m_RangeCancelCommand = new RelayCommand(param => this.RangeCancelBtn_Click());
        }


        // cancel btn.
        public void RangeCancelBtn_Click()
        {
            m_myWnd.DialogResult = false;
            m_myWnd.Close();
        }

        // OK btn.
        public void RangeOKExecute()
        {
            // Nothing is validated or copied here; the chosen settings stay on the view model's
            // properties after the window closes.
            m_myWnd.DialogResult = true;
            m_myWnd.Close();
        }

        // OK btn enable or not.
        public bool CanRangeOK()
        {
            return true;
        }
        #endregion

    }
    #endregion
}
