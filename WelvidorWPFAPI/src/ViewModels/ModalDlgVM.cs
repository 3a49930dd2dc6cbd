using System;
using System.Windows;

namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// View model of a modal dialog: its caption, message, image and the optional check box.
    /// Setting IsOpen shows it in a modal window, laid out by the program's content selector,
    /// unless a window already hosts it; the setter returns when the dialog is closed.
    /// </summary>
    public class ModalDlgVM : WindowVM
    {
        /// <summary>
        /// Shows a dialog that no window hosts yet; set by ModalWindow once the program gives its
        /// content selector.
        /// </summary>
        internal static Action<ModalDlgVM> Opener { get; set; }

        /// <summary>Set while a window of the window manager shows the dialog.</summary>
        internal bool IsHosted { get; set; }

        protected override void OnOpening()
        {
            Opener?.Invoke(this);
        }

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
