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

        /// <summary>
        /// Runs the host's own dialog for a request and gives its result; set by the window
        /// manager from the window's external UI callback.
        /// </summary>
        internal Func<object, int> ExternalUIHandler { get; set; }

        /// <summary>The request the host's dialog is run for.</summary>
        public object ExternalDialogAction { get; set; }

        /// <summary>The result of the host's last dialog (a RevExternalDialogResult value).</summary>
        public int ExternalDialogResult { get; set; }

        /// <summary>
        /// Set true to run the host's dialog for ExternalDialogAction; the setter returns when it
        /// is closed, with its result in ExternalDialogResult.
        /// </summary>
        public bool ExecuteShowExternalUI
        {
            get => PropertyValue(() => ExecuteShowExternalUI);
            set
            {
                SetPropertyValue(() => ExecuteShowExternalUI, value);
                if (value)
                    ExternalDialogResult = ExternalUIHandler?.Invoke(ExternalDialogAction) ?? (int)RevExternalDialogResult.Cancel;
            }
        }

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
