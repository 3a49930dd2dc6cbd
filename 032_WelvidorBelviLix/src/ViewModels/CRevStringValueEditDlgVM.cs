/*
 * Dialog model for adding or editing one string value. IsEdit switches the title between the add
 * text and the edit text, and OK is confirmed by a duplicate check that the caller supplies.
 */
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevStringValueEditDlgVM : CRevStringInputDlgVM, IConfirmOnExitVM
    {
        private Func<string, bool, bool> duplicateCheck;
        private bool isEditDlg;

        public CRevStringValueEditDlgVM(Func<string, bool, bool> duplicateCheck) : base()
        {
            InputValue1 = string.Empty;
            this.duplicateCheck = duplicateCheck;
            // Without texts from the caller, both titles come from LocalString.
            EditText = LocalString.Get(62936, "Edit");
            AddText = LocalString.Get(62938, "Add");
        }

        public CRevStringValueEditDlgVM(Func<string, bool, bool> duplicateCheck, string addText, string editText) : base()
        {
            InputValue1 = string.Empty;
            this.duplicateCheck = duplicateCheck;
            EditText = editText;
            AddText = addText;
        }

        public bool IsEdit
        {
            get { return isEditDlg; }
            set
            {
                isEditDlg = value;
                // Switching to add mode also clears InputValue1, so a value set before IsEdit =
                // false is lost; edit mode keeps the value.
                if (isEditDlg)
                {
                    Tittle = EditText;
                }
                else
                {
                    Tittle = AddText;
                    InputValue1 = string.Empty;
                }
            }
        }

        protected string EditText { get; set; }
        protected string AddText { get; set; }

        public bool ConfirmOnOK()
        {
            // Passes the text and the current mode to the check; with no check supplied, the
            // result is false.
            return duplicateCheck?.Invoke(InputValue1, IsEdit) ?? false;
        }

        public bool ConfirmOnCancel()
        {
            return true;
        }

        protected override bool CanExecuteOKCloseCOmmand()
        {
            if (!this.InUse)
                return false;

            // Whitespace-only input, such as two spaces, trims to empty and keeps OK disabled.
            return !string.IsNullOrEmpty(InputValue1.Trim());
        }
    }
}
