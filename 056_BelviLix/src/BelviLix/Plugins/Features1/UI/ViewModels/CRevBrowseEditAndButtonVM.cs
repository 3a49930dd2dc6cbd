using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.WPFAPI.ViewModels;
using System.Windows.Input;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    /// <summary>
    /// Revit edit-and-button form view model.
    /// </summary>
    public class CRevBrowseEditAndButtonVM : VMBase, IRevEditAndButtonVM, System.ICloneable
    {
        #region - Properties -
        /// <summary>
        /// Toggled to request the browse dialog
        /// </summary>
        public bool OpenDialog
        {
            get { return PropertyValue(() => OpenDialog); }
            set { SetPropertyValue(() => OpenDialog, value); }
        }
        /// <summary>
        /// check if Cancelled
        /// </summary>
        public bool BrowseCancelled {
            get { return PropertyValue(() => BrowseCancelled); }
            set { SetPropertyValue(() => BrowseCancelled, value); }
        }
        /// <summary>
        /// browse result
        /// </summary>
        public string BrowseResult {
            get { return PropertyValue(() => BrowseResult); }
            set { SetPropertyValue(() => BrowseResult, value); }
        }
        public String ButtonText
        {
            get { return PropertyValue(() => ButtonText); }
            set { SetPropertyValue(() => ButtonText, value); }
        }
        public ICommand ButtonCommand { get; set; }

        public String FileFilter { get { return PropertyValue(() => FileFilter); } set { SetPropertyValue(() => FileFilter, value); } }

        public String Title { get { return PropertyValue(() => Title); } set { SetPropertyValue(() => Title, value); } }

        public int? ButtonWidth
        {
            get { return PropertyValue(() => ButtonWidth); }
            set { SetPropertyValue(() => ButtonWidth, value); }
        }

        public int? TextWidth
        {
            get { return PropertyValue(() => TextWidth); }
            set { SetPropertyValue(() => TextWidth, value); }
        }

        public String TextField {
            get { return PropertyValue(() => TextField); }
            set {
                // The old value is read before the store, so TextFieldModified fires only on a
                // real change.
                String oldValue = PropertyValue(() => TextField);
                Boolean wasChanged = oldValue != value;
                SetPropertyValue(() => TextField, value);
                // Fire "FieldChanged" event
                if (wasChanged && TextFieldModified != null)
                    TextFieldModified(this, new EventArgs());
            }
        }

        public bool TextFieldReadOnly { get { return PropertyValue(() => TextFieldReadOnly); } set { SetPropertyValue(() => TextFieldReadOnly, value); } }

        public bool IsTextBoxTransparent { get { return PropertyValue(() => IsTextBoxTransparent); } set { SetPropertyValue(() => IsTextBoxTransparent, value); } }
        
        #endregion

        #region - Constructors -

        public CRevBrowseEditAndButtonVM(string buttonText) : this(buttonText, null) { }

        /// <summary>
        /// Defaults are a read-only, opaque text box. Without a supplied command, the button runs
        /// the browse loop and is always enabled.
        /// </summary>
        public CRevBrowseEditAndButtonVM(string buttonText, RelayCommand buttonCommand)
        {
            this.OpenDialog = false;
            this.BrowseCancelled = false;
            this.TextFieldReadOnly = true;
            this.IsTextBoxTransparent = false;
            this.ButtonText = buttonText;
            this.ButtonCommand = buttonCommand == null ? new RelayCommand(p => this.ExecuteButtonCommand(), p => this.CanExecuteButtonCommand()) : buttonCommand;
        }
        #endregion

        #region - Events -
        /// <summary>
        /// Event raise when the text of Browse was Accepted.
        /// </summary>
        public event EventHandler BrowseAccepted;
        /// <summary>
        /// Event raised when the textfield is modified.
        /// </summary>
        public event EventHandler TextFieldModified;
        #endregion
        private Func<string, bool> browseResultValidation;
        /// <summary>
        /// Validates the browse result. If returns false, browse result isn't accepted.
        /// </summary>
        public Func<string, bool> BrowseResultValidation
        {
            // With no validator set, every browse result is accepted.
            get
            {
                if (browseResultValidation != null)
                    return browseResultValidation;
                else
                    return (string res) => true;
            }
            set
            {
                browseResultValidation = value;
            }
        }

        #region - Member Functions -

        /// <summary>
        /// Clone the vm
        /// </summary>
        /// <returns> cloned vm</returns>
        public virtual object Clone()
        {
            // Only the button text, the text field and the read-only flag are copied. Width,
            // filter, title, validator and event handlers keep their defaults in the clone.
            CRevBrowseEditAndButtonVM retItem = new CRevBrowseEditAndButtonVM((String)this.ButtonText.Clone());
            if(!String.IsNullOrEmpty(this.TextField))
            {
                retItem.TextField = (String)this.TextField.Clone();
            }
            retItem.TextFieldReadOnly = this.TextFieldReadOnly;
            return retItem;
        }

        /// <summary>
        /// Forces open the browse edit window. Call this function when it is known that the window should be opened to get the input from user.
        /// </summary>
        public void ForceOpenBrowseEditWindow()
        {
            ExecuteButtonCommand();
        }

        // Virtual functions
        #region - Command executes -

        protected virtual void ExecuteButtonCommand()
        {
            // Execute loop of browse and validation. If result is wrong, raise browse window again.
            bool validationFailed = true;
            // Repeats until the user cancels or the validator accepts. A validator that keeps
            // failing reopens the dialog each time.
            while (validationFailed)
            {
                // Pulsing true then false relies on the view opening the dialog and setting
                // BrowseResult and BrowseCancelled during the true change. Resetting to false lets
                // the next pass raise the change again.
                this.OpenDialog = true;
                this.OpenDialog = false;
                // On cancel, TextField stays unchanged and BrowseAccepted is not raised.
                if (this.BrowseCancelled)
                    break;
                else if (this.BrowseResultValidation(this.BrowseResult))
                {
                    // Set the text field value the same as browse result 
                    this.TextField = this.BrowseResult;
                    // Fire "accepted" event
                    if (this.BrowseAccepted != null)
                        this.BrowseAccepted(this, new EventArgs());
                    validationFailed = false;  // break the loop
                }
            }
        }

        protected virtual bool CanExecuteButtonCommand()
        {
            return true;
        }

        #endregion
        #endregion
    }

}
