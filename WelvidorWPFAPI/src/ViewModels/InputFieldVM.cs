using System;
using System.ComponentModel;
using System.Globalization;

namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// An input field: the text the user types, the value it parses to, and the error shown
    /// when the text does not parse or the validator refuses it.
    /// </summary>
    public class InputFieldVM<T> : VMBase, IDataErrorInfo
    {
        private readonly string formatError;
        private readonly InputValidator<T> validator;
        private string text;
        private T value;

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
                Error = null;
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
                    string error = null;
                    if (validator == null || validator(parsed, out error))
                    {
                        this.value = parsed;
                        Error = null;
                    }
                    else
                    {
                        Error = error ?? formatError;
                    }
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                {
                    Error = formatError;
                }
                OnPropertyChanged();
                OnPropertyChanged(nameof(Value));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        public bool IsValid => Error == null;

        public string Error { get; private set; }

        public string this[string columnName] => columnName == nameof(Text) ? Error : null;
    }
}
