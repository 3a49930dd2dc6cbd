/*
 * Backs a dialog for choosing a switchboard from a list and a set of phases L1 to L3, with a range
 * value passed in by the caller. Each phase setter stores its value and then recomputes which
 * phase checkboxes may be toggled, so the UI cannot uncheck the last checked phase. OK is allowed
 * while InUse only when a switchboard is current in the list. OkClicked then copies that item into
 * CurrentItem for the caller to read.
 */
using System;
using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI;
using Welvidor.WPFAPI.ViewModels.Utils;
using System.Windows.Data;
using Welvidor.WPFAPI.Utils;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
    public class LinkSpacesToSwitchboardsVM : WindowVM
    {
        public LinkSpacesToSwitchboardsVM(List<SimpleItemVM> switchBoards, int range)
        {
            // Setting each phase runs DisableEnablePhasesCheckboxes; once all three are true the
            // count is 3, so all three checkboxes end enabled.
            IsL1PhaseChecked = true;
            IsL2PhaseChecked = true;
            IsL3PhaseChecked = true;
            SwitchBoards = new ListCollectionView(switchBoards);
            OkButtonClickedCmd = new RelayCommand(OkClicked, CanOkClickedExecute);
            Range = range;
        }

        public ListCollectionView SwitchBoards
        {
            get { return PropertyValue(() => SwitchBoards); }
            set { SetPropertyValue(() => SwitchBoards, value); }
        }

        [RestorableProperty]
        public string SelectedSwitchboard
        {
            get { return PropertyValue(() => SelectedSwitchboard); }
            set { SetPropertyValue(() => SelectedSwitchboard, value); }
        }

        [RestorableProperty]
        public bool IsL1PhaseChecked
        {
            get { return PropertyValue(() => IsL1PhaseChecked); }
            set
            { 
                SetPropertyValue(() => IsL1PhaseChecked, value);
                // Passes the new value with the other two current flags, since the recount must
                // see this phase's new state.
                DisableEnablePhasesCheckboxes(value, IsL2PhaseChecked, IsL3PhaseChecked);
            }   
        }

        [RestorableProperty]
        public bool IsL2PhaseChecked
        {
            get { return PropertyValue(() => IsL2PhaseChecked); }
            set
            { 
                SetPropertyValue(() => IsL2PhaseChecked, value);
                DisableEnablePhasesCheckboxes(IsL1PhaseChecked, value, IsL3PhaseChecked);
            }
        }

        [RestorableProperty]
        public bool IsL3PhaseChecked
        {
            get { return PropertyValue(() => IsL3PhaseChecked); }
            set 
            {
                SetPropertyValue(() => IsL3PhaseChecked, value);
                DisableEnablePhasesCheckboxes(IsL1PhaseChecked, IsL2PhaseChecked, value);
            }
        }

        [RestorableProperty]
        public bool IsL1PhaseEnabled
        {
            get { return PropertyValue(() => IsL1PhaseEnabled); }
            set { SetPropertyValue(() => IsL1PhaseEnabled, value); }
        }

        [RestorableProperty]
        public bool IsL2PhaseEnabled
        {
            get { return PropertyValue(() => IsL2PhaseEnabled); }
            set { SetPropertyValue(() => IsL2PhaseEnabled, value); }
        }

        [RestorableProperty]
        public bool IsL3PhaseEnabled
        {
            get { return PropertyValue(() => IsL3PhaseEnabled); }
            set { SetPropertyValue(() => IsL3PhaseEnabled, value); }
        }

        public RelayCommand OkButtonClickedCmd { get; set; }

        /// <summary>
        /// Set by OkClicked; keeps its previous value when nothing is current in SwitchBoards.
        /// </summary>
        public SimpleItemVM CurrentItem { get; set; }

        public int Range
        {
            get { return PropertyValue(() => Range); }
            set { SetPropertyValue(() => Range, value); }
        }

        protected Boolean CanOkClickedExecute(object obj)
        {
            // When InUse is false OK is always allowed; the selection check applies only while
            // InUse is true.
            if (!InUse)
            {
                return true;
            }

            if (SwitchBoards?.CurrentItem == null)
            {
                return false;
            }

            return true;
        }

        protected void OkClicked(object buttonObj)
        {
            if (SwitchBoards?.CurrentItem != null)
            {
                // The as cast gives null if the current item isn't a SimpleItemVM.
                CurrentItem = SwitchBoards.CurrentItem as SimpleItemVM;
            }
        }

        /// <summary>
        /// Disabling/enabling phases checkboxes depending on what is selected.
        /// Not allow to uncheck all checkboxes (the last checked one is disabled).
        /// If two are checked, then the third should be enabled.
        /// </summary>
        private void DisableEnablePhasesCheckboxes(bool isL1PhaseChecked, bool isL2PhaseChecked, bool isL3PhaseChecked)
        {
            // Counts checked phases. With exactly one, that phase is disabled so it can't be
            // unchecked, and the other two keep whatever enabled state they had. With zero, two or
            // three, all three are enabled.
            int checkBoxesCheckedCnt = 0;
            if (isL1PhaseChecked)
            {
                checkBoxesCheckedCnt++;
            }

            if (isL2PhaseChecked)
            {
                checkBoxesCheckedCnt++;
            }

            if (isL3PhaseChecked)
            {
                checkBoxesCheckedCnt++;
            }

            if (checkBoxesCheckedCnt == 1)
            {
                if (isL1PhaseChecked)
                {
                    IsL1PhaseEnabled = false;
                }

                if (isL2PhaseChecked)
                {
                    IsL2PhaseEnabled = false;
                }

                if (isL3PhaseChecked)
                {
                    IsL3PhaseEnabled = false;
                }
            }
            else
            {
                // Example: L1 and L2 checked gives count 2, so all are enabled. Unchecking L2
                // gives count 1, so only L1 is disabled. Checking L3 again gives count 2 and
                // re-enables L1.
                IsL1PhaseEnabled = true;
                IsL2PhaseEnabled = true;
                IsL3PhaseEnabled = true;
            }
        }
    }
}
