/*
 * Holds the parameters for arraying along a path: three enum choices (layout, alignment point,
 * alignment) and three text fields (distance, count, offset), plus the inherited Rotation.
 * Distance and count use ValidateNonZeroInput, while offset and rotation use ValidateInput.
 * ValidationResult passes only if all four text fields are valid. Clone copies the enums directly
 * and clones the fields, then rebinds each clone's validation to the copy's own methods.
 */
using Welvidor.WPFAPI.ViewModels;
using System;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevToolbarArrayByPathVM : CRevToolbarArrayBaseVM
    {
        #region constructors
        public CRevToolbarArrayByPathVM(string inputFormatError, Action<bool> validateAction) : base(inputFormatError, validateAction)
        {
            // Defaults are layout by Distance, alignment point StartPoint, which is also an
            // ArrayLayoutOption value, and alignment at InsertionPoint.
            ArrayLayout = ArrayLayoutOption.Distance;
            AlignmentPoint = ArrayLayoutOption.StartPoint;
            Alignment = ArrayAlignmentOption.InsertionPoint;
            DistanceBetweenInstances = new InputFieldVM<string>(inputFormatError, ValidateNonZeroInput);
            NumberOfInstances = new InputFieldVM<string>(inputFormatError, ValidateNonZeroInput);
            OffsetFromLine = new InputFieldVM<string>(inputFormatError, ValidateInput);
            // The text fields default to "3000", "3" and "0".
            DistanceBetweenInstances.Value = Convert.ToString(3000);
            NumberOfInstances.Value = Convert.ToString(3);
            OffsetFromLine.Value = Convert.ToString(0);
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
                // Any single invalid field fails the result; for example, if only
                // NumberOfInstances is invalid, the result is false.
                if (!DistanceBetweenInstances.IsValueValid || !NumberOfInstances.IsValueValid || !OffsetFromLine.IsValueValid || !Rotation.IsValueValid)
                {
                    ret = false;
                }
                ValidationSelfChange = false;
                return ret;
            }
        }

        public InputFieldVM<string> DistanceBetweenInstances
        {
            get { return PropertyValue(() => DistanceBetweenInstances); }
            set { SetPropertyValue(() => DistanceBetweenInstances, value); }
        }

        public InputFieldVM<string> NumberOfInstances
        {
            get { return PropertyValue(() => NumberOfInstances); }
            set { SetPropertyValue(() => NumberOfInstances, value); }
        }

        public InputFieldVM<string> OffsetFromLine
        {
            get { return PropertyValue(() => OffsetFromLine); }
            set { SetPropertyValue(() => OffsetFromLine, value); }
        }

        #endregion

        public override string GetViewTemplateName()
        {
            return "ArrayByPath";
        }

        public override object Clone()
        {
            // The copy is built with a null validate action. Its constructor defaults are then
            // overwritten.
            CRevToolbarArrayByPathVM copy = new CRevToolbarArrayByPathVM(InputErrorText, null);
            // The enum values are copied as they are, so the copy keeps the current layout and
            // alignment choices.
            copy.ArrayLayout = ArrayLayout;
            copy.AlignmentPoint = AlignmentPoint;
            copy.Alignment = Alignment;
            copy.DistanceBetweenInstances = DistanceBetweenInstances.Clone() as InputFieldVM<string>;
            // Each cloned field is pointed at the copy's own validator, so the copy does not
            // validate through the original.
            copy.DistanceBetweenInstances.ValueValidation = copy.ValidateNonZeroInput;
            copy.NumberOfInstances = NumberOfInstances.Clone() as InputFieldVM<string>;
            copy.NumberOfInstances.ValueValidation = copy.ValidateNonZeroInput;
            copy.OffsetFromLine = OffsetFromLine.Clone() as InputFieldVM<string>;
            copy.OffsetFromLine.ValueValidation = copy.ValidateInput;
            copy.Rotation = Rotation.Clone() as InputFieldVM<string>;
            copy.Rotation.ValueValidation = copy.ValidateInput;

            return copy;
        }
    }
}
