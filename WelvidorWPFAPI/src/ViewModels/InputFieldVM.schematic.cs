namespace Welvidor.WPFAPI.ViewModels
{
    public partial class InputFieldVM<T>
    {
        private bool validatesValues;

        /// <summary>
        /// From now on values set by code are checked too, as typed texts are: the field shows the
        /// check's error when a set value breaks it. The current value is checked at once.
        /// </summary>
        public void ForceValidation()
        {
            validatesValues = true;
            error = Validate(value);
            OnPropertyChanged(nameof(IsValid));
        }

        /// <summary>The check's error for the value, null when it passes.</summary>
        private string Validate(T checkedValue)
        {
            string refusal = null;
            return ValueValidation == null || ValueValidation(checkedValue, out refusal) ? null : refusal ?? formatError;
        }
    }
}
