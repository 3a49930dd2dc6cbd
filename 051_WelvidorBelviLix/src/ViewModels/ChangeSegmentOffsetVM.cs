/*
 * View model behind a modeless dialog that edits a segment's centre offset against a permitted
 * minimum and maximum. The host passes eight limit values to SetMinMaxOffset. UpdateMinMaxOffset
 * picks one min/max pair from them according to UseFixedSegmentLength and AdjustTerminalCollar.
 * CheckOffsetError then tests the current centre against that range and sets the error flags and
 * message. A nested CRevAlignmentVM reports edits back through OffsetUpdated and
 * UseAbsoluteHeightLevelsUpdated. ConfChanged and AlignmentRequested tell the host to recompute or
 * to apply an alignment.
 */
using System;
using System.Linq.Expressions;

using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    public class ChangeSegmentOffsetVM : ModelessWindowVM
    {
        #region construction
        /// <summary>
        /// AlignmentVm must be assigned before UseFixedSegmentLength is set, because that setter
        /// reaches UpdateMinMaxOffset and the relative setters, which read AlignmentVm.
        /// </summary>
        public ChangeSegmentOffsetVM(double selectedSegmentHeight, bool matchJustification)
        {
            this.PreviewVm = new CRevViewSelectorVM();
            CRevAlignmentVM.AlignmentSpaceDelegate alignmetnSpaceDelegate = CallActiveCurveHeightSpace;
            // OffsetUpdated and UseAbsoluteHeightLevelsUpdated are handed over as callbacks, so
            // the alignment view model drives this class's centre offset and absolute/relative
            // display.
            this.AlignmentVm = new CRevAlignmentVM(alignmetnSpaceDelegate, this.OffsetUpdated, CRevString.localStr(49522, "Invalid format"), this.UseAbsoluteHeightLevelsUpdated);
            this.AlignmentVm.MatchJustification = matchJustification;
            this.SegmentHeight = selectedSegmentHeight;
            this.RefreshButtonCmd = new RelayCommand(param => this.UpdateChanges());
            this.AlignCmd = new RelayCommand(param => this.TakeAlignment(param));
            this.OffsetChanged = false;
            // At this point every limit field is still 0, so the relative min, max and centre are
            // all 0 and CheckOffsetError passes. UpdateChanges raises nothing here because no
            // handler can be attached to ConfChanged yet.
            this.UseFixedSegmentLength = true;
            this.EnableUseFixedSegmentLength = true;
            this.OffsetMinError = false;
            this.OffsetMaxError = false;
        }

        ~ChangeSegmentOffsetVM()
        {
        }
        #endregion

        #region public interface
        #region events
        /// <summary>
        /// Raised only by UpdateChanges and only when a handler is attached.
        /// </summary>
        public event EventHandler ConfChanged;
        /// <summary>
        /// Raised by TakeAlignment after AlignmentTarget is set, so handlers can read
        /// AlignmentTarget to learn which alignment was chosen.
        /// </summary>
        public event EventHandler AlignmentRequested;
        #endregion

        public RelayCommand RefreshButtonCmd { get; private set; }
        public RelayCommand AlignCmd { get; private set; }

        /// <summary>
        /// Plain property without change notification; CallActiveCurveHeightSpace reads it each
        /// time it is called.
        /// </summary>
        public double SegmentHeight { get; set; }
        public AlignmentTarget AlignmentTarget { get; private set; }

        [RestorablePropertyAttribute(IsNested = true)]
        public CRevViewSelectorVM PreviewVm { get; private set; }

        /// <summary>
        /// Copied into AlignmentVm.OffsetTolerance on window load and read back from it in
        /// OffsetUpdated.
        /// </summary>
        [RestorablePropertyAttribute]
        public double ToleranceValue
        {
            get { return PropertyValue(() => ToleranceValue); }
            set { SetPropertyValue(() => ToleranceValue, value); }
        }

        [RestorablePropertyAttribute(IsNested = true)]
        public CRevAlignmentVM AlignmentVm
        {
            get { return PropertyValue(() => AlignmentVm); }
            set { SetPropertyValue(() => AlignmentVm, value); }
        }

        /// <summary>
        /// Display value: absolute when absolute height levels are allowed and in use, otherwise
        /// relative. It is set through MinOffsetRelative rather than directly.
        /// </summary>
        public double MinOffset
        {
            get { return PropertyValue(() => MinOffset); }
            set { SetPropertyValue(() => MinOffset, value); }
        }

        /// <summary>
        /// Stores the rounded relative value and derives MinOffset from it. For example, 12.6 with
        /// absolute levels on and Elevation 1000 gives a stored value of 13 and MinOffset 1013.
        /// Math.Round rounds halves to even, so 12.5 gives 12.
        /// </summary>
        public double MinOffsetRelative
        {
            get { return minOffsetRelative; }
            set
            {
                minOffsetRelative = Math.Round(value, 0);
                if (AlignmentVm.IsAbsoluteHeightLevelsAllowed && AlignmentVm.UseAbsoluteHeightLevels)
                    MinOffset = Math.Round(value + AlignmentVm.Elevation, 0);
                else
                    MinOffset = Math.Round(value, 0);
            }
        }

        public double MaxOffset
        {
            get { return PropertyValue(() => MaxOffset); }
            set { SetPropertyValue(() => MaxOffset, value); }
        }

        public double MaxOffsetRelative
        {
            get { return maxOffsetRelative; }
            set
            {
                maxOffsetRelative = Math.Round(value, 0);
                if (AlignmentVm.IsAbsoluteHeightLevelsAllowed && AlignmentVm.UseAbsoluteHeightLevels)
                    MaxOffset = Math.Round(value + AlignmentVm.Elevation, 0);
                else
                    MaxOffset = Math.Round(value, 0);
            }
        }

        /// <summary>
        /// Set to the rounded centre in OffsetUpdated, and to one past the maximum when the centre
        /// exceeds the range.
        /// </summary>
        public double ProgressBarCalcOffset
        {
            get { return PropertyValue(() => ProgressBarCalcOffset); }
            set { SetPropertyValue(() => ProgressBarCalcOffset, value); }
        }

        public double CenterOffset
        {
            get { return PropertyValue(() => CenterOffset); }
            set { SetPropertyValue(() => CenterOffset, value); }
        }

        /// <summary>
        /// Range checks use this relative value, so switching to absolute display never changes the
        /// outcome of CheckOffsetError.
        /// </summary>
        public double CenterOffsetRelative
        {
            get { return centerOffsetRelative; }
            set
            {
                centerOffsetRelative = Math.Round(value, 0);
                if (AlignmentVm.IsAbsoluteHeightLevelsAllowed && AlignmentVm.UseAbsoluteHeightLevels)
                    CenterOffset = Math.Round(value + AlignmentVm.Elevation, 0);
                else
                    CenterOffset = Math.Round(value, 0);
            }
        }

        public bool OffsetChanged
        {
            get { return PropertyValue(() => OffsetChanged); }
            set { SetPropertyValue(() => OffsetChanged, value); }
        }

        public bool IsExpanded
        {
            get { return PropertyValue(() => IsExpanded); }
            set { SetPropertyValue(() => IsExpanded, value); }
        }

        public bool OffsetError
        {
            get { return PropertyValue(() => OffsetError); }
            set { SetPropertyValue(() => OffsetError, value); }
        }

        /// <summary>
        /// Changing it selects another limit pair and then notifies the host.
        /// </summary>
        public bool AdjustTerminalCollar
        {
            get { return PropertyValue(() => AdjustTerminalCollar); }
            set
            {
                SetPropertyValue(() => AdjustTerminalCollar, value);
                UpdateMinMaxOffset();
                UpdateChanges();
            }
        }

        public bool OffsetMaxError
        {
            get { return PropertyValue(() => OffsetMaxError); }
            set { SetPropertyValue(() => OffsetMaxError, value); }
        }

        public bool OffsetMinError
        {
            get { return PropertyValue(() => OffsetMinError); }
            set { SetPropertyValue(() => OffsetMinError, value); }
        }

        public bool AllowAdjustTerminalCollar
        {
            get { return PropertyValue(() => AllowAdjustTerminalCollar); }
            set { SetPropertyValue(() => AllowAdjustTerminalCollar, value); }
        }

        public bool EnableUseFixedSegmentLength
        {
            get { return PropertyValue(() => EnableUseFixedSegmentLength); }
            set { SetPropertyValue(() => EnableUseFixedSegmentLength, value); }
        }

        public string ErrorMsg
        {
            get { return PropertyValue(() => ErrorMsg); }
            set { SetPropertyValue(() => ErrorMsg, value); }
        }

        public string InfoMsg
        {
            get { return PropertyValue(() => InfoMsg); }
            set { SetPropertyValue(() => InfoMsg, value); }
        }

        /// <summary>
        /// Together with AdjustTerminalCollar, selects which of the four stored limit pairs
        /// applies.
        /// </summary>
        [RestorableProperty]
        public bool UseFixedSegmentLength
        {
            get { return PropertyValue(() => UseFixedSegmentLength); }
            set
            {
                SetPropertyValue(() => UseFixedSegmentLength, value);
                UpdateMinMaxOffset();
                UpdateChanges();
            }
        }

        /// <summary>
        /// The cast binds before the division, so a height of 301.7 becomes 301 and then 150 by
        /// integer division. The width space is always 0 and the result is always true.
        /// </summary>
        public bool CallActiveCurveHeightSpace(out int hspace_mm, out int wspace_mm)
        {
            hspace_mm = (int)SegmentHeight / 2;
            wspace_mm = 0;
            return true;
        }

        /// <summary>
        /// Convert.ToInt32 rounds halves to even, so 2.5 mm is passed on as 2. The range is
        /// rechecked and the host notified even if the alignment view model rejects the value.
        /// </summary>
        public void SetOffset(AlignmentTarget alignment, double offset_mm)
        {
            AlignmentVm.SetEdgeAlignment(Convert.ToInt32(offset_mm), alignment);
            CheckOffsetError();
            UpdateChanges();
        }

        /// <summary>
        /// Each minimum is raised to at least UiMinOffset and each maximum lowered to at most
        /// UiMaxOffset; no check is made that a minimum is below its maximum. The pair in effect is
        /// then reapplied through UpdateMinMaxOffset.
        /// </summary>
        public void SetMinMaxOffset(double minVal, double maxVal, double fixedMinVal, double fixedMaxVal, double adjCollarMinVal, double adjCollarMaxVal, double adjCollarFixedMinVal, double adjCollarFixedMaxVal)
        {
            minVal = minVal < UiMinOffset ? UiMinOffset : minVal;
            fixedMinVal = fixedMinVal < UiMinOffset ? UiMinOffset : fixedMinVal;
            adjCollarMinVal = adjCollarMinVal < UiMinOffset ? UiMinOffset : adjCollarMinVal;
            adjCollarFixedMinVal = adjCollarFixedMinVal < UiMinOffset ? UiMinOffset : adjCollarFixedMinVal;
            maxVal = maxVal > UiMaxOffset ? UiMaxOffset : maxVal;
            fixedMaxVal = fixedMaxVal > UiMaxOffset ? UiMaxOffset : fixedMaxVal;
            adjCollarMaxVal = adjCollarMaxVal > UiMaxOffset ? UiMaxOffset : adjCollarMaxVal;
            adjCollarFixedMaxVal = adjCollarFixedMaxVal > UiMaxOffset ? UiMaxOffset : adjCollarFixedMaxVal;

            min = minVal;
            max = maxVal;
            fixedMin = fixedMinVal;
            fixedMax = fixedMaxVal;
            adjCollarMin = adjCollarMinVal;
            adjCollarMax = adjCollarMaxVal;
            adjCollarFixedMin = adjCollarFixedMinVal;
            adjCollarFixedMax = adjCollarFixedMaxVal;
            UpdateMinMaxOffset();
        }

        /// <summary>
        /// Fixed length with collar uses adjCollarFixed*, fixed alone uses fixed*, collar alone
        /// uses adjCollar*, and neither uses min/max. The pair goes through the relative setters so
        /// the displayed values follow the absolute-level mode.
        /// </summary>
        public void UpdateMinMaxOffset()
        {
            if (UseFixedSegmentLength)
            {
                if (AdjustTerminalCollar)
                {
                    MinOffsetRelative = adjCollarFixedMin;
                    MaxOffsetRelative = adjCollarFixedMax;
                }
                else
                {
                    MinOffsetRelative = fixedMin;
                    MaxOffsetRelative = fixedMax;
                }
            }
            else
            {
                if (AdjustTerminalCollar)
                {
                    MinOffsetRelative = adjCollarMin;
                    MaxOffsetRelative = adjCollarMax;
                }
                else
                {
                    MinOffsetRelative = min;
                    MaxOffsetRelative = max;
                }
            }
            CheckOffsetError();
        }

        /// <summary>
        /// The restored tolerance is pushed into the alignment view model only after base loading,
        /// rounded to an int.
        /// </summary>
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
            AlignmentVm.OffsetTolerance.Value = Convert.ToInt32(ToleranceValue);
        }

        public void SetErrorMessage(string msg)
        {
            ErrorMsg = msg;
        }

        public void SetInfoMessage(string msg)
        {
            InfoMsg = msg;
        }

        #endregion

        #region private
        /// <summary>
        /// Any out-of-range centre clears OffsetChanged, so the host sees no pending change. For
        /// example, min -50, max 200 and centre 250 sets OffsetMaxError and ProgressBarCalcOffset
        /// 201. The return value is not used by any caller in this class.
        /// </summary>
        private bool CheckOffsetError()
        {
            if ((CenterOffsetRelative < MinOffsetRelative) || (CenterOffsetRelative > MaxOffsetRelative))
            {
                OffsetChanged = false;
                OffsetError = true;
                ErrorMsg = CRevString.localStr(65918, "Offset value is out of range.");
                OffsetMinError = false;
                OffsetMaxError = false;
                if (CenterOffsetRelative < MinOffsetRelative)
                {
                    OffsetMinError = true;
                }
                if (CenterOffsetRelative > MaxOffsetRelative)
                {
                    OffsetMaxError = true;
                    // Only the upper overflow moves the progress value; a centre below the minimum
                    // leaves it unchanged.
                    ProgressBarCalcOffset = MaxOffsetRelative + 1;
                }
                return false;
            }
            OffsetMinError = false;
            OffsetMaxError = false;
            OffsetError = false;
            ErrorMsg = string.Empty;
            return true;
        }



        /// <summary>
        /// Runs when the alignment view model reports an edited offset. OffsetChanged is set before
        /// the check so that an out-of-range result can reset it to false.
        /// </summary>
        private void OffsetUpdated()
        {
            ProgressBarCalcOffset = Math.Round((double)AlignmentVm.CenterOffset.ValueRelativeToOffset, 0);
            CenterOffsetRelative = Math.Round((double)AlignmentVm.CenterOffset.ValueRelativeToOffset, 0);
            ToleranceValue = AlignmentVm.OffsetTolerance.Value;
            OffsetChanged = true;
            CheckOffsetError();
        }

        /// <summary>
        /// Reassigns the stored relative values through their setters so MinOffset, CenterOffset
        /// and MaxOffset are recomputed for the new absolute/relative mode and elevation.
        /// </summary>
        private void UseAbsoluteHeightLevelsUpdated()
        {
            MaxOffsetRelative = maxOffsetRelative;
            CenterOffsetRelative = centerOffsetRelative;
            MinOffsetRelative = minOffsetRelative;
        }

        /// <summary>
        /// OffsetChanged is cleared only when a handler received the event. With no subscriber a
        /// pending change stays flagged.
        /// </summary>
        private void UpdateChanges()
        {
            if (ConfChanged != null)
            {
                ConfChanged.Invoke(this, new EventArgs());
                OffsetChanged = false;
            }
        }

        /// <summary>
        /// The parameter is cast to string, so a non-string parameter throws. "1", "2" and "3"
        /// select middle, top and bottom. Any other non-empty string keeps the previous
        /// AlignmentTarget but still raises the event. Nothing happens without a subscriber.
        /// </summary>
        private void TakeAlignment(object param)
        {
            if (AlignmentRequested != null)
            {
                string paramString = (string)param;
                if (!string.IsNullOrEmpty(paramString))
                {
                    if (paramString == "1")
                        this.AlignmentTarget = AlignmentTarget.ALIGN_MIDDLE;
                    else if (paramString == "2")
                        this.AlignmentTarget = AlignmentTarget.ALIGN_TOP;
                    else if (paramString == "3")
                        this.AlignmentTarget = AlignmentTarget.ALIGN_BOTTOM;
                    AlignmentRequested.Invoke(this, new EventArgs());
                }
            }
        }
        #endregion

        #region private types
        /// <summary>
        /// Bounds applied by SetMinMaxOffset to every incoming limit.
        /// </summary>
        private const double UiMinOffset = -999999.0;
        private const double UiMaxOffset = 999999.0;
        /// <summary>
        /// The eight clamped limits from SetMinMaxOffset, read only by UpdateMinMaxOffset.
        /// </summary>
        double min;
        double max;
        double fixedMin;
        double fixedMax;
        double adjCollarMin;
        double adjCollarMax;
        double adjCollarFixedMin;
        double adjCollarFixedMax;

        /// <summary>
        /// Backing fields holding rounded relative values whatever the display mode, which lets
        /// UseAbsoluteHeightLevelsUpdated re-derive the displayed values.
        /// </summary>
        private double maxOffsetRelative;
        private double centerOffsetRelative;
        private double minOffsetRelative;
        #endregion
    }
}
