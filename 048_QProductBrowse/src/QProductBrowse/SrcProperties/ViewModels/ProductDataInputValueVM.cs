using System;
using BrowserControlLib.WPF.ViewModels;

namespace QProductBrowse.SrcProperties.ViewModels
{
    /// <summary>
    /// One value of a process (flow, pressure, velocity, sound...) as shown and, where editable,
    /// typed by the user, with its unit.
    /// </summary>
    public class ProductDataInputValueVM : CBaseViewModel
    {
        private string dataValue;

        public string UnitLabel { get; set; }

        public bool IsEditable { get; set; }

        /// <summary>Raised when the value is typed, not when the process sets it.</summary>
        internal event EventHandler ValueEdited;

        public string DataValue
        {
            get => dataValue;
            set
            {
                if (dataValue == value) return;
                dataValue = value;
                OnPropertyChanged(nameof(DataValue));
                ValueEdited?.Invoke(this, EventArgs.Empty);
            }
        }

        internal void SetFromProcess(string value)
        {
            dataValue = value;
            OnPropertyChanged(nameof(DataValue));
        }
    }
}
