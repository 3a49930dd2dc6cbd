namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// A row of a property grid: a named value shown as text and edited with the editor that fits
    /// its type (EditType and the editor field that goes with it).
    /// </summary>
    public class DataGridPropertyItemVM : SimpleItemVM
    {
        public DataGridPropertyItemVM(string name) : base(name)
        {
        }

        public virtual string Value
        {
            get => PropertyValue(() => Value);
            set => SetPropertyValue(() => Value, value);
        }

        public string GroupName
        {
            get => PropertyValue(() => GroupName);
            set => SetPropertyValue(() => GroupName, value);
        }

        public string UnitLabel
        {
            get => PropertyValue(() => UnitLabel);
            set => SetPropertyValue(() => UnitLabel, value);
        }

        public bool IsReadOnly
        {
            get => PropertyValue(() => IsReadOnly);
            set => SetPropertyValue(() => IsReadOnly, value);
        }

        /// <summary>
        /// Whether the edited value differs from the value.
        /// </summary>
        public bool HasValueChanged
        {
            get => PropertyValue(() => HasValueChanged);
            set => SetPropertyValue(() => HasValueChanged, value);
        }

        public DataGridCellEditType EditType
        {
            get => PropertyValue(() => EditType);
            set => SetPropertyValue(() => EditType, value);
        }

        public InputFieldVM<double> DoubleEdit
        {
            get => PropertyValue(() => DoubleEdit);
            set => SetPropertyValue(() => DoubleEdit, value);
        }

        public InputFieldVM<int> IntEdit
        {
            get => PropertyValue(() => IntEdit);
            set => SetPropertyValue(() => IntEdit, value);
        }

        public InputFieldVM<string> StringEdit
        {
            get => PropertyValue(() => StringEdit);
            set => SetPropertyValue(() => StringEdit, value);
        }

        /// <summary>
        /// The check box editor; a change calls BoolValueChanged.
        /// </summary>
        public bool BoolEdit
        {
            get => PropertyValue(() => BoolEdit);
            set
            {
                SetPropertyValue(() => BoolEdit, value);
                BoolValueChanged();
            }
        }

        /// <summary>
        /// Makes the editor of the row's type; a plain row is shown as text.
        /// </summary>
        public virtual void InitEdit()
        {
            EditType = DataGridCellEditType.TextBlock;
        }

        protected virtual void BoolValueChanged()
        {
        }

        /// <summary>
        /// Whether the text in the row's editor is valid; message is the error otherwise.
        /// </summary>
        protected bool ValidateInput(out string message)
        {
            VMBase editor = (VMBase)DoubleEdit ?? (VMBase)IntEdit ?? StringEdit;
            message = editor?[nameof(InputFieldVM<string>.Text)] ?? string.Empty;
            return string.IsNullOrEmpty(message);
        }
    }
}
