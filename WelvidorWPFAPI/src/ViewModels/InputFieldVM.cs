using System;
using System.Globalization;

namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// An input field: the text the user types, the value it parses to, and the error shown
    /// when the text does not parse or the validator refuses it. ValueChanged tells when a new
    /// value is taken.
    /// </summary>
    public partial class InputFieldVM<T> : VMBase, ICloneable
    {
        private readonly string formatError;
        private string text;
        private T value;
        private string error;

        public event EventHandler ValueChanged;

        public InputFieldVM(string formatError, InputValidator<T> validator = null, T value = default(T))
        {
            this.formatError = formatError;
            ValueValidation = validator;
            SetValueInternal(value);
            PreviousValue = value;
        }

        public InputFieldVM(string formatError, T value) : this(formatError, null, value)
        {
        }

        public static InputFieldVM<double> CreateForDouble(string formatError, double min, double max, double value = 0)
        {
            return new InputFieldVM<double>(formatError, (double v, out string error) =>
            {
                error = v < min || v > max ? formatError : null;
                return error == null;
            }, value);
        }

        /// <summary>The check of a parsed value; null takes every value.</summary>
        public InputValidator<T> ValueValidation { get; set; }

        /// <summary>The value before the last change.</summary>
        public T PreviousValue { get; private set; }

        public T Value
        {
            get => value;
            set
            {
                SetValueInternal(value);
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public string Text
        {
            get => text;
            set
            {
                text = value;
                bool taken = false;
                try
                {
                    T parsed = (T)Convert.ChangeType(value, typeof(T), CultureInfo.CurrentCulture);
                    string refusal = null;
                    if (ValueValidation == null || ValueValidation(parsed, out refusal))
                    {
                        PreviousValue = this.value;
                        this.value = parsed;
                        error = null;
                        taken = true;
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
                if (taken)
                    ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The text of the field (the name the property grids use).</summary>
        public string ValueString
        {
            get => Text;
            set => Text = value;
        }

        public bool IsValid => error == null;

        public bool IsValueValid => IsValid;

        /// <summary>
        /// Sets the value and its text without raising ValueChanged.
        /// </summary>
        public void SetValueInternal(T value)
        {
            PreviousValue = this.value;
            this.value = value;
            text = Convert.ToString(value, CultureInfo.CurrentCulture);
            error = validatesValues ? Validate(value) : null;
            OnPropertyChanged(nameof(Value));
            OnPropertyChanged(nameof(Text));
            OnPropertyChanged(nameof(IsValid));
        }

        /// <summary>
        /// A field with the same error text, check, value and text.
        /// </summary>
        public virtual object Clone()
        {
            var copy = new InputFieldVM<T>(formatError, ValueValidation, value);
            copy.text = text;
            copy.error = error;
            copy.PreviousValue = PreviousValue;
            return copy;
        }

        protected override string OnValidate(string propertyName)
        {
            return propertyName == nameof(Text) ? error ?? string.Empty : string.Empty;
        }
    }
}
