using System;
using System.Globalization;

namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// An input field: the text the user types, the value it parses to, and the error shown
    /// when the text does not parse or the validator refuses it.
    /// </summary>
    public class InputFieldVM<T> : VMBase
    {
        private readonly string formatError;
        private readonly InputValidator<T> validator;
        private string text;
        private T value;
        private string error;

        public InputFieldVM(string formatError, InputValidator<T> validator = null, T value = default(T))
        {
            this.formatError = formatError;
            this.validator = validator;
            Value = value;
        }

        public static InputFieldVM<double> CreateForDouble(string formatError, double min, double max, double value = 0)
        {
            return new InputFieldVM<double>(formatError, (double v, out string error) =>
            {
                error = v < min || v > max ? formatError : null;
                return error == null;
            }, value);
        }

        public T Value
        {
            get => value;
            set
            {
                this.value = value;
                text = Convert.ToString(value, CultureInfo.CurrentCulture);
                error = null;
                OnPropertyChanged();
                OnPropertyChanged(nameof(Text));
            }
        }

        public string Text
        {
            get => text;
            set
            {
                text = value;
                try
                {
                    T parsed = (T)Convert.ChangeType(value, typeof(T), CultureInfo.CurrentCulture);
                    string refusal = null;
                    if (validator == null || validator(parsed, out refusal))
                    {
                        this.value = parsed;
                        error = null;
                    }
                    else
                    {
                        error = refusal ?? formatError;
                    }
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                {
                    error = formatError;
                }
                OnPropertyChanged();
                OnPropertyChanged(nameof(Value));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        public bool IsValid => error == null;

        protected override string OnValidate(string propertyName)
        {
            return propertyName == nameof(Text) ? error ?? string.Empty : string.Empty;
        }
    }
}
