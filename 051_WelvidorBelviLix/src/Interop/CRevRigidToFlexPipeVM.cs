// BelviLix element and calculation layer (Welvidor.BelviLix): the rigid to flexible pipe tool's settings: the flexible pipe type, its length and size, and the route's error text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The window's view model. The length and size start from the calculated route (millimetres);
    /// choosing another type, length or size raises confChanged.
    /// </summary>
    public class CRevRigidToFlexPipeVM : WindowVM
    {
        public CRevRigidToFlexPipeVM(List<CRevCurveType> flexPipeTypes, string rigidPipeTypeName, string diameter_mm, string length_mm)
        {
            this.flexPipeTypes = flexPipeTypes ?? new List<CRevCurveType>();
            RigidPipeTypeName = rigidPipeTypeName ?? string.Empty;
            FlexPipeTypeNames = this.flexPipeTypes.Select(t => t.typeName).ToList();
            selectedTypeIndex = this.flexPipeTypes.Any() ? 0 : -1;
            Length = new InputFieldVM<double>("Invalid format", (double v, out string error) => { error = v > 0 ? null : "Invalid format"; return error == null; }, parse(length_mm));
            Size = new InputFieldVM<double>("Invalid format", (double v, out string error) => { error = v >= 0 ? null : "Invalid format"; return error == null; }, parse(diameter_mm));
            Length.ValueChanged += (s, e) => confChanged?.Invoke(this, EventArgs.Empty);
            Size.ValueChanged += (s, e) => confChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler confChanged;

        /// <summary>The views its preview can show.</summary>
        public CRevViewSelectorVM previewVm { get; } = new CRevViewSelectorVM();

        public List<CRevCurveType> flexPipeTypes { get; }

        public List<string> FlexPipeTypeNames { get; }

        public string RigidPipeTypeName { get; }

        private int selectedTypeIndex;

        public int SelectedTypeIndex
        {
            get => selectedTypeIndex;
            set
            {
                if (selectedTypeIndex == value)
                    return;
                selectedTypeIndex = value;
                OnPropertyChanged();
                confChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The flexible pipe's length, mm.</summary>
        public InputFieldVM<double> Length { get; }

        /// <summary>The flexible pipe's diameter, mm; 0 keeps the type's own.</summary>
        public InputFieldVM<double> Size { get; }

        public string ErrorMessage
        {
            get => PropertyValue(() => ErrorMessage);
            set => SetPropertyValue(() => ErrorMessage, value);
        }

        public CRevCurveType getSelectedFlexPipeType() => selectedTypeIndex >= 0 && selectedTypeIndex < flexPipeTypes.Count ? flexPipeTypes[selectedTypeIndex] : null;

        public double getSelectedFlexPipeLength() => Length.Value;

        public double getSelectedFlexPipeSize() => Size.Value;

        public void setErrorMessage(string text) => ErrorMessage = text;

        private static double parse(string text)
            => double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out var value) || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0.0;
    }
}
