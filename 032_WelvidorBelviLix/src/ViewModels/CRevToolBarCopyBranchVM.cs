/*
 * CopyBranchData carries the rotation angle and the option flags of a copy operation. The toolbar
 * view model copies these into bindable properties when it is built. Only the angle flows back:
 * the RotateAngle field's ValueChanged handler writes into the shared CopyBranchData. The flags
 * are copied once, so a caller reading CopyBranchData after edits sees the new angle but the
 * original flags. The four ICommand properties are not assigned here and stay null unless set from
 * outside.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Welvidor.BelviLix.ViewModels
{
    public class CopyBranchData
    {
        /// <summary>
        /// A plain mutable holder. Because it is a class, the toolbar view model and its caller
        /// share one instance.
        /// </summary>
        public CopyBranchData(double rotateAngle, bool isMirror, bool isCopy, bool isAccuratePosition, bool isFreePoint, bool isSelectLevels, bool isSelectViews)
        {
            RotateAngle = rotateAngle;
            IsMirror = isMirror;
            IsCopy = isCopy;
            IsAccuratePosition = isAccuratePosition;
            IsFreePoint = isFreePoint;
            IsSelectLevels = isSelectLevels;
            IsSelectViews = isSelectViews;
        }
        public double RotateAngle { get; set; }
        public bool IsMirror { get; set; }
        public bool IsCopy { get; set; }
        public bool IsAccuratePosition { get; set; }
        public bool IsFreePoint { get; set; }
        public bool IsSelectLevels { get; set; }
        public bool IsSelectViews { get; set; }
    }

    public class CRevToolBarCopyBranchVM : CRevToolBarVM
    {
        #region constructors
        /// <summary>
        /// copyBranchData is dereferenced at once, so it must not be null. "CopyBranchTemplate" is
        /// passed to the base as the template name.
        /// </summary>
        public CRevToolBarCopyBranchVM(string title, string formatErrorMsg, CopyBranchData copyBranchData) : base(title, "CopyBranchTemplate")
        {
            this.CopyBranchData = copyBranchData;

            IsMirror = this.CopyBranchData.IsMirror;
            IsCopy = this.CopyBranchData.IsCopy;
            IsAccuratePosition = this.CopyBranchData.IsAccuratePosition;
            IsFreePoint = this.CopyBranchData.IsFreePoint;
            // Accurate-position editing always starts disabled, whatever the data holds.
            IsAccuratePositionEnable = false;
            IsSelectLevels = this.CopyBranchData.IsSelectLevels;
            IsSelectViews = this.CopyBranchData.IsSelectViews;

            // The input field is built from the format error text and the stored angle.
            RotateAngle = new InputFieldVM<double>(formatErrorMsg, CopyBranchData.RotateAngle);
            // The handler is attached after the field is built, and from then on every value
            // change is mirrored into CopyBranchData.
            RotateAngle.ValueChanged += OnRotateAngleChanged;

            // Starts as an empty list, so it is not null unless it is replaced.
            SelectedLevelViews = new List<SimpleItemVM>();
        }
        #endregion
        public CopyBranchData CopyBranchData { get; set; }
        #region properties

        public InputFieldVM<double> RotateAngle
        {
            get { return PropertyValue(() => RotateAngle); }
            set { SetPropertyValue(() => RotateAngle, value); }
        }

        public bool IsMirror
        {
            get { return PropertyValue(() => IsMirror); }
            set { SetPropertyValue(() => IsMirror, value); }
        }

        public bool IsCopy
        {
            get { return PropertyValue(() => IsCopy); }
            set { SetPropertyValue(() => IsCopy, value); }
        }

        public bool IsAccuratePosition
        {
            get { return PropertyValue(() => IsAccuratePosition); }
            set { SetPropertyValue(() => IsAccuratePosition, value); }
        }

        public bool IsFreePoint
        {
            get { return PropertyValue(() => IsFreePoint); }
            set { SetPropertyValue(() => IsFreePoint, value); }
        }

        public bool IsAccuratePositionEnable
        {
            get { return PropertyValue(() => IsAccuratePositionEnable); }
            set { SetPropertyValue(() => IsAccuratePositionEnable, value);}
        }

        public bool IsSelectLevels
        {
            get { return PropertyValue(() => IsSelectLevels); }
            set { SetPropertyValue(() => IsSelectLevels, value); }
        }

        public bool IsSelectViews
        {
            get { return PropertyValue(() => IsSelectViews); }
            set { SetPropertyValue(() => IsSelectViews, value); }
        }

        public List<SimpleItemVM> SelectedLevelViews { get; set; }

        public ICommand AccuratePositionCheckBoxChangedCommand { get; set; }

        public ICommand FreePointCheckBoxChangedCommand { get; set; }

        public ICommand SelectLevelsChangedCommand { get; set; }

        public ICommand SelectViewsChangedCommand { get; set; }
        #endregion
        #region private methods

        /// <summary>
        /// The handler stays on the field it was attached to. If RotateAngle is replaced with a new
        /// field, changes to the new one no longer reach CopyBranchData.
        /// </summary>
        private void OnRotateAngleChanged(object sender, EventArgs e)
        {
            this.CopyBranchData.RotateAngle = RotateAngle.Value;
        }

        #endregion
    }
}
