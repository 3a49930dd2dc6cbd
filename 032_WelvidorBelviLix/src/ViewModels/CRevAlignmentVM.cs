using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Linq.Expressions;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for industrial alignment 
    /// </summary>
    public class CRevAlignmentVM : VMBase
    {
        /// <summary>
        /// Any of these callbacks may be null; each one is invoked with ?. or checked before use,
        /// except updateToProjectRequested.
        /// </summary>
        private Action offsetChanged;
        private Action alignmentRequested;
        private Action updateToProjectRequested;
        private Action toleranceChanged;
        private Action useAbsoluteHeightLevelsChanged;

        /// <summary>
        /// A function to know the alignment space, hspace and wspace in mm as out parameters, returns true if calculation succeeds, false otherwise <example> bool AlignmentSpaceDelegate(out int hspace, out int wspace)</example>
        /// </summary>
        public delegate bool AlignmentSpaceDelegate(out int hpace, out int wspace);

        /// <summary>
        /// Constructs the view model of industrial alignment
        /// </summary>
        /// <param name="spaceFunc">Alignment space delegate <see cref="AlignmentSpaceDelegate"/></param>
        /// <param name="inputFormatError">Input error message if input format is incorrect</param>
        public CRevAlignmentVM(AlignmentSpaceDelegate spaceFunc, string inputFormatError)
             : this(inputFormatError)
        {
            this.AlignmentSpaceFunc = spaceFunc;
        }

        ///  <summary>
        ///  Constructs the view model of industrial alignment with offset action
        ///  </summary>
        /// <param name="spaceFunc">Alignment space delegate <see cref="AlignmentSpaceDelegate"/></param>
        /// <param name="offsetAction">Action to be performed after offset changes.</param>
        /// <param name="inputFormatError">Input error message if input format is incorrect</param>
        public CRevAlignmentVM(AlignmentSpaceDelegate spaceFunc, Action offsetAction, string inputFormatError)
            : this(spaceFunc, inputFormatError)
        {
            // Repeats what the chained constructor has already assigned.
            this.AlignmentSpaceFunc = spaceFunc;
            this.offsetChanged = offsetAction;
        }

        /// <summary>
        /// Constructs view model for industrial alignment with offset and elevation action
        /// </summary>
        /// <param name="spaceFunc">Alignment space delegate <see cref="AlignmentSpaceDelegate"/></param>
        /// <param name="offsetAction">Action to be performed after offset changes.</param>
        /// <param name="inputFormatError">Input error message if input format is incorrect</param>
        /// <param name="useAbsoluteHeightLevelsAction">Action to be performed after use absolute level elevation changes.</param>
        public CRevAlignmentVM(AlignmentSpaceDelegate spaceFunc, Action offsetAction, string inputFormatError, Action useAbsoluteHeightLevelsAction)
            : this(spaceFunc, offsetAction, inputFormatError)
        {
            this.useAbsoluteHeightLevelsChanged = useAbsoluteHeightLevelsAction;
        }

        /// <summary>
        /// Constructs view model for industrial alignment with alignment, use offset and tolerance action
        /// </summary>
        /// <param name="spaceFunc">Alignment space delegate <see cref="AlignmentSpaceDelegate"/></param>
        /// <param name="offsetAction">Action to be performed after offset changes.</param>
        /// <param name="toleranceAction">Action to be performed after tolerance changes.</param>
        /// <param name="inputFormatError">Input error message if input format is incorrect</param>
        public CRevAlignmentVM(AlignmentSpaceDelegate spaceFunc, Action offsetAction, Action toleranceAction, string inputFormatError)
            : this(spaceFunc, offsetAction, inputFormatError)
        {
            this.toleranceChanged = toleranceAction;
        }

        /// <summary>
        /// Constructs view model for industrial alignment with alignment, use offset, use tolerance and elevation action
        /// </summary>
        /// <param name="spaceFunc">Alignment space delegate <see cref="AlignmentSpaceDelegate"/></param>
        /// <param name="offsetAction">Action to be performed after offset changes.</param>
        /// <param name="toleranceAction">Action to be performed after tolerance changes.</param>
        /// <param name="inputFormatError">Input error message if input format is incorrect</param>
        /// <param name="useAbsoluteHeightLevelsAction">Action to be performed after use absolute level elevation changes.</param>
        public CRevAlignmentVM(AlignmentSpaceDelegate spaceFunc, Action offsetAction, Action toleranceAction, string inputFormatError, Action useAbsoluteHeightLevelsAction)
            : this(spaceFunc, offsetAction, toleranceAction, inputFormatError)
        {
            this.useAbsoluteHeightLevelsChanged = useAbsoluteHeightLevelsAction;
        }

        /// <summary>
        /// Constructs a view model for industial alignment with alignment, offset and tolerance actions.
        /// </summary>
        /// <param name="spaceFunc">Alignment space delegate <see cref="AlignmentSpaceDelegate"/></param>
        /// <param name="offsetAction">Action to be performed after offset changes.</param>
        /// <param name="alignmentAction">Needed for some routes</param>
        /// <param name="updateToProjectAction">Action to be performed after refresh from project</param>
        /// <param name="inputFormatError">Input error message if input format is incorrect</param>
        public CRevAlignmentVM(AlignmentSpaceDelegate spaceFunc, Action offsetAction, Action alignmentAction, Action updateToProjectAction, string inputFormatError)
            : this(spaceFunc, offsetAction, inputFormatError)
        {
            // Only this overload creates AlignCmd and RefreshButtonCmd; with the other
            // constructors both stay null.
            this.AlignmentSpaceFunc = spaceFunc;
            this.alignmentRequested = alignmentAction;
            this.updateToProjectRequested = updateToProjectAction;
            AlignCmd = new RelayCommand(param => TakeAlignment(param));
            // Invokes the refresh callback first, then hides the button. If the callback throws,
            // the button stays visible.
            RefreshButtonCmd = new RelayCommand(p =>
            {
                updateToProjectRequested();
                ShowRefreshButton = false;
            });
        }

        /// <summary>
        /// Every public constructor comes through here, so the four fields and their change
        /// handlers always exist.
        /// </summary>
        private CRevAlignmentVM(string inputFormatError)
            : this()
        {
            this.CenterOffset = new CRevInputInputFieldWithOffsetVM<int>(inputFormatError);
            this.TopOffset = new CRevInputInputFieldWithOffsetVM<int>(inputFormatError);
            this.BottomOffset = new CRevInputInputFieldWithOffsetVM<int>(inputFormatError);
            this.OffsetTolerance = new InputFieldVM<int>(inputFormatError);
            this.CenterOffset.ValueChanged += this.OnCenterOffsetChange;
            this.TopOffset.ValueChanged += this.OnTopOffsetChange;
            this.BottomOffset.ValueChanged += this.OnBottomOffsetChange;
            this.OffsetTolerance.ValueChanged += this.OnOffsetToleranceChange;
            // Center is the default anchor, so the first change to a field adjusts top and bottom
            // around the center.
            LockedAlignment = AlignmentTarget.AlignmentCenter;
            UseOnlyTolerance = false;
            ShowRefreshButton = false;
            UseUpdateToProjectButton = false;
            IsAbsoluteHeightLevelsAllowed = false;
            // Setting Elevation runs SetLevelElevationOffsets, so it has to come after the fields
            // are created.
            Elevation = 0;
        }

        private CRevAlignmentVM()
        {
            MatchJustification = false;
        }

        /// <summary>
        /// Align command
        /// </summary>
        public RelayCommand AlignCmd { get; private set; }

        /// <summary>
        /// Update from project command
        /// </summary>
        public RelayCommand RefreshButtonCmd { get; private set; }

        /// <summary>
        /// Indicates if the view model uses only tolerance
        /// </summary>
        public bool UseOnlyTolerance { get; set; }

        /// <summary>
        /// Indicates if the view model contains update from project button
        /// </summary>
        public bool UseUpdateToProjectButton { get; set; }


        /// <summary>
        /// Gets or sets the value of match justification
        /// </summary>
        public bool MatchJustification {
            get { return PropertyValue(() => MatchJustification); }
            set { SetPropertyValue(() => MatchJustification, value); }
        }

        /// <summary>
        /// Gets or sets the value of show refresh button
        /// </summary>       
        public bool ShowRefreshButton
        {
            get { return PropertyValue(() => ShowRefreshButton); }
            set { SetPropertyValue(() => ShowRefreshButton, value); }
        }

        /// <summary>
        /// Gets the value of alignment space function
        /// </summary>
        public AlignmentSpaceDelegate AlignmentSpaceFunc { get; private set; }

        /// <summary>
        /// Gets or sets the value of CenterOffset
        /// </summary>
        public CRevInputInputFieldWithOffsetVM<int> CenterOffset
        {
            get { return PropertyValue(() => CenterOffset); }
            set { SetPropertyValue(() => CenterOffset, value); }
        }

        /// <summary>
        /// Gets the value of BottomOffset
        /// </summary>
        public CRevInputInputFieldWithOffsetVM<int> BottomOffset
        {
            get { return PropertyValue(() => BottomOffset); }
            private set { SetPropertyValue(() => BottomOffset, value); }
        }

        /// <summary>
        /// Gets the value of TopOffset
        /// </summary>
        public CRevInputInputFieldWithOffsetVM<int> TopOffset
        {
            get { return PropertyValue(() => TopOffset); }
            private set { SetPropertyValue(() => TopOffset, value); }
        }

        /// <summary>
        /// Gets the value of OffsetTolerance
        /// </summary>
        public InputFieldVM<int> OffsetTolerance
        {
            get { return PropertyValue(() => OffsetTolerance); }
            private set { SetPropertyValue(() => OffsetTolerance, value); }
        }

        /// <summary>
        /// Which alignment are we "taking"
        /// </summary>
        public AlignmentTarget LockedAlignment
        {
            get { return PropertyValue(() => LockedAlignment); }
            set { SetPropertyValue(() => LockedAlignment, value); }
        }

        /// <summary>
        /// Are all fields valid
        /// </summary>
        public bool AllFieldsValid
        {
            // True only when all four input fields parse. Callers should check this before reading
            // any Value.
            get { return CenterOffset.IsValueValid && BottomOffset.IsValueValid && TopOffset.IsValueValid && OffsetTolerance.IsValueValid; }
        }

        /// <summary>
        /// Gets or sets the value of if absolute height levels are allowed
        /// </summary>
        public bool IsAbsoluteHeightLevelsAllowed 
        {
            get { return PropertyValue(() => IsAbsoluteHeightLevelsAllowed); }
            set { SetPropertyValue(() => IsAbsoluteHeightLevelsAllowed, value); }
        }

        /// <summary>
        /// <see cref="Welvidor.WPFAPI.ViewModels.Utils.RestorablePropertyAttribute"/>
        /// </summary>
        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public bool UseAbsoluteHeightLevels
        {
            get { return PropertyValue(() => UseAbsoluteHeightLevels); }
            set
            {
                SetPropertyValue(() => UseAbsoluteHeightLevels, value);
                // Called after the store, so the offsets are recomputed from the new flag value.
                OnUseAbsoluteHeightLevelsChange();
            }
        }

        /// <summary>
        /// Gets or sets the value of Elevation
        /// </summary>
        public int Elevation
        {
            get { return PropertyValue(() => Elevation); }
            set
            {
                SetPropertyValue(() => Elevation, value);
                // Re-bases all three fields whenever elevation changes, if absolute levels are on.
                SetLevelElevationOffsets();
            }
        }

        /// <summary>
        /// Sets the edge alignment
        /// </summary>
        /// <param name="targetOffset">Target value</param>
        /// <param name="reference">Current reference</param>
        public void SetEdgeAlignment(int targetOffset, AlignmentTarget reference)
        {
            // Without MatchJustification, a top reference aligns our bottom and a bottom reference
            // aligns our top, so edges meet face to face. Any other reference aligns the center.
            AlignmentTarget target = AlignmentTarget.AlignmentCenter;
            if (reference == AlignmentTarget.AlignmentTop)
            {
                target = MatchJustification ? AlignmentTarget.AlignmentTop : AlignmentTarget.AlignmentBottom;
            }
            else if (reference == AlignmentTarget.AlignmentBottom)
            {
                target = MatchJustification ? AlignmentTarget.AlignmentBottom : AlignmentTarget.AlignmentTop;
            }
            if (target == AlignmentTarget.AlignmentBottom)
            {
                BottomOffset.ValueRelativeToOffset = targetOffset;
            }
            else if (target == AlignmentTarget.AlignmentTop)
            {
                TopOffset.ValueRelativeToOffset = targetOffset;
            }
            else
            {
                CenterOffset.ValueRelativeToOffset = targetOffset;
            }
            LockedAlignment = target;
            // Reapplies the current total tolerance to the new anchor. Example: a target of 100
            // with a tolerance of 5 and center locked gives a center of 105.
            ApplyTolerance(OffsetTolerance.Value);
        }
        /// <summary>
        /// Updates offset fields
        /// </summary>
        public void UpdateOffsetFields()
        {
            // vSpace is the distance from the center to each edge, so with center 0 and vSpace 50
            // the top is 50 and the bottom is -50. hSpace is not used.
            int vSpace, hSpace;
            // If the space cannot be worked out, the other fields are left unchanged, but the
            // callbacks below still run.
            if (AlignmentSpaceFunc != null && AlignmentSpaceFunc(out vSpace, out hSpace))
            {
                if (LockedAlignment == AlignmentTarget.AlignmentCenter)
                {
                    // SetValueInternal is used so these writes do not raise ValueChanged and start
                    // another round of updates.
                    TopOffset.SetValueInternal(CenterOffset.Value + vSpace);
                    BottomOffset.SetValueInternal(CenterOffset.Value - vSpace);
                }
                else if (LockedAlignment == AlignmentTarget.AlignmentBottom)
                {
                    // The center has to be set before the top, because the top is computed from
                    // the new center.
                    CenterOffset.SetValueInternal(BottomOffset.Value + vSpace);
                    TopOffset.SetValueInternal(CenterOffset.Value + vSpace);
                }
                else if (LockedAlignment == AlignmentTarget.AlignmentTop)
                {
                    CenterOffset.SetValueInternal(TopOffset.Value - vSpace);
                    BottomOffset.SetValueInternal(CenterOffset.Value - vSpace);
                }
            }
            // Runs on every update, even when the space calculation failed.
            offsetChanged?.Invoke();
            if (UseUpdateToProjectButton)
            {
                ShowRefreshButton = true;
            }
        }

        private void OnCenterOffsetChange(object sender, EventArgs e)
        {
            this.LockedAlignment = AlignmentTarget.AlignmentCenter;
            UpdateOffsetFields();
        }

        private void OnTopOffsetChange(object sender, EventArgs e)
        {
            this.LockedAlignment = AlignmentTarget.AlignmentTop;
            int vSpace, hSpace;
            if (AlignmentSpaceFunc != null && AlignmentSpaceFunc(out vSpace, out hSpace))
            {
                // Same order as in UpdateOffsetFields: the center first, then the bottom from it.
                CenterOffset.SetValueInternal(TopOffset.Value - vSpace);
                BottomOffset.SetValueInternal(CenterOffset.Value - vSpace);
            }
            offsetChanged?.Invoke();
            if (UseUpdateToProjectButton)
            {
                ShowRefreshButton = true;
            }
        }

        private void OnBottomOffsetChange(object sender, EventArgs e)
        {
            this.LockedAlignment = AlignmentTarget.AlignmentBottom;
            int vSpace, hSpace;
            if (AlignmentSpaceFunc != null && AlignmentSpaceFunc(out vSpace, out hSpace))
            {
                CenterOffset.SetValueInternal(BottomOffset.Value + vSpace);
                TopOffset.SetValueInternal(CenterOffset.Value + vSpace);
            }
            offsetChanged?.Invoke();
            if (UseUpdateToProjectButton)
            {
                ShowRefreshButton = true;
            }
        }

        private void OnOffsetToleranceChange(object sender, EventArgs e)
        {
            var firld = (InputFieldVM<int>)sender;
            if (firld.IsValueValid)
            {
                // Applies only the change in tolerance, so going from 5 to 8 moves the locked
                // field by 3, not by 8.
                int tol = (firld.Value - firld.PreviousValue);
                if (!UseOnlyTolerance)
                {
                    // When UseOnlyTolerance is set, the value is recorded and reported but no
                    // offset moves.
                    ApplyTolerance(tol);
                }
                toleranceChanged?.Invoke();
            }
        }

        private void OnUseAbsoluteHeightLevelsChange()
        {
            SetLevelElevationOffsets();
            useAbsoluteHeightLevelsChanged?.Invoke();
        }

        private void SetLevelElevationOffsets()
        {
            // Strips any elevation already applied and resets the offsets to 0. The check on
            // CenterOffset alone works because all three offsets are always set together.
            if (!IsAbsoluteHeightLevelsAllowed || !UseAbsoluteHeightLevels)
            {
                if(CenterOffset.Offset != 0)
                {
                    CenterOffset.SetValueInternal(CenterOffset.Value - CenterOffset.Offset);
                    BottomOffset.SetValueInternal(BottomOffset.Value - BottomOffset.Offset);
                    TopOffset.SetValueInternal(TopOffset.Value - TopOffset.Offset);

                    CenterOffset.Offset = 0;
                    BottomOffset.Offset = 0;
                    TopOffset.Offset = 0;
                }
            }
            else if (IsAbsoluteHeightLevelsAllowed && UseAbsoluteHeightLevels)
            {
                // Removes the old elevation before adding the new one, so repeated calls never
                // stack. Example: value 100, old offset 10, elevation 30 gives 90, then 120.
                CenterOffset.SetValueInternal(CenterOffset.Value - CenterOffset.Offset);
                BottomOffset.SetValueInternal(BottomOffset.Value - BottomOffset.Offset);
                TopOffset.SetValueInternal(TopOffset.Value - TopOffset.Offset);

                CenterOffset.Offset = Elevation;
                BottomOffset.Offset = Elevation;
                TopOffset.Offset = Elevation;

                CenterOffset.SetValueInternal(CenterOffset.Value + CenterOffset.Offset);
                BottomOffset.SetValueInternal(BottomOffset.Value + BottomOffset.Offset);
                TopOffset.SetValueInternal(TopOffset.Value + TopOffset.Offset);
            }
        }
        private void ApplyTolerance(int tolerance)
        {
            if (LockedAlignment == AlignmentTarget.AlignmentTop)
            {
                // Without MatchJustification the top edge moves against the tolerance, which
                // mirrors the edge swap in SetEdgeAlignment.
                tolerance = this.MatchJustification ? tolerance : tolerance * -1;
                int val = TopOffset.Value;
                TopOffset.SetValueInternal(val + tolerance);
            }
            else if (LockedAlignment == AlignmentTarget.AlignmentCenter)
            {
                int val = CenterOffset.Value;
                CenterOffset.SetValueInternal(val + tolerance);
            }
            else if (LockedAlignment == AlignmentTarget.AlignmentBottom)
            {
                int val = BottomOffset.Value;
                BottomOffset.SetValueInternal(val + tolerance);
            }
            // Rebuilds the other two fields from the anchor that has just moved.
            UpdateOffsetFields();
        }

        private void TakeAlignment(object param)
        {
            // With no alignment callback, the command does nothing, and the anchor is not changed
            // either.
            if (alignmentRequested != null)
            {
                // The command parameter must be a string or null; any other type throws here.
                var stParam = (string)param;
                if (!string.IsNullOrEmpty(stParam))
                {
                    if (stParam == "1")
                    {
                        LockedAlignment = AlignmentTarget.AlignmentTop;
                    }
                    else if (stParam == "2")
                    {
                        LockedAlignment = AlignmentTarget.AlignmentCenter;
                    }
                    else if (stParam == "3")
                    {
                        LockedAlignment = AlignmentTarget.AlignmentBottom;
                    }
                    // Invoked for any non-empty parameter; one other than "1", "2" or "3" keeps
                    // the current anchor.
                    alignmentRequested();
                }
            }
        }
    }
}
