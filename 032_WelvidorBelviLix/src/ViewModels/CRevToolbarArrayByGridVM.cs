/*
 * Holds the parameters for arraying by grid: row and column step text fields, both checked with
 * ValidateNonNegativeInput, plus the Rotation field inherited from the base. ValidationResult
 * passes only if all three fields are valid. Clone builds a new instance and points each cloned
 * field's validation at the copy's own methods.
 */
using Welvidor.WPFAPI.ViewModels;
using System;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevToolbarArrayByGridVM : CRevToolbarArrayBaseVM
    {
        #region constructors
        public CRevToolbarArrayByGridVM(string inputFormatError, Action<bool> validateAction) : base(inputFormatError, validateAction)
        {
            RowStep = new InputFieldVM<string>(inputFormatError, ValidateNonNegativeInput);
            ColumnStep = new InputFieldVM<string>(inputFormatError, ValidateNonNegativeInput);
            // Both steps default to the text "2".
            RowStep.Value = Convert.ToString(2);
            ColumnStep.Value = Convert.ToString(2);
        }

        #endregion

        #region properties
        public override bool ValidationResult
        {
            get
            {
                // ValidationSelfChange is raised while the fields are read and cleared before the
                // result is returned.
                ValidationSelfChange = true;
                bool ret = true;
                // A single invalid field fails the whole result; for example, a valid row step
                // with an invalid column step gives false.
                if (!RowStep.IsValueValid || !ColumnStep.IsValueValid || !Rotation.IsValueValid)
                {
                    ret = false;
                }
                ValidationSelfChange = false;
                return ret;
            }
        }

        public InputFieldVM<string> RowStep
        {
            get { return PropertyValue(() => RowStep); }
            set { SetPropertyValue(() => RowStep, value); }
        }

        public InputFieldVM<string> ColumnStep
        {
            get { return PropertyValue(() => ColumnStep); }
            set { SetPropertyValue(() => ColumnStep, value); }
        }

        #endregion

        public override string GetViewTemplateName()
        {
            return "ArrayByGrid";
        }

        public override object Clone()
        {
            // The copy gets a null validate action. The fields built by its constructor are
            // replaced just below.
            CRevToolbarArrayByGridVM copy = new CRevToolbarArrayByGridVM(InputErrorText, null);
            copy.RowStep = RowStep.Clone() as InputFieldVM<string>;
            // Each cloned field's validation is reassigned to the copy's method, so validating the
            // copy does not run through the original instance.
            copy.RowStep.ValueValidation = copy.ValidateNonNegativeInput;

            copy.ColumnStep = ColumnStep.Clone() as InputFieldVM<string>;
            copy.ColumnStep.ValueValidation = copy.ValidateNonNegativeInput;

            copy.Rotation = Rotation.Clone() as InputFieldVM<string>;
            copy.Rotation.ValueValidation = copy.ValidateInput;

            return copy;
        }
    }
}
