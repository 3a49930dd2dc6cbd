using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Message box with Yes, Yes to all, No and No to all; the button pressed becomes the result.
    /// </summary>
    public class CRevYesNoAllDlgVM : ModalDlgVM
    {
        public CRevYesNoAllDlgVM()
        {
            ResultCommand = new RelayCommand(p =>
            {
                Result = (CRevYesNoAllDlgVMResult)p;
                ExecuteOKCloseCommand();
            });
        }

        public CRevYesNoAllDlgVMResult Result
        {
            get { return PropertyValue(() => Result); }
            set { SetPropertyValue(() => Result, value); }
        }

        /// <summary>
        /// Its parameter is the result of the button pressed.
        /// </summary>
        public RelayCommand ResultCommand { get; private set; }
    }
}
