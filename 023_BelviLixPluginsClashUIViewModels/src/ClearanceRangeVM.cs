/*
 * Backs the clearance range dialog. The last used range option and check box states passed in by
 * the caller are restored, and the expected clear height from the current document's configuration
 * is shown as text. The OK command's can-execute check requires at least one output (dialog or
 * plane view) and at least one element kind (rooms, spaces or regions). OK and Cancel only set
 * DialogResult and close the window, leaving the choices on the properties.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Autodesk.Revit.DB;
using System.Windows.Controls;
using RalreRen;

namespace BelviLix.Plugins.Clash.UI.ViewModels
{
    #region Class ClearanceRangeVM
    /// <summary>
    /// ClearanceRangeVM.xaml VM
    /// This class are view-model which connect to Clearance Range choose view model.
    /// </summary>
    class ClearanceRangeVM : CBaseViewModel
        {

        #region class properties

        // handle.
        private Window m_myWnd;

        // range option result enum
        private ClearanceRangeEnum m_RangeOption;

        // revit document.
        private Document m_doc;

        // data
        private ClearanceSettingData m_clearanceSettingData;

        // show in plane view checkbox
        private bool m_isShowInPlaneChecked = true;
        public bool IsShowInPlaneChecked 
        {
            get { return m_isShowInPlaneChecked; }
            set
            {
                m_isShowInPlaneChecked = value;
                OnPropertyChanged("IsShowInPlaneChecked");
            }
        }

        //duplicate and show in current view (right)
        private bool m_isDuplicateViewChecked = true;
        public bool IsDuplicateViewChecked 
        {
            get { return m_isDuplicateViewChecked; }
            set
            {
                m_isDuplicateViewChecked = value;
                OnPropertyChanged("IsDuplicateViewChecked");
            }
        }

        /// <summary>
        /// is current view checkbox
        /// </summary>
        private bool m_IsCurrentViewChecked = true;
        /// <summary>
        /// The constructor makes this the inverse of IsDuplicateViewChecked; nothing in this class
        /// keeps the two in step afterwards.
        /// </summary>
        public bool IsCurrentViewChecked
        {
            get { return m_IsCurrentViewChecked; }
            set
            {
                m_IsCurrentViewChecked = value;
                OnPropertyChanged("IsCurrentViewChecked");
            }
        }

        // show in dialog checkbox
        private bool m_isShowInDialogChecked = true;
        public bool IsShowInDialogChecked 
        {
            get { return m_isShowInDialogChecked; }
            set
            {
                m_isShowInDialogChecked = value;
                OnPropertyChanged("IsShowInDialogChecked");
            }
        }

        /// <summary>
        /// only check rooms
        /// </summary>
        private bool m_isRoomChecked = true;
        public bool IsRoomChecked
        {
            get { return m_isRoomChecked;}
            set
            {
                m_isRoomChecked = value;
                OnPropertyChanged("IsRoomChecked");
            }
        }

        /// <summary>
        /// only check spaces
        /// </summary>
        private bool m_isSpaceChecked = true;
        public bool IsSpaceChecked
        {
            get { return m_isSpaceChecked; }
            set
            {
                m_isSpaceChecked = value;
                OnPropertyChanged("IsSpaceChecked");
            }
        }
        /// <summary>
        /// only check regions
        /// </summary>
        private bool m_isRegionChecked = true;
        public bool IsRegionChecked
        {
            get { return m_isRegionChecked; }
            set
            {
                m_isRegionChecked = value;
                OnPropertyChanged("IsRegionChecked");
            }
        }


        // the expected clear height
        private string m_commonExpectedClearHeightValue;
        /// <summary>
        /// Display-only text: the configured expected clear height times 304.8, rounded to three
        /// places.
        /// </summary>
        public string CommonExpectedClearHeightValue
        {
            get { return m_commonExpectedClearHeightValue; }
            set
            {
                m_commonExpectedClearHeightValue = value;
                OnPropertyChanged("CommonExpectedClearHeightValue");
            }
        }


        // enum props
        public ClearanceRangeEnum EnumProperty
        {
            // The setter raises no PropertyChanged, unlike the check box properties.
            get { return m_RangeOption; }
            set
            {
                m_RangeOption = value;
            }
        }
        /// <summary>
        /// Set from bHasLastSelected; the constructor also uses that flag to keep LastSelected from
        /// being the initial option.
        /// </summary>
        public bool IsLastSelectEnabled { get; set; }
        #endregion 
        public ClearanceRangeVM(Window myWnd, Document doc, ClearanceSettingData clearanceSettingData, ClearanceRangeEnum rangeOptionLast, bool bHasLastSelected, 
            bool isShowInPlaneViewLast, bool isShowInDialogLast, bool isDuplicateViewLast, bool m_isRoomCheckedLast, bool m_isSpaceCheckedLast, bool m_isRegionCheckedLast)
        {
            m_myWnd = myWnd;
            m_doc = doc;
            m_clearanceSettingData = clearanceSettingData;
            // Both doc and clearanceSettingData are dereferenced at once, so neither may be null;
            // the document's hash code is the key passed to GetConfigureData.
            int m_docHashCode = m_doc.GetHashCode();

            // Example: a stored 1.0 gives 1.0 × 304.8 and is shown as "304.8".
            double dExpectedClearHeight = m_clearanceSettingData.GetConfigureData(m_docHashCode).m_expectedClearHeight;
            // init element props.
            CommonExpectedClearHeightValue = Math.Round(ConvertMetricValue(dExpectedClearHeight), 3).ToString(); 

            initCommand();

            IsLastSelectEnabled = bHasLastSelected;

            m_RangeOption = rangeOptionLast;
            // When no previous selection is available, a remembered LastSelected falls back to
            // SelectObjects.
            if (!bHasLastSelected && m_RangeOption == ClearanceRangeEnum.LastSelected)
            {
                m_RangeOption = ClearanceRangeEnum.SelectObjects;
            }

            EnumProperty = m_RangeOption;

            // init duplicate in current view checkbox & view type.
            m_isShowInPlaneChecked = isShowInPlaneViewLast;
            // Backing fields are assigned directly here, so no PropertyChanged is raised for these
            // restored states during construction.
            m_isShowInDialogChecked = isShowInDialogLast;
            m_isDuplicateViewChecked = isDuplicateViewLast;
            m_IsCurrentViewChecked = !isDuplicateViewLast;
            // selection
            m_isRoomChecked = m_isRoomCheckedLast;
            m_isSpaceChecked = m_isSpaceCheckedLast;
            m_isRegionChecked = m_isRegionCheckedLast;
        }

        public RelayCommand m_RangeOKCommand;
        public RelayCommand m_RangeCancelCommand;
        #region ClearanceRangeVM Initialize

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
            // CanRangeOK is passed as OK's can-execute check; Cancel has none.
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
            m_myWnd.DialogResult = true;
            m_myWnd.Close();
        }

        // OK btn enable or not.
        public bool CanRangeOK()
        {
            // show dialog and show view and selection, three items could not be false simultaneously.
            if(!m_isShowInDialogChecked && !m_isShowInPlaneChecked)
            {
                return false;
            }

            // three items must have one be true. if all of them false, then we have no context to display.
            bool bSelectionOK = (IsRoomChecked || IsSpaceChecked || IsRegionChecked);
            // Example: dialog checked, plane unchecked and only spaces checked gives true; all
            // three element kinds unchecked gives false even with both outputs on.
            if(!bSelectionOK)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same 304.8 factor (25.4 × 12) as the configuration dialog uses when it turns stored
        /// lengths into display text.
        /// </summary>
        private double ConvertMetricValue(double val)
        {
            var mmPerInch = 25.4;
            var mmUnit = mmPerInch * 12.0;

            var valMM = mmUnit * val;

            return valMM;
        }
        #endregion

    }
    #endregion
}
