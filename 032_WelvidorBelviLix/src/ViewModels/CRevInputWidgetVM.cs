/*
 * A window view model with one double input field, created in the constructor from an empty string
 * and replaceable only from inside the class.
 */
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevInputWidgetVM : WindowVM
    {
        public InputFieldVM<double> InputValue
        {
            get { return PropertyValue(() => InputValue); }
            private set { SetPropertyValue(() => InputValue, value); }
        }

        public CRevInputWidgetVM()
        {
            InputValue = new InputFieldVM<double>(string.Empty);
        }
    }
}
