/*
 * Runs a window that asks for a height and allows OK only while the entered value is within
 * HeightMin to HeightMax, both ends inclusive. The validator reads both limits each time it runs,
 * so they should be set before input is validated. Example: with limits 10 and 50, an input of 50
 * passes and 51 fails.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for a window.
    /// </summary>
    public class CRevHeighWindowVM : WindowVM
    {
        private string valueError;

        public int HeightMax
        {
            get { return PropertyValue(() => HeightMax); }
            set { SetPropertyValue(() => HeightMax, value); }
        }

        public int HeightMin
        {
            get { return PropertyValue(() => HeightMin); }
            set { SetPropertyValue(() => HeightMin, value); }
        }

        public bool IsOKAllowed
        {
            get { return PropertyValue(() => IsOKAllowed); }
            set { SetPropertyValue(() => IsOKAllowed, value); ; }
        }

        public InputFieldVM<int> HeightInput { get; internal set; }

        public CRevHeighWindowVM(string inputError) : base()
        {
            // OK stays disabled until a value passes validation.
            IsOKAllowed = false;
            valueError = inputError;
            InterruptCommand = new RelayCommand(p =>
                {
                    Interrupted = true;
                }
                );

            // ValidateInput both decides validity and updates IsOKAllowed.
            HeightInput = new InputFieldVM<int>(string.Empty, ValidateInput);
        }

        private bool ValidateInput(int val, out string str)
        {
            str = string.Empty;
            if (val >= HeightMin && val <= HeightMax)
            {
                IsOKAllowed = true;
                return true;
            }
            else
            {
                // On failure the caller-supplied error text from the constructor is returned.
                str = valueError;
                IsOKAllowed = false;
                return false;
            }
        }
    }
}
