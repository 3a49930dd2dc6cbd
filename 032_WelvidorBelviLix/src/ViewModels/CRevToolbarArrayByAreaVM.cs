/*
 * Holds the editable settings for laying out an array of cells over an area: cell size, row and
 * column counts, boundary distances, rotation and layout options, each number kept as a string
 * InputFieldVM. The abstract base supplies the shared options, the rotation field and three
 * integer validators that report each result to a callback supplied by the owner. The derived
 * class adds its fields, combines their validity in ValidationResult, deep-copies itself in Clone
 * and can fill distances from a named service.
 */
using Welvidor.WPFAPI.SimpleServices;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Subclasses name their view template through GetViewTemplateName and decide which fields
    /// ValidationResult checks.
    /// </summary>
    public abstract class CRevToolbarArrayBaseVM : VMBase, ICloneable
    {
        public abstract bool ValidationResult { get; }
        public abstract string GetViewTemplateName();
        public abstract object Clone();

        public CRevToolbarArrayBaseVM(string inputFormatError, Action<bool> validateAction)
            : base()
        {
            InputErrorText = inputFormatError;
            UpdateValidationResult = validateAction;
            ValidationSelfChange = false;
            UpdateLayout = false;
            // This calls the override from the base constructor, before the subclass constructor
            // body runs, so an override must not rely on state set there; the area override
            // returns only a literal.
            TemplateName = GetViewTemplateName();
            ArrayLayout = ArrayLayoutOption.Undefined;
            AlignmentPoint = ArrayLayoutOption.Undefined;
            Alignment = ArrayAlignmentOption.Undefined;
            // Rotation accepts any integer, including zero and negatives, and starts at "0".
            Rotation = new InputFieldVM<string>(inputFormatError, ValidateInput);
            Rotation.Value = Convert.ToString(0);
        }

        public Action<bool> UpdateValidationResult { get; set; }

        public bool UpdateLayout { get; set; }

        public string TemplateName
        {
            get { return PropertyValue(() => TemplateName); }
            set { SetPropertyValue(() => TemplateName, value); }
        }

        public bool IsVisible
        {
            get { return PropertyValue(() => IsVisible); }
            set { SetPropertyValue(() => IsVisible, value); }
        }

        public ArrayLayoutOption ArrayLayout
        {
            get { return PropertyValue(() => ArrayLayout); }
            set { SetPropertyValue(() => ArrayLayout, value); }
        }

        public ArrayLayoutOption AlignmentPoint
        {
            get { return PropertyValue(() => AlignmentPoint); }
            set { SetPropertyValue(() => AlignmentPoint, value); }
        }

        public ArrayAlignmentOption Alignment
        {
            get { return PropertyValue(() => Alignment); }
            set { SetPropertyValue(() => Alignment, value); }
        }

        public InputFieldVM<string> Rotation
        {
            get { return PropertyValue(() => Rotation); }
            set { SetPropertyValue(() => Rotation, value); }
        }

        protected string InputErrorText { get; set; }

        /// <summary>
        /// While true, the validators still compute their result and message but skip the
        /// UpdateValidationResult callback.
        /// </summary>
        protected bool ValidationSelfChange { get; set; }

        /// <summary>
        /// All three validators share these steps: clear the message, accept anything when no
        /// callback is set, require an int, and report the outcome unless ValidationSelfChange is
        /// set. This one accepts any int: "-90" passes, "12.5" and "" fail.
        /// </summary>
        protected bool ValidateInput(string val, out string str)
        {
            str = string.Empty;
            bool result = true;
            if (UpdateValidationResult == null)
            {
                return true;
            }
            int dummy;
            if (!int.TryParse(val, out dummy))
            {
                result = false;
                str = InputErrorText;
            }
            if (!ValidationSelfChange)
            {
                UpdateValidationResult(result);
            }
            return result;
        }

        /// <summary>
        /// Requires an int of at least 1: "3" passes, "0" and "-1" fail.
        /// </summary>
        protected bool ValidateNonZeroInput(string val, out string str)
        {
            str = string.Empty;
            bool result = true;
            if (UpdateValidationResult == null)
            {
                return true;
            }
            int dummy;
            if (!int.TryParse(val, out dummy) || dummy < 1)
            {
                result = false;
                str = InputErrorText;
            }
            if (!ValidationSelfChange)
            {
                UpdateValidationResult(result);
            }
            return result;
        }

        /// <summary>
        /// Requires an int of at least 0: "0" and "1500" pass, "-1" fails.
        /// </summary>
        protected bool ValidateNonNegativeInput(string val, out string str)
        {
            str = string.Empty;
            bool result = true;
            if (UpdateValidationResult == null)
            {
                return true;
            }
            int dummy;
            if (!int.TryParse(val, out dummy) || dummy < 0)
            {
                result = false;
                str = InputErrorText;
            }
            if (!ValidationSelfChange)
            {
                UpdateValidationResult(result);
            }
            return result;
        }
    }

    public class CRevToolbarArrayByAreaVM : CRevToolbarArrayBaseVM
    {
        /// <summary>
        /// Defaults are 3000 by 3000 cells, 3 rows, 3 columns and 1500 for both boundaries; cell
        /// sizes and counts use the at-least-1 validator, boundaries the at-least-0 one.
        /// </summary>
        public CRevToolbarArrayByAreaVM(string inputFormatError, Action<bool> validateAction)
            : base(inputFormatError, validateAction)
        {
            ArrayLayout = ArrayLayoutOption.MaxDistances;
            Alignment = ArrayAlignmentOption.Even;
            CellHeight = new InputFieldVM<string>(inputFormatError, ValidateNonZeroInput);
            CellWidth = new InputFieldVM<string>(inputFormatError, ValidateNonZeroInput);
            NumberOfRows = new InputFieldVM<string>(inputFormatError, ValidateNonZeroInput);
            NumberOfColumns = new InputFieldVM<string>(inputFormatError, ValidateNonZeroInput);
            BoundaryHeight = new InputFieldVM<string>(inputFormatError, ValidateNonNegativeInput);
            BoundaryWidth = new InputFieldVM<string>(inputFormatError, ValidateNonNegativeInput);
            CellHeight.Value = Convert.ToString(3000);
            CellWidth.Value = Convert.ToString(3000);
            NumberOfRows.Value = Convert.ToString(3);
            NumberOfColumns.Value = Convert.ToString(3);
            BoundaryHeight.Value = Convert.ToString(1500);
            BoundaryWidth.Value = Convert.ToString(1500);
            ShowDirection = false;
            CanShowDirection = false;
            SuggestDistancesCmd = new RelayCommand(SuggestDistancesCmdExecute, SuggestDistancesCmdCanExecute);
        }

        /// <summary>
        /// ValidationSelfChange is set around the checks so that any validator run while the fields
        /// are queried doesn't report per-field results through UpdateValidationResult. The ||
        /// chain stops at the first invalid field.
        /// </summary>
        public override bool ValidationResult
        {
            get
            {
                ValidationSelfChange = true;
                bool result = true;
                if (!CellHeight.IsValueValid ||
                    !CellWidth.IsValueValid ||
                    !NumberOfRows.IsValueValid ||
                    !NumberOfColumns.IsValueValid ||
                    !BoundaryHeight.IsValueValid ||
                    !BoundaryWidth.IsValueValid ||
                    !Rotation.IsValueValid)
                {
                    result = false;
                }
                ValidationSelfChange = false;
                return result;
            }
        }

        public InputFieldVM<string> CellHeight
        {
            get { return PropertyValue(() => CellHeight); }
            set { SetPropertyValue(() => CellHeight, value); }
        }

        public InputFieldVM<string> CellWidth
        {
            get { return PropertyValue(() => CellWidth); }
            set { SetPropertyValue(() => CellWidth, value); }
        }

        public InputFieldVM<string> NumberOfRows
        {
            get { return PropertyValue(() => NumberOfRows); }
            set { SetPropertyValue(() => NumberOfRows, value); }
        }

        public InputFieldVM<string> NumberOfColumns
        {
            get { return PropertyValue(() => NumberOfColumns); }
            set { SetPropertyValue(() => NumberOfColumns, value); }
        }

        public InputFieldVM<string> BoundaryHeight
        {
            get { return PropertyValue(() => BoundaryHeight); }
            set { SetPropertyValue(() => BoundaryHeight, value); }
        }

        public InputFieldVM<string> BoundaryWidth
        {
            get { return PropertyValue(() => BoundaryWidth); }
            set { SetPropertyValue(() => BoundaryWidth, value); }
        }

        public bool ShowDirection
        {
            get { return PropertyValue(() => ShowDirection); }
            set { SetPropertyValue(() => ShowDirection, value); }
        }

        public bool CanShowDirection
        {
            get { return PropertyValue(() => CanShowDirection); }
            set { SetPropertyValue(() => CanShowDirection, value); }
        }

        public RelayCommand SuggestDistancesCmd { get; private set; }

        public override string GetViewTemplateName()
        {
            return "ArrayByArea";
        }

        /// <summary>
        /// The clone gets a null callback, so its validators accept every value until
        /// UpdateValidationResult is assigned. Each copied field is re-pointed at the clone's own
        /// validator, so it validates through the clone and not this instance. IsVisible,
        /// AlignmentPoint and UpdateLayout are not copied.
        /// </summary>
        public override object Clone()
        {
            CRevToolbarArrayByAreaVM clone = new CRevToolbarArrayByAreaVM(InputErrorText, null);
            clone.ArrayLayout = ArrayLayout;
            clone.Alignment = Alignment;
            clone.CellHeight = CellHeight.Clone() as InputFieldVM<string>;
            clone.CellHeight.ValueValidation = clone.ValidateNonZeroInput;
            clone.CellWidth = CellWidth.Clone() as InputFieldVM<string>;
            clone.CellWidth.ValueValidation = clone.ValidateNonZeroInput;
            clone.NumberOfRows = NumberOfRows.Clone() as InputFieldVM<string>;
            clone.NumberOfRows.ValueValidation = clone.ValidateNonZeroInput;
            clone.NumberOfColumns = NumberOfColumns.Clone() as InputFieldVM<string>;
            clone.NumberOfColumns.ValueValidation = clone.ValidateNonZeroInput;
            clone.BoundaryHeight = BoundaryHeight.Clone() as InputFieldVM<string>;
            clone.BoundaryHeight.ValueValidation = clone.ValidateNonNegativeInput;
            clone.BoundaryWidth = BoundaryWidth.Clone() as InputFieldVM<string>;
            clone.BoundaryWidth.ValueValidation = clone.ValidateNonNegativeInput;
            clone.ShowDirection = ShowDirection;
            clone.CanShowDirection = CanShowDirection;
            clone.Rotation = Rotation.Clone() as InputFieldVM<string>;
            clone.Rotation.ValueValidation = clone.ValidateInput;
            return clone;
        }

        #region Suggest distances

        /// <summary>
        /// The service is looked up by name on every call rather than kept; both callers handle a
        /// null result.
        /// </summary>
        private IService FindDistanceSuggestion()
        {
            return ServiceProvider.Default.GetService(GUI.ServiceNames.SuggestInstallArrayLayout);
        }

        /// <summary>
        /// The request carries the current ArrayLayout, and the result is cast to ArrayLayoutData;
        /// a null result changes nothing. Only cell sizes and boundaries are overwritten, and the
        /// row and column counts stay as they are.
        /// </summary>
        private void SuggestDistancesCmdExecute(object o)
        {
            IService service = FindDistanceSuggestion();
            if (service != null)
            {
                var data = (ArrayLayoutData)service.Execute(new RequestArrayLayoutData(this.ArrayLayout));
                if (data != null)
                {
                    CellHeight.Value = data.CellHeight.ToString();
                    CellWidth.Value = data.CellWidth.ToString();
                    BoundaryHeight.Value = data.BoundaryHeight.ToString();
                    BoundaryWidth.Value = data.BoundaryWidth.ToString();
                }
            }
        }

        /// <summary>
        /// The command is enabled only when the service exists and reports it can handle a request
        /// for the current ArrayLayout.
        /// </summary>
        private bool SuggestDistancesCmdCanExecute(object o)
        {
            bool result = false;
            IService service = FindDistanceSuggestion();
            if (service != null)
            {
                result = service.CanExecute(new RequestArrayLayoutData(this.ArrayLayout));
            }
            return result;
        }
        #endregion
    }
}
