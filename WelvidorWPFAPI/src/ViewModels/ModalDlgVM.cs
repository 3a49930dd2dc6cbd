using System.Windows;

namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// View model of a modal dialog: its caption, message, image and the optional check box.
    /// </summary>
    public class ModalDlgVM : WindowVM
    {
        public string Tittle
        {
            get => PropertyValue(() => Tittle);
            set => SetPropertyValue(() => Tittle, value);
        }

        public string Message
        {
            get => PropertyValue(() => Message);
            set => SetPropertyValue(() => Message, value);
        }

        public MessageBoxImage Image
        {
            get => PropertyValue(() => Image);
            set => SetPropertyValue(() => Image, value);
        }

        public bool CheckBoxVisible
        {
            get => PropertyValue(() => CheckBoxVisible);
            set => SetPropertyValue(() => CheckBoxVisible, value);
        }

        public bool DoNotShowAnymore
        {
            get => PropertyValue(() => DoNotShowAnymore);
            set => SetPropertyValue(() => DoNotShowAnymore, value);
        }
    }
}
