/*
 * Modal dialog model for wire drawing options: five numeric input fields with fixed ranges and
 * defaults, plus a tick marks choice built from the caller's dictionary. These six values are
 * marked restorable. OK is allowed only while the dialog is in use and every numeric field reports
 * a valid value.
 */
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevWireDrawOptionsVM : ModalDlgVM, IRestorableVM
    {
        public CRevWireDrawOptionsVM(Dictionary<int, string> defaultTickMarksOptions)
        {
            // The first dictionary entry becomes the default selection below, so a null or empty
            // dictionary is rejected here.
            if (defaultTickMarksOptions == null || defaultTickMarksOptions.Count == 0) throw new ArgumentException("tick marks selection is empty");
            // Each field is created with its allowed range and hint text before its value is set.
            // Every default below falls inside its range; for example, 300 lies within 0 to 9999
            // for CornerRadius.
            CornerRadius = InputFieldVM<double>.CreateForDouble("0 ... 9999", 0, 9999);
            PacketOffset = InputFieldVM<double>.CreateForDouble("1 ... 1000", 1, 1000);
            PacketAngle = InputFieldVM<double>.CreateForDouble("5 ... 90", 5, 90);
            AngleSpacing = InputFieldVM<double>.CreateForDouble("1 ... 90", 1, 90);
            GridSpacing = InputFieldVM<double>.CreateForDouble("1 ... 100000", 1, 100000);
            SetTickMarksSelection(defaultTickMarksOptions);
            CornerRadius.Value = 300;
            PacketOffset.Value = 200;
            PacketAngle.Value = 45;
            AngleSpacing.Value = 15;
            GridSpacing.Value = 100;
        }

        public override string RestorableUserConfigVersion => "211";
        [RestorableProperty]
        public InputFieldVM<double> CornerRadius
        {
            get { return PropertyValue(() => CornerRadius); }
            set { SetPropertyValue(() => CornerRadius, value); }
        }

        [RestorableProperty]
        public InputFieldVM<double> PacketOffset
        {
            get { return PropertyValue(() => PacketOffset); }
            set { SetPropertyValue(() => PacketOffset, value); }
        }

        [RestorableProperty]
        public InputFieldVM<double> PacketAngle
        {
            get { return PropertyValue(() => PacketAngle); }
            set { SetPropertyValue(() => PacketAngle, value); }
        }

        [RestorableProperty]
        public InputFieldVM<double> AngleSpacing
        {
            get { return PropertyValue(() => AngleSpacing); }
            set { SetPropertyValue(() => AngleSpacing, value); }
        }

        [RestorableProperty]
        public InputFieldVM<double> GridSpacing
        {
            get { return PropertyValue(() => GridSpacing); }
            set { SetPropertyValue(() => GridSpacing, value); }
        }

        [RestorableProperty]
        public string selectedTickMarksOption
        {
            get { return PropertyValue(() => selectedTickMarksOption); }
            set { SetPropertyValue(() => selectedTickMarksOption, value); }
        }

        public ListCollectionView tickMarksOptions
        {
            get { return PropertyValue(() => tickMarksOptions); }
            set { SetPropertyValue(() => tickMarksOptions, value); }
        }

        protected override bool CanExecuteOKCloseCOmmand()
        {
            if (!this.InUse)
                return false;
            // A single field that reports an invalid value is enough to disable OK.
            if (!CornerRadius.IsValueValid || !PacketOffset.IsValueValid || !PacketAngle.IsValueValid || 
                !AngleSpacing.IsValueValid || !GridSpacing.IsValueValid)
                return false;
            return true;
        }

        private void SetTickMarksSelection(Dictionary<int, string> defaultTickMarksOptions)
        {
            List<SimpleItemVM> tickMarks = new List<SimpleItemVM>();
            foreach(var kvp in defaultTickMarksOptions)
            {
                // Each entry becomes an item with the dictionary value passed first and the key
                // second.
                tickMarks.Add(new SimpleItemVM(kvp.Value, kvp.Key));
            }
            tickMarksOptions = new ListCollectionView(tickMarks);
            // The default is the first item's Text1 string, not its key, and comes from the first
            // entry the dictionary enumerates.
            selectedTickMarksOption = tickMarks[0].Text1;
        }
    }
}
