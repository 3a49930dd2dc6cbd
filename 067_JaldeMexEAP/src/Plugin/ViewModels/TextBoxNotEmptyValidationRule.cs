/*
 * A WPF validation rule that rejects any value that is not a non-empty string and reports the
 * configurable Message.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Globalization;
using System.Windows.Controls;

namespace JaldeMex.EAP.Plugin.ViewModels
{
    public class TextBoxNotEmptyValidationRule: ValidationRule
    {
        public string Message { get; set; }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value or a non-string value becomes null through `as`, and so it fails. A
            // whitespace-only string passes, because only its length is checked.
            string text = value as string;
            if (text != null && text.Length > 0)
            {
                return ValidationResult.ValidResult;
            }

            return new ValidationResult(false, Message);
        }
    }
}
