using System.Collections.Generic;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Message box with buttons of the caller's texts; the index of the button pressed becomes
    /// the result.
    /// </summary>
    public class CustomMessageBoxVM : ModalDlgVM
    {
        public CustomMessageBoxVM(List<string> buttonTexts)
        {
            ButtonTexts = buttonTexts;
            SelectedButton = -1;
            ButtonCommand = new RelayCommand(p =>
            {
                SelectedButton = ButtonTexts.IndexOf((string)p);
                ExecuteOKCloseCommand();
            });
        }

        public List<string> ButtonTexts { get; private set; }

        public int SelectedButton { get; private set; }

        /// <summary>
        /// Its parameter is the text of the button pressed.
        /// </summary>
        public RelayCommand ButtonCommand { get; private set; }
    }
}
