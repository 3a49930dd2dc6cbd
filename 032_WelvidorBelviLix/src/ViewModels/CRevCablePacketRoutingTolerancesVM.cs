/*
 * Toolbar view model with three tolerance inputs, each limited to 0 to 9999. Every value change
 * goes through OnOptionsChange, which calls the callback given to the constructor only while InUse
 * is true and all three inputs hold valid values. EnableApplyChanges lets the caller turn the
 * accept button on or off, finding it by the AcceptButton id.
 */
using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevCablePacketRoutingTolerancesVM : CRevToolBarVM
    {
        /// <summary>
        /// Button ids passed to ButtonById; AcceptButton is the one that EnableApplyChanges
        /// toggles.
        /// </summary>
        public const int AcceptButton = 1;
        public const int CancelButton = 2;

        private Action optionsChanged;

        public InputFieldVM<double> PerpendicularTolerance
        {
            get { return PropertyValue(() => PerpendicularTolerance); }
            set { SetPropertyValue(() => PerpendicularTolerance, value); }
        }

        public InputFieldVM<double> ColinearTolerance
        {
            get { return PropertyValue(() => ColinearTolerance); }
            set { SetPropertyValue(() => ColinearTolerance, value); }
        }

        public InputFieldVM<double> VerticalTolerance
        {
            get { return PropertyValue(() => VerticalTolerance); }
            set { SetPropertyValue(() => VerticalTolerance, value); }
        }

        public CRevCablePacketRoutingTolerancesVM(string title, string templateName, Action optionsChanged) : base(title, templateName)
        {
            // The callback is stored before the fields are created, so it is already set when the
            // handlers attached below are wired up.
            this.optionsChanged = optionsChanged;

            PerpendicularTolerance = InputFieldVM<double>.CreateForDouble("0 ... 9999", 0, 9999);
            PerpendicularTolerance.ValueChanged += OnOptionsChange;
            ColinearTolerance = InputFieldVM<double>.CreateForDouble("0 ... 9999", 0, 9999);
            ColinearTolerance.ValueChanged += OnOptionsChange;
            VerticalTolerance = InputFieldVM<double>.CreateForDouble("0 ... 9999", 0, 9999);
            VerticalTolerance.ValueChanged += OnOptionsChange;
        }

        public void EnableApplyChanges(bool isEnabled)
        {
            var button = ButtonById(AcceptButton);
            // If no button has this id, the call does nothing.
            if (button != null)
            {
                button.IsEnabled = isEnabled;
            }
        }

        private void OnOptionsChange(object sender, EventArgs e)
        {
            // An invalid entry in any one field holds back the callback, so the caller is only
            // told when all three tolerances are valid.
            if (InUse && PerpendicularTolerance.IsValueValid && ColinearTolerance.IsValueValid && VerticalTolerance.IsValueValid)
            {
                optionsChanged();
            }
        }
    }
}
