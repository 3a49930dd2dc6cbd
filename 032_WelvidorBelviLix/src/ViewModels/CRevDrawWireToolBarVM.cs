/*
 * A toolbar view model for drawing wires that holds the chosen wire type, installation code,
 * object status and two numeric inputs, an offset and an angle. It calls back to its owner
 * whenever one of these options changes, but only while the toolbar is in use.
 */
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevDrawWireToolBarVM : CRevToolBarVM
    {
        /// <summary>
        /// Callback from the owner, run after any option changes; it is never checked for null
        /// before it is called.
        /// </summary>
        private Action optionsChanged;

        public CRevDrawWireToolBarVM(string title, string templateName, Action optionsChanged)
            : base(title, templateName)
        {
            this.optionsChanged = optionsChanged;
            // The text shown in each input field is built from the same bounds passed after it, so
            // a change to a range has to update both.
            Offset = InputFieldVM<double>.CreateForDouble($"1 ... 1000", 1, 1000);
            // Both numeric fields use the same handler, so a change to either one runs the same
            // validity check before the owner is told.
            Offset.ValueChanged += OnOptionsChange;
            Angle = InputFieldVM<double>.CreateForDouble($"5 ... 90", 5, 90);
            Angle.ValueChanged += OnOptionsChange;
        }

        public bool ShowMissingTagWarning { get => PropertyValue(() => ShowMissingTagWarning); set => SetPropertyValue(() => ShowMissingTagWarning, value); }
        public bool ShowOpenFamilyDocumentWarning { get => PropertyValue(() => ShowOpenFamilyDocumentWarning); set => SetPropertyValue(() => ShowOpenFamilyDocumentWarning, value); }
        public ListCollectionView WireTypes { get => PropertyValue(() => WireTypes); set => SetPropertyValue(() => WireTypes, value); }
        /// <summary>
        /// Unlike the numeric fields, the combo selections call the owner at once without checking
        /// that Offset and Angle are valid.
        /// </summary>
        public SimpleItemVM SelectedWireType { get => PropertyValue(() => SelectedWireType); set { SetPropertyValue(() => SelectedWireType, value); if (InUse) { optionsChanged(); } } }
        public ListCollectionView InstallationCodes { get => PropertyValue(() => InstallationCodes); set => SetPropertyValue(() => InstallationCodes, value); }
        public SimpleItemVM SelectedInstallationCode { get => PropertyValue(() => SelectedInstallationCode); set { SetPropertyValue(() => SelectedInstallationCode, value); if (InUse) { optionsChanged(); } } }
        public ListCollectionView ObjectStatuses { get => PropertyValue(() => ObjectStatuses); set => SetPropertyValue(() => ObjectStatuses, value); }
        public SimpleItemVM SelectedObjectStatus { get => PropertyValue(() => SelectedObjectStatus); set { SetPropertyValue(() => SelectedObjectStatus, value); if (InUse) { optionsChanged(); } } }
        public InputFieldVM<double> Offset { get => PropertyValue(() => Offset); set => SetPropertyValue(() => Offset, value); }
        public InputFieldVM<double> Angle { get => PropertyValue(() => Angle); set => SetPropertyValue(() => Angle, value); }

        private void OnOptionsChange(object sender, EventArgs e)
        {
            // The owner is called only when both numeric fields report valid values; if either one
            // holds an invalid entry, the callback is skipped.
            if (InUse && Offset.IsValueValid && Angle.IsValueValid) { optionsChanged(); }
        }
    }
}
