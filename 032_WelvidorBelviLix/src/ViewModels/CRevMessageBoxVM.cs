using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for messages.
    /// </summary>
    public class CRevMessageBoxVM : ModalDlgVM
    {
        #region Properties
        /// <summary>
        /// Hidden by default; set by the caller before showing the dialog.
        /// </summary>
        public Boolean CancelButtonVisible
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a flag whether the dialog was closed with OK or not.
        /// </summary>
        public Boolean IsDialogResultOK
        {
            // Only a result of exactly 1 counts as OK; any other value is treated as not OK.
            get { return DialogResult == 1; }
        }
        #endregion Properties

        public CRevMessageBoxVM() : base()
        {
            CancelButtonVisible = false;
        }
    }
}
