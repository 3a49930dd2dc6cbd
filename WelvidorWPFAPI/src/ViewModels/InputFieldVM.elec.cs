/*
 * Setting ValidationRule installs an InputValidator that converts the value to double and asks the
 * rule; setting null removes the value check.
 */
using System;
using System.Globalization;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class InputFieldVM<T>
    {
        private MinMaxValidationRule validationRule;

        /// <summary>The range a typed value must lie in; setting it replaces the value check.</summary>
        public MinMaxValidationRule ValidationRule
        {
            get => validationRule;
            set
            {
                validationRule = value;
                ValueValidation = value == null ? (InputValidator<T>)null : (T v, out string refusal) =>
                {
                    bool valid = value.IsValid(Convert.ToDouble(v, CultureInfo.CurrentCulture));
                    refusal = valid ? null : formatError;
                    return valid;
                };
            }
        }
    }
}
