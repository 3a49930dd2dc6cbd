/*
 * A toolbar panel view model that keeps the current edit mode as an int and exposes tooltip, label
 * and visibility properties for binding. The constructor assigns the inherited ButtonClicked
 * action, and every mode change goes through it. A button id below 15 is stored as the mode and
 * raises AddRemoveChanged. An id of 15 or more raises RemoveAll and leaves the mode unchanged. The
 * read-only flags compare the stored mode against the enum values and the remove constant, and
 * ResetToAddSingle drives the same click path.
 */
using System;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevDomesticWaterDeviceGroupEditPanelVM : CRevToolbarPanelVM
    {
        /// <summary>
        /// These values double as the button ids passed to ButtonClicked. Only ids below 15 are
        /// stored as the mode, so any adding mode kept in editMode must stay below 15.
        /// </summary>
        public enum AddingMode
        {
            None = 0,
            AddSingle = 11,
            AddMulti = 12,
            AddSpace = 13,
            AddBranch = 10
        }

        /// <summary>
        /// Id 14 is stored in editMode like an adding mode, and it is the only value for which
        /// Remove is true. Id 15 is never stored: it is the threshold at and above which
        /// ButtonClicked raises RemoveAll instead.
        /// </summary>
        private const int RemoveMode = 14;
        private const int RemoveAllMode = 15;

        /// <summary>
        /// Passes an empty space label and branch tooltip and hides both the space and branch
        /// buttons.
        /// </summary>
        public CRevDomesticWaterDeviceGroupEditPanelVM(String addDeviceTooltip, String addDevicesTooltip, 
            String addDevicesBySpaceTooltip, String removeDeviceTooltip, String removeAllDevicesTooltip)
            : this(addDeviceTooltip, addDevicesTooltip, addDevicesBySpaceTooltip, String.Empty,
            removeDeviceTooltip, removeAllDevicesTooltip, String.Empty, false, false)
        { }

        /// <summary>
        /// Starts at 11, which matches IsSelectedAddSingle being set true in the constructor, so no
        /// click is needed to reach the initial state.
        /// </summary>
        private int editMode = (int)AddingMode.AddSingle;

        public CRevDomesticWaterDeviceGroupEditPanelVM(String addDeviceTooltip, String addDevicesTooltip, 
            String addDevicesBySpaceTooltip, String addBySpaceLabel, String removeDeviceTooltip,
            String removeAllDevicesTooltip, String addByBranchToolTip, bool showSpaceOption, bool showBranchOption)
        {
            ShowSpaceButton = showSpaceOption;
            IsSelectedAddSingle = true;

            // initializing all commands
            ButtonClicked = new Action<int>(bid =>
            {
                // For example, bid 14 sets editMode to 14, which makes Remove true and Add false,
                // while bid 15 only raises RemoveAll and keeps the previous mode. Both callbacks
                // are skipped when unassigned.
                if (bid < RemoveAllMode)
                {
                    editMode = bid;
                    AddRemoveChanged?.Invoke();
                }
                else
                {
                    RemoveAll?.Invoke();
                }
            });

            AddDeviceToolTip = addDeviceTooltip;
            AddDevicesToolTip = addDevicesTooltip;
            AddBySpaceToolTip = addDevicesBySpaceTooltip;
            AddBySpaceLabel = addBySpaceLabel;
            RemoveDeviceToolTip = removeDeviceTooltip;
            RemoveAllDevicesToolTip = removeAllDevicesTooltip;
            AddByBranchToolTip = addByBranchToolTip;
            ShowBranchButton = showBranchOption;
        }

        #region Public Properties

        /// <summary>
        /// Invoked after editMode is updated, so a handler reading EditMode or the flags sees the
        /// new mode.
        /// </summary>
        public Action AddRemoveChanged { get; set; }
        public Action RemoveAll { get; set; }

        public bool ShowSpaceButton
        {
            get { return PropertyValue(() => ShowSpaceButton); }
            set { SetPropertyValue(() => ShowSpaceButton, value); }
        }
        public bool ShowBranchButton
        {
            get { return PropertyValue(() => ShowBranchButton); }
            set { SetPropertyValue(() => ShowBranchButton, value); }
        }
        public bool IsSelectedAddSingle
        {
            get { return PropertyValue(() => IsSelectedAddSingle); }
            set { SetPropertyValue(() => IsSelectedAddSingle, value); }
        }
        public string AddDeviceToolTip
        {
            get { return PropertyValue(() => AddDeviceToolTip); }
            set { SetPropertyValue(() => AddDeviceToolTip, value); }
        }
        public string AddDevicesToolTip
        {
            get { return PropertyValue(() => AddDevicesToolTip); }
            set { SetPropertyValue(() => AddDevicesToolTip, value); }
        }
        public string AddBySpaceToolTip
        {
            get { return PropertyValue(() => AddBySpaceToolTip); }
            set { SetPropertyValue(() => AddBySpaceToolTip, value); }
        }
        public string AddBySpaceLabel
        {
            get { return PropertyValue(() => AddBySpaceLabel); }
            set { SetPropertyValue(() => AddBySpaceLabel, value); }
        }
        public string AddByBranchToolTip
        {
            get { return PropertyValue(() => AddByBranchToolTip); }
            set { SetPropertyValue(() => AddByBranchToolTip, value); }
        }
        public string RemoveDeviceToolTip
        {
            get { return PropertyValue(() => RemoveDeviceToolTip); }
            set { SetPropertyValue(() => RemoveDeviceToolTip, value); }
        }
        public string RemoveAllDevicesToolTip
        {
            get { return PropertyValue(() => RemoveAllDevicesToolTip); }
            set { SetPropertyValue(() => RemoveAllDevicesToolTip, value); }

        }

        public bool Add
        {
            get
            {
                // False for None (0), for Remove (14) and for any other stored id.
                return AddSingle || AddMulti || AddSpace || AddBranch;
            }
        }

        public int EditMode
        {
            get { return editMode; }
        }

        public bool AddSingle
        {
            get { return editMode == (int)AddingMode.AddSingle; }
        }

        public bool AddMulti
        {
            get { return editMode == (int)AddingMode.AddMulti; }
        }

        public bool AddSpace
        {
            get { return editMode == (int)AddingMode.AddSpace; }
        }

        public bool AddBranch
        {
            get { return editMode == (int)AddingMode.AddBranch; }
        }

        public bool Remove
        {
            get { return editMode == RemoveMode; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the bound selection first, then runs the click path so editMode becomes 11 and
        /// AddRemoveChanged fires, just as for a user click.
        /// </summary>
        public void ResetToAddSingle()
        {
            IsSelectedAddSingle = true;
            ButtonClicked((int)AddingMode.AddSingle);
        }

        #endregion

        #region Overridable Methods

        public override string OptionTemplateName()
        {
            return "DomesticGroupEditPanel";
        }

        #endregion
    }
}
