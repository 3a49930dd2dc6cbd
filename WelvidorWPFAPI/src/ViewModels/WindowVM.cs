using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// Base of a window's view model: its title, whether it is open, and the result it closed with
    /// (0 while open, 1 after OK, 2 after a plain close).
    /// </summary>
    public class WindowVM : VMBase, IRestorableVM
    {
        public WindowVM()
        {
            CloseCommand = new RelayCommand(o => OnCloseCommand(), o => CanExecuteCloseCommand());
            OKCloseCommand = new RelayCommand(o => OnOKCloseCommand(), o => CanExecuteOKCloseCOmmand());
        }

        public string Title
        {
            get => PropertyValue(() => Title);
            set => SetPropertyValue(() => Title, value);
        }

        public int DialogResult { get; set; }

        public bool IsOpen
        {
            get => PropertyValue(() => IsOpen);
            set
            {
                bool opening = !IsOpen && value;
                if (opening)
                    DialogResult = ModalDlgResults.None;
                SetPropertyValue(() => IsOpen, value);
                InUse = value;
                if (opening)
                    OnOpening();
            }
        }

        /// <summary>
        /// Set when the window asks its caller to break off, e.g. to let the user pick in the host;
        /// InterruptId tells why.
        /// </summary>
        public bool Interrupted
        {
            get => PropertyValue(() => Interrupted);
            set => SetPropertyValue(() => Interrupted, value);
        }

        public int InterruptId { get; set; }

        public RelayCommand InterruptCommand { get; set; }

        public RelayCommand CloseCommand { get; set; }

        public RelayCommand OKCloseCommand { get; set; }

        public virtual string RestorableUserConfigVersion => null;

        /// <summary>
        /// Runs when IsOpen turns true.
        /// </summary>
        protected virtual void OnOpening()
        {
        }

        public virtual void OnWindowLoaded()
        {
        }

        public virtual void OnWindowClosed(bool result)
        {
        }

        protected virtual void ExecuteOKCloseCommand()
        {
            DialogResult = ModalDlgResults.OK;
            IsOpen = false;
        }

        protected virtual void ExecuteCloseCommand()
        {
            DialogResult = ModalDlgResults.Cancel;
            IsOpen = false;
        }

        protected virtual bool CanExecuteOKCloseCOmmand() => true;

        protected virtual bool CanExecuteCloseCommand() => true;

        private void OnOKCloseCommand()
        {
            if (this is IConfirmOnExitVM confirmVM && !confirmVM.ConfirmOnOK())
                return;
            ExecuteOKCloseCommand();
        }

        private void OnCloseCommand()
        {
            if (this is IConfirmOnExitVM confirmVM && !confirmVM.ConfirmOnCancel())
                return;
            ExecuteCloseCommand();
        }
    }
}
