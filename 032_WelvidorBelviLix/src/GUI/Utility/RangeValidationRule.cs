/*
 * Checks that a string parses as an integer between Min and Max, inclusive. Empty text is treated
 * as 0, so it passes only when Min ≤ 0 ≤ Max.
 */
using System;
using System.Linq;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Utility
{
  public class RangeValidationRule : ValidationRule
  {
    public RangeValidationRule()
    {
    }

    public int Min { get; set; }
    public int Max { get; set; }
    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
      int characterCount = 0;

      try
      {
        // A null or non-string value throws here, and the catch reports it as invalid.
        if (((string)value).Length > 0)
          characterCount = int.Parse((string)value);
      }
      catch (Exception e)
      {
        return new ValidationResult(false, "Illegal characters or " + e.Message);
      }

      if ((characterCount < this.Min) || (characterCount > this.Max))
      {
        return new System.Windows.Controls.ValidationResult(false, String.Format("Please enter an input in the range: {0}-{1}.", this.Min, this.Max));
      }
      return ValidationResult.ValidResult;
    }
  }
}
